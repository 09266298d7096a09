/*
 * Reads stored measurement cells from a meter over a serial port through an injected query
 * delegate. GetLastWrittenCell queries the newest cell index once and caches it, IsEmpty compares
 * a cell against that index, and FetchCell wraps one cell's raw reply in CellData. The bank
 * argument is ignored, so all banks share one cached index.
 */
using System;
using Telbetor.Enums;

namespace Telbetor.Memory.MRU10X
{
	internal class CellFetcherMRU10X : Telbetor.Memory.BankCell.ICellDataFetcher, Telbetor.IDataFetcher
	{
		/// <summary>
		/// One-based, because every MeterParams table is indexed with m_MeterID - 1.
		/// </summary>
		protected int m_MeterID;
		protected ISerialPort m_SerialPort;
		protected Query.AdvancedQueryDelegate m_Query;
		/// <summary>
		/// Null until the first GetLastWrittenCell call, and nothing in this class clears it
		/// afterwards.
		/// </summary>
		protected int? m_LastWrittenCell = null;
		protected bool m_SuppressExtraDelay;

		public CellFetcherMRU10X(int meterID, ISerialPort serialPort, Query.AdvancedQueryDelegate query)
		{
			m_MeterID = meterID;
			m_SerialPort = serialPort;
			m_Query = query;
		}

		#region ICellDataFetcher Members

		public int GetLastWrittenCell(int bank)
		{
			if (!m_LastWrittenCell.HasValue)
			{
				// Kept when the reply is null or empty, so every cell up to the model's cell count
				// counts as written.
				int lastWrittenCell = MeterParams.CellCounts[m_MeterID - 1];
				byte[] reply = null;

				reply = m_Query(m_SerialPort,
								Crc.Add((byte)Command.STORE_ALL_CELLS_PAGINATED_SERVICE_COMMAND,
										(byte)Command.LAST_WRITTEN_CELL_QUERY_COMMAND,
										(byte)Command.MEM_USAGE_PERCENT_QUERY_COMMAND),
								new int[] { MeterParams.OCommandReplyLength[m_MeterID - 1] },
								MeterParams.LastWrittenCellQueryTimeout,
								MeterParams.QueryDelay[m_MeterID - 1],
								true,
								MeterParams.DoubleByteProtocol[m_MeterID - 1]);

				if (reply != null && reply.Length > 0)
				{
					lastWrittenCell = Fetcher.LsbBytesToUshort(reply, 0);
				}
				m_LastWrittenCell = lastWrittenCell;
			}
			return m_LastWrittenCell.Value;
		}

		public bool IsEmpty(int bank, int cell)
		{
			// With a last written index of 12, cell 13 is empty and cell 12 is not.
			return cell > GetLastWrittenCell(bank);
		}

		public Telbetor.Memory.BankCell.CellData FetchCell(int bankNumber, int cellNumber)
		{
			Telbetor.Memory.BankCell.CellData cellData = null;
			byte[] data = FetchCellData(cellNumber);

			if (data != null && data.Length > 0)
			{
				cellData = new Telbetor.Memory.BankCell.CellData(cellNumber, new ResultsSetData(data, 0));
			}

			return cellData;
		}
		#endregion

		#region ICellDataFetcher Internals

		protected byte[] FetchCellData(int cell)
		{
			// The cell number goes out low byte first, so cell 300 is sent as 0x2C and then 0x01.
			return m_Query(m_SerialPort,
							Crc.Add((byte)Command.DISPLAY_CELL_COMMAND,
									(byte)cell,
									(byte)(cell >> 8)),
							new int[] { MeterParams.FetchCellReplyDataLength[m_MeterID - 1] },
							MeterParams.ReadTimeout,
							MeterParams.QueryDelay[m_MeterID - 1],
							true,
							MeterParams.DoubleByteProtocol[m_MeterID - 1]);
		}

		#endregion
	}
}
