/*
 * Reads one memory cell of an MPI-505 meter over a serial port in two steps. A first query returns
 * a flag frame whose bits say which of the 43 slots hold data. Each marked slot is then fetched
 * with its own query and wrapped with time stamp zero. Every query is a command byte, bank and
 * cell, plus the slot number for data requests, with a checksum appended; it goes through the
 * shared query delegate together with the expected response lengths.
 */
namespace Telbetor.Memory.MPI505
{
    using System;
    using System.Collections;
    using System.IO;
    using Telbetor.Common;
    using Telbetor.Memory.BankCell;
    using Telbetor.Memory;

    internal class CellFetcherMPI505 : ICellDataFetcher
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;
        /// <summary>
        /// Payload length of the flag frame: 32 bytes give 256 bits, of which only the first
        /// SLOTS_COUNT are used.
        /// </summary>
        protected int CELL_CONTENT_FRAME_SIZE = 32;
        protected int SLOT_FRAME_SIZE = 14;
		protected int SLOTS_COUNT = 43;

        public CellFetcherMPI505(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        #region ICellDataFetcher Members

        public int GetLastWrittenCell(int bank)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Checks whether the cell is empty. Not implemented for MPI-505
        /// </summary>
        public bool IsEmpty(int bank, int cell)
        {
            // Always false, so emptiness shows only through FetchCell's result.
            return false;
        }

        public CellData FetchCell(int bankNumber, int cellNumber)
        {
            CellData data = null;
            byte[] slotData = null; 
            BitArray cellFlags = null;
            cellFlags = FetchCellContentFlags(bankNumber, cellNumber);
            // A null flag response makes the method return null instead of a CellData.
            if(cellFlags != null)
            {
				// A response under 43 bits is treated as an empty cell; for example, 5 bytes give
				// only 40 bits, while 6 bytes give 48 and pass.
				if(cellFlags.Length < SLOTS_COUNT)
				{
					return new CellData(cellNumber, null); // return empty result
				}
				ResultsSetData[] slots = new ResultsSetData[SLOTS_COUNT];
				for(int i = 0; i < SLOTS_COUNT; i++)
                {
					// BitArray numbers bits from the least significant bit of the first byte, so
					// slot 0 is bit 0 of byte 0 and slot 8 is bit 0 of byte 1.
					if(cellFlags[i])
					{
						slotData = FetchSlotData(bankNumber, cellNumber, i);
						// A null slot reply just leaves that slot null, and the loop continues.
						if(slotData != null)
						{
							// A one-byte reply for any slot ends the whole fetch with an empty
							// cell, discarding slots already read.
							if(slotData.Length == 1) 
							{
								return new CellData(cellNumber, null); // return empty result BIS
							}
							// Slots carry no time stamp here, so 0 is stored.
							slots[i] = new ResultsSetData(slotData, 0);
						}
					}
                }
                data = new CellData(cellNumber, slots);
            }
            return data;
        }

        protected BitArray FetchCellContentFlags(int bankNumber, int cellNumber)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            // Bank and cell are cast to byte, so values above 255 wrap; for example, 256 is sent
            // as 0.
            bw.Write((byte)0x54); // MDC_35+cmd_RamGetMuxFlags
            bw.Write((byte)bankNumber);
            bw.Write((byte)cellNumber);
            byte[] preparedQuery = ms.ToArray();
            byte[] response = m_Query(m_SerialPort, Crc.Add(preparedQuery), new int[]{ 3, CELL_CONTENT_FRAME_SIZE + 2 }, true);
            if (response != null)
            {
                return new BitArray(response);
            }
            return null;
        }

        protected byte[] FetchSlotData(int bankNumber, int cellNumber, int slotType)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            bw.Write((byte)0x44); // MDC_35+cmd_RamGetMux
            bw.Write((byte)bankNumber);
            bw.Write((byte)cellNumber);
            bw.Write((byte)slotType);
            byte[] preparedQuery = ms.ToArray();
            return m_Query(m_SerialPort, Crc.Add(preparedQuery), new int[]{ 3, SLOT_FRAME_SIZE + 2 }, true);
        }

        #endregion
    }
}
