/*
 * Reads one MIC2510 memory cell through a serial query and cuts the reply into six result-set
 * slots. The constructor stores the port and query delegate, then calls Init, which fixes the slot
 * sizes and offsets that FetchCell relies on. FetchCell asks FetchCellData for the raw bytes;
 * FetchCellData builds a three-byte request, adds a CRC and passes it to the delegate.
 */
using System;
using System.Collections.Generic;
using Telbetor.Memory.BankCell;
using System.IO;

namespace Telbetor.Memory.MIC2510
{
	class CellFetcherMIC2510 : ICellDataFetcher
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        protected List<byte> m_ResultsDataList;

		/// <summary>
		/// Matches the sum of the six set sizes: 2 + 2 + 4 + 2 + 480 + 4 = 494.
		/// </summary>
		protected int CELL_SIZE = 494;
		protected int BASIC_RESULT_SET_SIZE;
		protected int VOLTAGE_RESULT_SET_SIZE;
		protected int RCONT_RESULT_SET_SIZE;
		protected int TEMP_RESULT_SET_SIZE;
		protected int RISO_RESULT_SET_SIZE;
		protected int UNOISE_RESULT_SET_SIZE; 

        protected int MAX_BANK = 10;
        protected int MAX_CELL = 99;
        protected int MAX_SLOT = 5;
        protected int SLOTS_COUNT = 6;

        protected int BASIC_RESULT_SET_OFFSET;
        protected int VOLTAGE_RESULT_SET_OFFSET;
        protected int RCONT_RESULT_SET_OFFSET;
        protected int TEMP_RESULT_SET_OFFSET;
        protected int RISO_RESULT_SET_OFFSET;
        protected int UNOISE_RESULT_SET_OFFSET;

        protected int[] m_ResultSetSize;
        protected int[] m_ResultSetOffset;

		public CellFetcherMIC2510(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;

            Init();
        }

        public int GetLastWrittenCell(int bank)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Every bank and cell counts as occupied here; an empty cell is recognised in FetchCell
        /// from the reply instead.
        /// </summary>
        public bool IsEmpty(int bank, int cell)
        {
            //do not exists in mic-2510
            return false;
        }

        /// <summary>
        /// Returns null when the query gives no data, a CellData with null slots when the cell is
        /// empty, and otherwise six slots.
        /// </summary>
        public CellData FetchCell(int bankNumber, int cellNumber)
        {
            CellData cellData = null;

			byte[] data = null;

			data = FetchCellData(bankNumber, cellNumber);

			if (data != null)
			{
				// A reply of the single byte 0xFF marks an empty cell. It returns a CellData
				// without slots, unlike the null returned for a failed query.
				if (data.Length == 1 && data[0] == 0xFF)
				{
					return new CellData(cellNumber, null);
				}

				ResultsSetData[] slots = new ResultsSetData[SLOTS_COUNT];
				int recordSetSize;
				int offset;
				byte[] recordSetData;
				// Each slot copies m_ResultSetSize[j] bytes starting at m_ResultSetOffset[j]; for
				// example, slot 4 takes 480 bytes from offset 10. A reply shorter than 494 bytes
				// makes Array.Copy throw.
				for (int j = 0; j < slots.Length; ++j)
				{
					recordSetSize = m_ResultSetSize[j];
					offset = m_ResultSetOffset[j];
					
					recordSetData = new byte[recordSetSize];
					Array.Copy(data, offset, recordSetData, 0, recordSetSize);

					slots[j] = new ResultsSetData(recordSetData, 0);
				}

				cellData = new CellData(cellNumber, slots);
			}

            return cellData;
        }

        protected byte[] FetchCellData(int bankNumber, int cellNumber)
        {
            MemoryStream sendStream = new MemoryStream();
            BinaryWriter sendWriter = new BinaryWriter(sendStream);

            // The request bytes are 0x44, cell, bank. The int-to-byte casts keep only the low 8
            // bits, which is enough for MAX_CELL 99 and MAX_BANK 10.
            sendWriter.Write((byte)0x44);
            sendWriter.Write((byte)cellNumber);
            sendWriter.Write((byte)bankNumber);
            
            byte[] data = sendStream.ToArray();
            // The lengths handed to the query delegate are 3 and CELL_SIZE + 2 = 496.
            return m_Query(
				m_SerialPort, 
				Crc.Add(data), 
				new int[] { 3, CELL_SIZE + 2 },
				true);
        }

        /// <summary>
        /// Offsets accumulate the sizes: basic 0, voltage 2, continuity 4, temperature 8,
        /// insulation 10 and noise 490. The last set ends at 494, which is CELL_SIZE.
        /// </summary>
        protected void Init()
        {
			BASIC_RESULT_SET_SIZE = 2;
			VOLTAGE_RESULT_SET_SIZE = 2;
			RCONT_RESULT_SET_SIZE = 4;
			TEMP_RESULT_SET_SIZE = 2;
			RISO_RESULT_SET_SIZE = 480; 
			UNOISE_RESULT_SET_SIZE = 4; 

			BASIC_RESULT_SET_OFFSET = 0;
			VOLTAGE_RESULT_SET_OFFSET = BASIC_RESULT_SET_OFFSET + BASIC_RESULT_SET_SIZE;
			RCONT_RESULT_SET_OFFSET = VOLTAGE_RESULT_SET_OFFSET + VOLTAGE_RESULT_SET_SIZE;
			TEMP_RESULT_SET_OFFSET = RCONT_RESULT_SET_OFFSET + RCONT_RESULT_SET_SIZE;
			RISO_RESULT_SET_OFFSET = TEMP_RESULT_SET_OFFSET + TEMP_RESULT_SET_SIZE;
			UNOISE_RESULT_SET_OFFSET = RISO_RESULT_SET_OFFSET + RISO_RESULT_SET_SIZE;

			// The two arrays are parallel and indexed by slot number. FetchCell reads both up to
			// SLOTS_COUNT - 1, so each needs six entries.
			m_ResultSetSize = new int[] {BASIC_RESULT_SET_SIZE, VOLTAGE_RESULT_SET_SIZE, RCONT_RESULT_SET_SIZE, TEMP_RESULT_SET_SIZE, RISO_RESULT_SET_SIZE, UNOISE_RESULT_SET_SIZE};
			m_ResultSetOffset = new int[] { 
				BASIC_RESULT_SET_OFFSET, 
				VOLTAGE_RESULT_SET_OFFSET, 
				RCONT_RESULT_SET_OFFSET, 
				TEMP_RESULT_SET_OFFSET, 
				RISO_RESULT_SET_OFFSET, 
				UNOISE_RESULT_SET_OFFSET };
        }
    }
}
