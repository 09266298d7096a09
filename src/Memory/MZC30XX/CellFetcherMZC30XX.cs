/*
 * Reads stored cells from bank-organised meters over a serial port through an injected query
 * delegate. GetLastWrittenCell queries each bank's newest cell index once and caches it per bank,
 * and IsEmpty compares a cell against that index. FetchCell sends a cell-display command built by
 * GetDCommand and wraps the raw reply in CellData.
 */
using System;
using Telbetor.Enums;

namespace Telbetor.Memory.MZC30XX
{
	internal class CellFetcherMZC30XX : Telbetor.Memory.BankCell.ICellDataFetcher, Telbetor.IDataFetcher
	{
		protected int m_MeterID;
		protected ISerialPort m_SerialPort;
		protected Query.AdvancedQueryDelegate m_Query;
		/// <summary>
		/// Has one cache slot per bank, indexed by the bank number itself, so only banks 0 to 9
		/// fit. A bank of 10 or more throws IndexOutOfRangeException.
		/// </summary>
		protected int?[] m_LastWrittenCell = new int?[10];

		public CellFetcherMZC30XX(int meterID, ISerialPort serialPort, Query.AdvancedQueryDelegate query)
		{
			m_MeterID = meterID;
			m_SerialPort = serialPort;
			m_Query = query;
		}

		#region ICellDataFetcher Members

		public int GetLastWrittenCell(int bank)
		{
			if (!m_LastWrittenCell[bank].HasValue)
			{
				// Used whenever the reply is null or empty.
				int lastWrittenCell = MeterParams.CellCounts[m_MeterID - 1];
				byte[] reply = null;

				// The two listed models ask for the newest cell without naming a bank, while every
				// other model sends the bank number with its query.
				switch (m_MeterID)
				{
					case (int)MeterIDs.MZC_306S: 
					case (int)MeterIDs.MZC_316S:
						reply = m_Query(m_SerialPort,
										Crc.Add((byte)Command.STORE_ALL_CELLS_PAGINATED_SERVICE_COMMAND,
												(byte)Command.LAST_WRITTEN_CELL_QUERY_COMMAND,
												(byte)Command.MEM_USAGE_PERCENT_QUERY_COMMAND),
										new int[] { MeterParams.OCommandReplyLength[m_MeterID - 1] },
										MeterParams.LastWrittenCellQueryTimeout,
										MeterParams.QueryDelay[m_MeterID - 1],
										true,
										MeterParams.DoubleByteProtocol[m_MeterID - 1]);
						break;
					default:
						reply = m_Query(m_SerialPort,
										Crc.Add((byte)Command.CLEAR_STORE_SERVICE_COMMAND,
												(byte)bank),
										new int[] { MeterParams.OCommandReplyLength[m_MeterID - 1] },
										MeterParams.LastWrittenCellQueryTimeout,
										MeterParams.QueryDelay[m_MeterID - 1],
										true,
										MeterParams.DoubleByteProtocol[m_MeterID - 1]);
						break;
				}

				if (reply != null && reply.Length > 0)
				{
					lastWrittenCell = Fetcher.LsbBytesToUshort(reply, 0);
				}

				m_LastWrittenCell[bank] = lastWrittenCell;
			}

			return m_LastWrittenCell[bank].Value;
		}

		public bool IsEmpty(int bank, int cell)
		{
			return cell > GetLastWrittenCell(bank);
		}

		public Telbetor.Memory.BankCell.CellData FetchCell(int bankNumber, int cellNumber)
		{
			Telbetor.Memory.BankCell.CellData cellData = null;
			byte[] data = FetchCellData(bankNumber, cellNumber);

			if (data != null && data.Length > 0)
			{
				cellData = new Telbetor.Memory.BankCell.CellData(cellNumber, new ResultsSetData(data, 0));
			}
			return cellData;
		}
		#endregion

		#region ICellDataFetcher Internals

		protected byte[] FetchCellData(int bankNumber, int cellNumber)
		{
			return m_Query(m_SerialPort,
				GetDCommand(bankNumber, cellNumber),
				new int[] { MeterParams.FetchCellReplyDataLength[m_MeterID - 1] },
				MeterParams.ReadTimeout,
				MeterParams.QueryDelay[m_MeterID - 1],
				true, 
				MeterParams.DoubleByteProtocol[m_MeterID - 1]);
		}

		protected byte[] GetDCommand(int bank, int cell)
		{
            // Only MZC_306S addresses a cell by its number alone; MZC_316S falls through to the
            // bank-based address below.
            if (m_MeterID == (int)MeterIDs.MZC_306S)
            {
                return Crc.Add((byte)Command.DISPLAY_CELL_COMMAND,
                                (byte)cell,
                                (byte)(cell >> 8));
            }
            // Bank 3 and cell 7 give 32768 + 300 + 7 = 33075, which is 0x8133 and is sent as 0x33
            // and then 0x81. Adding 32768 sets bit 15, and the cast keeps only the low 16 bits.
            ushort target = (ushort)(32768 + 100 * bank + cell);
            return Crc.Add((byte)Command.DISPLAY_CELL_COMMAND,
                            (byte)target,
                            (byte)(target >> 8));
		}
		#endregion
	}
}
