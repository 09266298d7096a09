/*
 * Reads one stored measurement for a bank and cell from a results archive loaded into memory. The
 * constructor loads the metadata and results files from sourcePath only when both exist. FetchCell
 * computes the record position from bank and cell, copies 32 bytes, and adds a timestamp looked up
 * in the measurement-date data when that can be fetched. The same 99-cell bank size is used in the
 * offset arithmetic and in LastCell.
 */
using Telbetor.Common.FileSystem;
using Telbetor.Memory;
using Telbetor.Memory.BankCell;
using System;
using System.Collections.Generic;
using System.IO;

namespace Telbetor.Memory.Fullwypas.MRU200
{
    class CellFetcherMRU200 : CellFetcherFullwypas
    {
		/// <summary>
		/// Each result record is 32 bytes, stored after a 16-byte file header.
		/// </summary>
		private readonly int RESULT_SET_SIZE = 32;

		private readonly int HEADER_SIZE = 16;

		/// <summary>
		/// MAX_SLOT is not assigned here, so it stays 0 unless a derived class sets it.
		/// </summary>
		protected int MAX_SLOT;

		protected int MAX_BANK = 10;

		protected int MAX_CELL = 99;

		protected int SLOTS_COUNT = 1;

		public CellFetcherMRU200(IFile file, string sourcePath) : base(file)
		{
			// For a null or empty path, or if either file is missing, the constructor returns and
			// leaves the metadata and results list unset.
			if (sourcePath == null || !(sourcePath != string.Empty) || !File.Exists(Path.Combine(sourcePath, "measures.arch")) || !File.Exists(Path.Combine(sourcePath, ".metadata")))
			{
				return;
			}
			byte[] metadataData = File.ReadAllBytes(Path.Combine(sourcePath, ".metadata"));
			byte[] resultsData = File.ReadAllBytes(Path.Combine(sourcePath, "measures.arch"));
			base.m_Metadata = this.CreateMetadata(metadataData);
			this.m_ResultsDataList = new List<byte>();
			this.m_ResultsDataList.AddRange(resultsData);
		}

		protected override ResultsFileMetadata CreateMetadata(byte[] data)
		{
			return new ResultsFileMetadataMRU200(data);
		}

		public override Memory.BankCell.CellData FetchCell(int bankNumber, int cellNumber)
		{
			// An empty cell gives null before any file data is touched. A failed results fetch
			// also gives null.
			if (this.IsEmpty(bankNumber, cellNumber))
			{
				return null;
			}
			Memory.BankCell.CellData cellData = null;
			if (this.FetchResultsFile())
			{
				byte[] resultSetData = new byte[this.RESULT_SET_SIZE];
				// GetExpectedDataCount gives the end of the record, so one record size is
				// subtracted to reach its start. For bank 1, cell 1: 16 + 1×32 − 32 = 16, right
				// after the header. For bank 2, cell 1: 16 + 100×32 − 32 = 3184.
				int expectedDataCount = this.GetExpectedDataCount(bankNumber, cellNumber) - this.RESULT_SET_SIZE;
				Array.Copy(this.m_ResultsDataList.ToArray(), expectedDataCount, resultSetData, 0, this.RESULT_SET_SIZE);
				// The timestamp stays 0 when the measurement-date file cannot be fetched.
				int measurementTimeStamp = 0;
				if (this.FetchMeasdateFile())
				{
					List<byte> measDateDataList = new List<byte>(this.m_MeasDateDataList);
					// The first 16 bytes of the date data are dropped before the bank/cell lookup.
					measDateDataList.RemoveRange(0, 16);
					measurementTimeStamp = MeasurementDateFile.GetMeasurementTimeStamp(measDateDataList.ToArray(), bankNumber, cellNumber, 0, this.MAX_CELL, this.SLOTS_COUNT);
				}
				cellData = new Memory.BankCell.CellData(cellNumber, new ResultsSetData[] { new ResultsSetData(resultSetData, measurementTimeStamp) });
			}
			return cellData;
		}

		protected override int GetExpectedDataCount(int bank, int cell)
		{
			// Banks are 1-based and hold 99 cells each. Cells are 1-based too.
			return this.HEADER_SIZE + (99 * (bank - 1) + cell) * this.RESULT_SET_SIZE;
		}

		protected override int GetExpectedMeasurementDateCount(int bank, int cell)
		{
			return MeasurementDateFile.GetDataOffsetInFile(bank, cell, 0, this.MAX_SLOT, this.SLOTS_COUNT) + 4;
		}

		public override bool SupportsRapidFileSeek()
		{
			// Returning false means callers cannot seek into the file directly.
			return false;
		}

		public override string PathToMeasDateFile
		{
			get
			{
				return "A2:/Measures/measdate.arch";
			}
		}

		public override string PathToMetadataFile
		{
			get
			{
				return "A2:/Measures/.metadata";
			}
		}

		public override string PathToResultsFile
		{
			get
			{
				return "A2:/Measures/measures.arch";
			}
		}

		public override int FirstCell
		{
			get
			{
				return 1;
			}
		}

		public override int LastCell
		{
			get
			{
				return 99;
			}
		}
	}
}
