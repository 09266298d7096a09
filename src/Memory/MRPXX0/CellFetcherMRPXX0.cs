/*
 * Reads stored measurement cells from a meter over a serial port through the supplied query
 * delegate. GetLastWrittenCell asks the meter once for its number of written cells and caches the
 * answer. IsEmpty compares cell numbers against that cached value. FetchCell sends a read command
 * for one cell and wraps the reply as a single data slot.
 */
using System;

using Telbetor.Device;
using Telbetor.Common;
using Telbetor.Memory.BankCell;

namespace Telbetor.Memory.MRPXX0
{
	class CellFetcherMRPXX0 : ICellDataFetcher
	{
		protected int m_MeterID;
		protected ISerialPort m_SerialPort;
		protected Query.AdvancedQueryDelegate m_Query;

		/// <summary>
		/// Filled by the first GetLastWrittenCell call and shared by every bank; this class never
		/// resets it.
		/// </summary>
		protected int? m_LastWrittenCell = null;

		public CellFetcherMRPXX0(int meterID, ISerialPort serialPort, Query.AdvancedQueryDelegate query)
		{
			m_MeterID = meterID;
			m_SerialPort = serialPort;
			m_Query = query;
		}

		#region ICellDataFetcher Members

		public int GetLastWrittenCell(int bank)
		{
			if (m_LastWrittenCell == null)
			{
				// Table value for this meter id, kept as the answer when the meter sends no reply.
				int cellCount = MeterParams.CellCounts[m_MeterID - 1];

				byte[] data = m_Query(m_SerialPort, Crc.Add(new byte[] { 0x4F }), new int[] { MeterParams.OCommandReplyLength[m_MeterID - 1] }, MeterParams.LastWrittenCellQueryTimeout, MeterParams.QueryDelay[m_MeterID - 1], true, MeterParams.DoubleByteProtocol[m_MeterID - 1]);
				if (data != null && data.Length > 0)
				{
					// First two reply bytes, low byte first.
					cellCount = Fetcher.LsbBytesToUshort(data, 0);
				}
				m_LastWrittenCell = cellCount;
			}
			return (int)m_LastWrittenCell;
		}

		public bool IsEmpty(int bank, int cell)
		{
			// A cell equal to the last written number counts as filled.
			return cell > GetLastWrittenCell(bank);
		}

		public CellData FetchCell(int bankNumber, int cellNumber)
		{
			CellData result = null;
			byte[] data = FetchCellData(cellNumber);
			if (data != null && data.Length > 0)
			{
				result = new CellData(cellNumber, new ResultsSetData[] { new ResultsSetData(data, 0) });
			}
			return result;
		}

		#endregion

		protected byte[] FetchCellData(int cell)
		{
			// Command is 'D', then the cell number low byte first, then the CRC; e.g. cell 300
			// (0x12C) sends 0x44, 0x2C, 0x01.
			byte[] result = m_Query(m_SerialPort,
				Crc.Add(new byte[] { (byte)'D', (byte)cell, (byte)(cell >> 8) }),
				m_MeterID == 8 ? new int[] { 4, 16 } : new int[] { 8 },
				MeterParams.ReadTimeout, MeterParams.QueryDelay[m_MeterID - 1],
				true, MeterParams.DoubleByteProtocol[m_MeterID - 1]);

			return result;
		}
	}
}
