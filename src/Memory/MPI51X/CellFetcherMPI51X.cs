/*
 * Reads stored measurement cells from a meter over a serial port. It uses three CRC-appended
 * single-letter commands sent through the injected query delegate. 'O' with a bank number returns
 * that bank's last written cell, 'T' with bank and cell returns the cell's slot flags, and 'D'
 * with bank, cell and slot returns one slot's data. FetchCell sends T once and then D for each
 * flagged slot, while IsEmpty compares against the O result, which is cached per bank for the
 * lifetime of the instance. m_MeterID selects entries in the MeterParams tables as meter ID minus
 * one.
 */
using System;
using System.Collections;
using Telbetor.Common;
using Telbetor.Memory.BankCell;
using System.IO;

namespace Telbetor.Memory.MPI51X
{
	/// <summary>
	/// Allows fetching cell data from MPI511/512/515 
	/// </summary>
	class CellFetcherMPI51X : ICellDataFetcher, IDataFetcher
    {
        protected int m_MeterID;
        protected ISerialPort m_SerialPort;

        protected Query.AdvancedQueryDelegate m_Query;

		//# Результат кешируется для повторного использования, так как он часто необходимо несколько раз для каждого бюве.
		protected int?[] m_LastWrittenCell = new int?[10];

        /// <summary>
        /// Reply sizes passed to m_Query are these values plus 2. These fields are instance fields,
        /// not constants, so a subclass can change them.
        /// </summary>
        protected int CELL_CONTENT_FRAME_SIZE = 5;
        protected int SLOT_FRAME_SIZE = 16;
        protected int SLOTS_COUNT = 36;

        /// <summary>
        /// Инициализирует новый экземпляр класса.
        /// </summary>
        public CellFetcherMPI51X(
			  int meterID
			, ISerialPort serialPort 
			, Query.AdvancedQueryDelegate query)
        {
            m_MeterID = meterID;
            this.m_SerialPort = serialPort;
            this.m_Query = query;
        }

		public int GetLastWrittenCell(int bank)
		{
			// Banks 1 to 10 map onto the ten cache entries, and any other bank throws before a
			// query is sent. If the reply is null or empty, res keeps the meter's cell count. That
			// fallback is cached as well, so later calls for the bank never retry the query.
			if (m_LastWrittenCell[bank-1] == null)
			{
				int res = MeterParams.CellCounts[m_MeterID - 1];
				byte[] response = m_Query(
								m_SerialPort
							  , Crc.Add(new byte[] {(byte)'O', (byte)bank})
							  , new int[] { MeterParams.OCommandReplyLength[m_MeterID - 1], }
							  , MeterParams.LastWrittenCellQueryTimeout
							  , MeterParams.QueryDelay[m_MeterID - 1]
							  , true
							  , MeterParams.DoubleByteProtocol[m_MeterID - 1]
				);

				if (response!=null && response.Length>0)
				{
					// Only the first byte is read, so the cached value is always 0 to 255.
					res = response[0];
				}
				m_LastWrittenCell[bank - 1] = res;
			}
			return (int)m_LastWrittenCell[bank-1];

		}

        /// <summary>
        /// Determines wheter the cell with the specified bank and cell numeber is empty in the device.
        /// </summary>
        public bool IsEmpty(int bank, int cell)
        {
			int last = GetLastWrittenCell(bank);
			// For example, with a last written cell of 5, cell 5 is not empty and cell 6 is; the
			// first call for a bank queries the meter.
			return cell > last;
        }

		public CellData FetchCell(int bankNumber, int cellNumber)
		{
			CellData res = null;

			byte[] slotResults = null;
			BitArray bitArray = null;
			bitArray = FetchCellContentFlags(bankNumber, cellNumber);
			if (bitArray != null)
			{
				ResultsSetData[] resultsSets = new ResultsSetData[SLOTS_COUNT];
				for (int i = 0; i < SLOTS_COUNT; i++)
				{
					// BitArray numbers bits from the lowest bit of the first byte, so a first byte
					// of 0x05 fetches slots 1 and 3. An entry in resultsSets stays null when its
					// flag is clear, or when the slot reply is null or exactly one byte long.
					if (bitArray[i])
					{
						slotResults = FetchSlotData(bankNumber, cellNumber, i + 1);
						if (slotResults != null && slotResults.Length != 1)
						{
							resultsSets[i] = new ResultsSetData(slotResults, 0);
						}
					}
				}

				res = new CellData(cellNumber, resultsSets);
			}

			return res;
		}
	
		/// <summary>
		/// Fetches which slots in the cell contain results
		/// </summary>
		protected BitArray FetchCellContentFlags(int bankNumber, int cellNumber)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write((byte)'T');
			bw.Write((byte)bankNumber);
			bw.Write((byte)cellNumber);

			byte[] rawCMD = ms.ToArray();

			// Unlike the O query, this passes a fixed false as the last argument and the general
			// DefaultQueryDelay instead of the per-meter values.
			byte[] data = m_Query(
				  m_SerialPort
				, Crc.Add(rawCMD)
				, new int[] { CELL_CONTENT_FRAME_SIZE + 2 }
				, MeterParams.ResultTypesMPI5XXQueryTimeout
				, MeterParams.DefaultQueryDelay
				, true
				, false
			);

			if (data != null)
			{
				// FetchCell reads 36 flags, so the reply needs at least 5 bytes; a shorter one
				// makes that loop throw.
				return new BitArray(data);
			}
			return null;
		}

		/// <summary>
		/// Fetches result set from a slot
		/// </summary>
		protected byte[] FetchSlotData(int bankNumber, int cellNumber, int slotType)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);

			bw.Write((byte)'D');
			bw.Write((byte)bankNumber);
			bw.Write((byte)cellNumber);
			bw.Write((byte)slotType);

			byte[] rawCMD = ms.ToArray();

			// Two reply lengths are offered, 3 and SLOT_FRAME_SIZE + 2 = 18. The raw reply is
			// returned unchanged, and FetchCell decides from its length whether to keep it.
			byte[] data = m_Query(
				  m_SerialPort
				, Crc.Add(rawCMD)
				, new int[] { 3, SLOT_FRAME_SIZE + 2 }
				, MeterParams.ReadTimeout
				, MeterParams.DefaultQueryDelay
				, true
				, false
			);
			return data;
		}
	}
}
