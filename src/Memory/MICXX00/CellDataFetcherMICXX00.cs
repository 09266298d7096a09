/*
 * Reads stored cells from the meter over a serial port through the supplied query delegate. The
 * meter ID, counted from 1, indexes MeterParams arrays for reply lengths, delays and protocol
 * width. The last written cell number is queried once and cached; IsEmpty compares against it, and
 * FetchCell wraps a cell's raw reply in a single result slot.
 */
using System;

namespace Telbetor.Memory.MICXX00
{
	internal class CellFetcherMICXX00 : BankCell.ICellDataFetcher
	{
		protected int m_MeterID;
		protected ISerialPort m_SerialPort;
		protected Query.AdvancedQueryDelegate m_Query;
		protected bool m_SuppressExtraDelay;
		protected int? m_LastWrittenCell = null;

		public CellFetcherMICXX00(int meterID, ISerialPort serialPort, Query.AdvancedQueryDelegate query)
		{
			m_MeterID = meterID;
			m_SerialPort = serialPort;
			m_Query = query;
		}

		/// <summary>
		/// The bank argument is not used, and the first answer is cached for every later call. With
		/// no reply, the cell count from MeterParams for this meter is used instead.
		/// </summary>
		public int GetLastWrittenCell(int bank)
		{
			if (m_LastWrittenCell == null)
			{
				int res = MeterParams.CellCounts[m_MeterID - 1];

				byte[] command;
				switch (m_MeterID)
				{
					case 1: //MIC-1000
					case 2://MIC-2500
						command = Crc.Add( new byte[] { 0x6f, 0xfc, 0x02 });
						break;
					case 3://MIC-5000
					default:
						command = Crc.Add( new byte[] { 0x4f });
						break;
				}

				byte[] data = 
					m_Query.Invoke(m_SerialPort, command, new int[] { MeterParams.OCommandReplyLength[m_MeterID - 1] },
					MeterParams.LastWrittenCellQueryTimeout,
					MeterParams.QueryDelay[m_MeterID - 1], true,
					MeterParams.DoubleByteProtocol[m_MeterID - 1]);

				if (data != null && data.Length > 0)
				{
					res = Fetcher.LsbBytesToUshort(data, 0);
				}

				m_LastWrittenCell = res;
			}

			return m_LastWrittenCell.Value;
		}

		public bool IsEmpty(int bank, int cell)
		{
			return cell > GetLastWrittenCell(bank);
		}

		public BankCell.CellData FetchCell(int bankNumber, int cellNumber)
		{
			BankCell.CellData res = null;

			byte[] data = FetchCellData(cellNumber);

			if (data != null && data.Length > 0)
				res = new BankCell.CellData(cellNumber, new ResultsSetData[] { new ResultsSetData(data, 0) });
			
			return res;
		}

		protected byte[] FetchCellData(int cell)
		{
			// The read command carries the cell number low byte first, so cell 300 sends 0x2C then
			// 0x01. Meter ID 3 accepts replies of 3 or 40 bytes, and the others accept 3, 25 or
			// 26.
			byte[] data =
				m_Query.Invoke(m_SerialPort, Crc.Add( new byte[] { 0x44, (byte)(cell & 0xFF), (byte)(cell >> 8) }),
				m_MeterID == 3 ? new int[] { 3, 40 } : new int[]{ 3, 25, 26 },
				MeterParams.ReadTimeout,
				(m_SuppressExtraDelay ? MeterParams.MIC10002500ShorterQueryDelay : MeterParams.QueryDelay[m_MeterID - 1]), true,
				MeterParams.DoubleByteProtocol[m_MeterID - 1]);

			// For meter IDs 1 and 2, a one-byte 0xFF reply makes the next read use the shorter
			// delay, and any other reply restores the normal one.
			if (m_MeterID == 1 || m_MeterID == 2)
			{
				if (data != null && data.Length == 1 && data[0] == 0xFF)
					m_SuppressExtraDelay = true;
				else
					m_SuppressExtraDelay = false;
			}

			return data;
		}
	}
}
