/*
 * Reads stored cells from a meter over a serial port through a caller-supplied query delegate.
 * GetLastWrittenCell asks the meter once for its last written cell number and caches it. IsEmpty
 * compares against that cache, and FetchCell sends a read command for one cell and wraps the reply
 * as a single-slot CellData. Every per-meter MeterParams table is indexed with m_MeterID - 1.
 */
using System;
using Telbetor.Common;
using Telbetor.Memory.BankCell;

namespace Telbetor.Memory.MIE500
{
    class CellFetcherMIE500 : ICellDataFetcher, IDataFetcher
    {
        protected int m_MeterID;
        protected ISerialPort m_SerialPort;
        protected Query.AdvancedQueryDelegate m_Query;
        /// <summary>
        /// Null until the first GetLastWrittenCell call, then reused for every bank.
        /// </summary>
        protected int? m_LastWrittenCell = null;

        public CellFetcherMIE500(int meterID, ISerialPort serialPort, Query.AdvancedQueryDelegate query)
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
                // Without a reply, the meter's full cell count is used, so every cell up to it
                // counts as written. This fallback is cached too and never re-queried.
                int lastWrittenCell = MeterParams.CellCounts[m_MeterID - 1]; // number of the very last cell

                byte[] data = m_Query(m_SerialPort, Crc.Add(new byte[] { MeterParams.LastWrittenCellQueryByte }),
                    new int[] { (MeterParams.OCommandReplyLength[m_MeterID - 1]) },
                    MeterParams.LastWrittenCellQueryTimeout, MeterParams.QueryDelay[m_MeterID - 1], true, MeterParams.DoubleByteProtocol[m_MeterID - 1]);

                // The first two reply bytes, low byte first.
                if (data != null && data.Length > 0)
                    lastWrittenCell = (Fetcher.LsbBytesToUshort(data, 0));

                m_LastWrittenCell = lastWrittenCell;
            }

            return m_LastWrittenCell.Value;
        }

        /// <summary>
        /// Cell numbers above the last written one are empty.
        /// </summary>
        public bool IsEmpty(int bank, int cell)
        {
            return cell > GetLastWrittenCell(bank);
        }

        public CellData FetchCell(int bankNumber, int cellNumber)
        {
            CellData cellData = null;

            byte[] dataRead = FetchCellData(cellNumber); // asks device for data
            if (dataRead != null && dataRead.Length > 0)
            {
                cellData = new CellData(cellNumber,
                                        new ResultsSetData[] { new ResultsSetData(dataRead, 0) });
            }
            // Null when the reply is null or empty; otherwise the whole reply is slot 0.
            return cellData;
        }

        #endregion

        protected byte[] FetchCellData(int cell)
        {
            // The command byte is followed by the cell number low byte first, so cell 300 sends
            // 0x2C then 0x01; bits above 16 are dropped.
            byte[] sourceArray = m_Query(m_SerialPort,
                Crc.Add(new byte[] { MeterParams.ReadCellsCommand, (byte)(cell), (byte)(cell >> 8) }),
                    new int[] { MeterParams.ReadCellsFirstReplyLength, MeterParams.ReadCellsSecondReplyLength, 56 },
                                MeterParams.ReadTimeout, MeterParams.QueryDelay[m_MeterID - 1], true, MeterParams.DoubleByteProtocol[m_MeterID - 1]);
            return sourceArray;
        }
    }
}
