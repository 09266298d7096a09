/*
 * Reads MRP-201 memory cells over the serial port. A per-bank occupancy bitmap tells which cells
 * hold data and is cached in m_BankOccupancy after the first successful query, so later IsEmpty or
 * GetLastWrittenCell calls for that bank send no command. A cell is read in four quarters; the
 * first carries a 48-byte table that decides which of the other quarters are requested. A null
 * reply from the query delegate makes the read return null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Telbetor.Memory.MRP201
{
    using BankCell;
    
    internal class CellFetcherMRP201 : ICellDataFetcher
    {
        #region Constants

        /// <summary>
        /// One quarter request expects 528 / 4 + 2 = 134 bytes (0x84), the same size as the padding
        /// used for skipped quarters.
        /// </summary>
        protected const int CELL_DATA_SIZE = 528;
        protected const int CELL_OCCUPANCY_DATA_SIZE = 48;

        protected const int MAX_BANK = 10;
        protected const int MAX_CELL = 99;

        #endregion
        
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        protected List<byte> m_ResultsDataList;

        /// <summary>
        /// Indexed directly by bank number, so bank must be below MAX_BANK; a null entry means not
        /// yet fetched, or the last fetch failed and will be retried.
        /// </summary>
        protected BitArray[] m_BankOccupancy = new BitArray[MAX_BANK];

        public CellFetcherMRP201(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            this.m_SerialPort = serialPort;
            this.m_Query = query;
        }

        /// <summary>
        /// Scans bits from the highest down and returns the 1-based number of the highest occupied
        /// cell; if bits 0 and 4 are set the result is 5. Returns 0 when no bit is set or the
        /// bitmap could not be fetched.
        /// </summary>
        public int GetLastWrittenCell(int bank)
        {
            if (m_BankOccupancy[bank] == null)
            {
                m_BankOccupancy[bank] = GetBankOccupancy(bank);
            }
            if (m_BankOccupancy[bank] != null)
            {
                for (int i = m_BankOccupancy[bank].Length - 1; i >= 0; i--)
                {
                    if (m_BankOccupancy[bank][i])
                    {
                        return i + 1;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Cell numbers are 1-based (bit cell - 1). If the bitmap can't be fetched this returns
        /// false, so FetchCell still tries to read the cell.
        /// </summary>
        public bool IsEmpty(int bank, int cell)
        {
            if (m_BankOccupancy[bank] == null)
            {
                m_BankOccupancy[bank] = GetBankOccupancy(bank);
            }

            return (m_BankOccupancy[bank] != null && m_BankOccupancy[bank][cell - 1] == false);
        }

        /// <summary>
        /// Returns null for an empty cell or a failed read; otherwise one slot holding the whole
        /// cell, with timestamp 0.
        /// </summary>
        public CellData FetchCell(int bankNumber, int cellNumber)
        {
            if(IsEmpty(bankNumber, cellNumber))
            {
                return null;              
            }

            CellData cellData = null;
            byte[] cellDataFromMemory = null;

            cellDataFromMemory = FetchCellDataFromMemory(bankNumber, cellNumber);
            if (cellDataFromMemory != null)
            {
                cellData = new CellData(cellNumber, new ResultsSetData[] { new ResultsSetData(cellDataFromMemory, 0) });
            }
           
            return cellData;
        }

        /// <summary>
        /// Quarter 0 is always read, and its first 48 bytes decide which of quarters 1 to 3 are
        /// requested. A skipped quarter is filled with 0x84 bytes of 0xFF so later quarters keep
        /// their offsets. A failed request for any needed quarter aborts with null.
        /// </summary>
        protected byte[] FetchCellDataFromMemory(int bankNumber, int cellNumber)
        {
            List<byte> data = new List<byte>(CELL_DATA_SIZE);

            byte[] fetchedData = FetchQuarterCellData(bankNumber, cellNumber, 0);
            if (fetchedData == null)
            {
                return null;
            }
            byte[] cellOccupancyData = new byte[CELL_OCCUPANCY_DATA_SIZE];
            Array.Copy(fetchedData, 0, cellOccupancyData, 0, CELL_OCCUPANCY_DATA_SIZE);
            bool[] queryQuarters = GetQuartersToFetch(cellOccupancyData);
            data.AddRange(fetchedData);

			if (queryQuarters != null)
			{
				for (int i = 1; i < 4; i++)
				{
					if (queryQuarters[i])
					{
						fetchedData = FetchQuarterCellData(bankNumber, cellNumber, i);

						if (fetchedData != null)
						{
							data.AddRange(fetchedData);
						}
						else
						{
							return null;
						}
					}
					else
					{
						byte[] emptyData = new byte[0x84];

						for (int j = 0; j < emptyData.Length; j++)
						{
							emptyData[j] = 0xFF;
						}

						data.AddRange(emptyData);
					}
				}
			}
			else
			{
				return null;
			}

            // The second removal sees indexes already shifted by the first, so it drops bytes
            // originally at 520 to 527; 536 bytes become 520.
            data.RemoveRange(256, 8);
            data.RemoveRange(512, 8);

            return data.ToArray();
        }

        /// <summary>
        /// The command is 0x44 followed by cell, bank and quarter, each truncated to a single byte.
        /// </summary>
        protected byte[] FetchQuarterCellData(int bankNumber, int cellNumber, int quarter)
        {
            MemoryStream commandStream = new MemoryStream();
            BinaryWriter commandWriter = new BinaryWriter(commandStream);

            commandWriter.Write((byte)0x44);
            commandWriter.Write((byte)cellNumber);
            commandWriter.Write((byte)bankNumber);
            commandWriter.Write((byte)quarter);

            byte[] commandArray = commandStream.ToArray();

            return m_Query(m_SerialPort, Crc.Add(commandArray), new int[] { CELL_DATA_SIZE / 4 + 2 }, true);
        }

        protected BitArray GetBankOccupancy(int bank)
        {
            byte[] bankOccupancyData = FetchBankOccupancy(bank);

            if (bankOccupancyData != null)
            {
                return new BitArray(bankOccupancyData);
            }
            return null;
        }


        /// <summary>
        /// The command is 0x50 followed by the bank; the reply size is 99 / 8 + 1 + 2 = 15 bytes.
        /// </summary>
        protected byte[] FetchBankOccupancy(int bankNumber)
        {
            MemoryStream commandStream = new MemoryStream();
            BinaryWriter commandWriter = new BinaryWriter(commandStream);

            commandWriter.Write((byte)0x50);
            commandWriter.Write((byte)bankNumber);

            byte[] commandArray = commandStream.ToArray();

            return m_Query(m_SerialPort, Crc.Add(commandArray), new int[] { MAX_CELL / 8 + 1 + 2 }, true);
        }

        /// <summary>
        /// Each table byte equal to 1 marks a quarter as needed: positions 0 to 9 belong to quarter
        /// 0, 10 to 25 to quarter 1, 26 to 41 to quarter 2 and 42 to 47 to quarter 3. For example,
        /// a lone 1 at position 30 requests only quarter 2. Returns null unless the table is
        /// exactly 48 bytes long.
        /// </summary>
        protected bool[] GetQuartersToFetch(byte[] cellOccupancyData)
        {
			bool[] results = new bool [4];

			if (cellOccupancyData != null && cellOccupancyData.Length == CELL_OCCUPANCY_DATA_SIZE)
			{
				for (int i = 0; i < CELL_OCCUPANCY_DATA_SIZE; i++)
				{
					if (cellOccupancyData[i] == 1)
					{
						if (i <= 9)
						{
							results[0] = true;
						}
						else if (i <= 25)
						{
							results[1] = true;
						}
						else if (i <= 41)
						{
							results[2] = true;
						}
						else if (i <= 47)
						{
							results[3] = true;
						}
					}
				}
				return results;
			}

			return null;  
        }
    }
}
