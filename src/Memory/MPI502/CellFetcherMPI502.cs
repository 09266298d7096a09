/*
 * Reads one MPI502 memory cell as two half-cell serial queries, joins them and cuts the bytes into
 * five result-set slots. The constructor stores the port and query delegate and calls Init, which
 * fixes the sizes and offsets. FetchCell calls FetchCellDataFromMemory, which calls
 * FetchHalfCellData for the first half and then the second. Each request carries a CRC added by
 * Crc.Add before it goes to the delegate.
 */
using System;
using System.Collections.Generic;
using Telbetor.Memory.BankCell;
using System.IO;

namespace Telbetor.Memory.MPI502
{
	class CellFetcherMPI502 : ICellDataFetcher
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        protected List<byte> m_ResultsDataList;

        /// <summary>
        /// Two halves of 132 bytes each.
        /// </summary>
        protected int CELL_SIZE = 264;
        protected int Z_RESULT_SET_SIZE;
        protected int RCD_RESULT_SET_SIZE;
        protected int RCONT_RESULT_SET_SIZE;

        protected int MAX_BANK = 10;
        protected int MAX_CELL = 99;
        protected int MAX_SLOT = 3;
        protected int SLOTS_COUNT = 4;

        protected int Z_LN_RESULT_SET_OFFSET;
        protected int Z_LPE_RESULT_SET_OFFSET;
        protected int Z_LPE_RCD_RESULT_SET_OFFSET;
        protected int RCD_RESULT_SET_OFFSET;
        protected int RCONT_RESULT_SET_OFFSET;
        protected int DATA_SIZE;

        protected int[] m_ResultSetOffset;

        public CellFetcherMPI502(ISerialPort serialPort, Query.SimpleQueryDelegate query)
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
        /// Returns false for every bank and cell, so FetchCell yields null only when a half-cell
        /// read fails.
        /// </summary>
        public bool IsEmpty(int bank, int cell)
        {
            //do not exists in mpi-502
            return false;
        }

		public CellData FetchCell(int bankNumber, int cellNumber)
        {
			if (IsEmpty(bankNumber, cellNumber))
			{
				return null; //Empty cell
			}

			CellData cellData = null;

			byte[] data = null;

			data = FetchCellDataFromMemory(bankNumber, cellNumber);

            if (data != null)
            {
                // Slot order is Z_LN, Z_LPE, Z_LPE_RCD, RCONT, RCD. Consumers of CellData.Slots
                // depend on these indexes.
                ResultsSetData[] slots = new ResultsSetData[SLOTS_COUNT + 1]; //4 slots + RCONT
                int recordSetSize;
                int offset;
                byte[] recordSetData;
                for (int j = 0; j < slots.Length; ++j)
                {
                    recordSetSize = 0;
                    offset = 0;
                    // Each index picks its size and offset. For example, j = 4 copies 208 bytes
                    // from offset 48, covering bytes 48 to 255. If data is shorter than a slot's
                    // end, Array.Copy throws.
                    switch (j)
                    {
                        case 0:
                            recordSetSize = Z_RESULT_SET_SIZE;
                            offset = Z_LN_RESULT_SET_OFFSET;
                            break;
                        case 1:
                            recordSetSize = Z_RESULT_SET_SIZE;
                            offset = Z_LPE_RESULT_SET_OFFSET;
                            break;
                        case 2:
                            recordSetSize = Z_RESULT_SET_SIZE;
                            offset = Z_LPE_RCD_RESULT_SET_OFFSET;
                            break;
                        case 3:
                            recordSetSize = RCONT_RESULT_SET_SIZE;
                            offset = RCONT_RESULT_SET_OFFSET;
                            break;
                        case 4:
                            recordSetSize = RCD_RESULT_SET_SIZE;
                            offset = RCD_RESULT_SET_OFFSET;
                            break;
                    }

                    recordSetData = new byte[recordSetSize];
                    Array.Copy(data, offset, recordSetData, 0, recordSetSize);

                    slots[j] = new ResultsSetData(recordSetData, 0);
                }

                cellData = new CellData(cellNumber, slots);
            }

			return cellData;
        }

        /// <summary>
        /// Concatenates the first and second halves in that order. If either query returns null,
        /// the whole result is null, so a partial cell is never returned.
        /// </summary>
        protected byte[] FetchCellDataFromMemory(int bankNumber, int cellNumber)
        {
            List<byte> cellDataList = new List<byte>(CELL_SIZE);
            byte[] data = FetchHalfCellData(bankNumber, cellNumber, true);
            if (data != null)
            {
                cellDataList.AddRange(data);
            }
            else
            {
                return null;
            }

            data = FetchHalfCellData(bankNumber, cellNumber, false);
            if (data != null)
            {
                cellDataList.AddRange(data);
            }
            else
            {
                return null;
            }

            return cellDataList.ToArray();
        }

        protected byte[] FetchHalfCellData(int bankNumber, int cellNumber, bool firstHalf)
        {
            MemoryStream sendStream = new MemoryStream();
            BinaryWriter sendWriter = new BinaryWriter(sendStream);

            sendWriter.Write((byte)0x44);
            sendWriter.Write((byte)cellNumber);
            sendWriter.Write((byte)bankNumber);
            // The fourth request byte selects the half: 0x00 for the first, 0x01 for the second.
            sendWriter.Write((byte)(firstHalf ? 0x00 : 0x01));
            
            byte[] data = sendStream.ToArray();
            // The length handed to the query delegate is CELL_SIZE / 2 + 2 = 134, two more than a
            // 132-byte half.
            return m_Query(m_SerialPort, Crc.Add(data), new int[] { CELL_SIZE/2 + 2 }, true);
        }

        protected void Init()
        {
            Z_RESULT_SET_SIZE = 16;
            RCD_RESULT_SET_SIZE = 208;
            RCONT_RESULT_SET_SIZE = 16; //This takes into account the header size
            // 2 × 16 + 16 + 208 = 256 bytes.
            DATA_SIZE = 2 * Z_RESULT_SET_SIZE + RCONT_RESULT_SET_SIZE + RCD_RESULT_SET_SIZE;

            // Resulting offsets are Z_LN 0, Z_LPE 16, Z_LPE_RCD 16, RCONT 32 and RCD 48. RCD ends
            // at 256, inside the 264-byte cell.
            Z_LN_RESULT_SET_OFFSET = 0;
            Z_LPE_RESULT_SET_OFFSET = Z_RESULT_SET_SIZE;
            Z_LPE_RCD_RESULT_SET_OFFSET = Z_RESULT_SET_SIZE;
            RCONT_RESULT_SET_OFFSET = Z_LPE_RCD_RESULT_SET_OFFSET + Z_RESULT_SET_SIZE;
            RCD_RESULT_SET_OFFSET = RCONT_RESULT_SET_OFFSET + RCONT_RESULT_SET_SIZE;

            m_ResultSetOffset = new int[] { Z_LN_RESULT_SET_OFFSET, Z_LPE_RCD_RESULT_SET_OFFSET, RCONT_RESULT_SET_OFFSET, RCD_RESULT_SET_OFFSET };
        }
    }
}
