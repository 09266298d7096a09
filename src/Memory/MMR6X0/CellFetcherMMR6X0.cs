using Telbetor.Memory.BankCell;

namespace Telbetor.Memory.MMR6X0
{
    /// <summary>
    /// Reads the cells of an MMR-6x0 over a serial port: 'D' bank cell answers the 16 bytes of a cell
    /// (or one 0xFF byte for an empty cell), 'O' bank the last written cell of a bank, as the Fetcher's own
    /// MMR-6x0 reader and GetLastWrittenCell query them.
    /// </summary>
    class CellFetcherMMR6X0 : ICellDataFetcher, IDataFetcher
    {
        protected int m_MeterID;
        protected ISerialPort m_SerialPort;
        protected Query.AdvancedQueryDelegate m_Query;

        public CellFetcherMMR6X0(int meterID, ISerialPort serialPort, Query.AdvancedQueryDelegate query)
        {
            m_MeterID = meterID;
            m_SerialPort = serialPort;
            m_Query = query;
        }

        #region ICellDataFetcher Members

        /// <summary>
        /// Each call sends a fresh 'O' query. The first reply byte is the last written cell; a null
        /// or empty reply gives 0.
        /// </summary>
        public int GetLastWrittenCell(int bank)
        {
            byte[] data = m_Query(m_SerialPort, Crc.Add(new byte[] { 0x4F, (byte)bank }),
                new int[] { MeterParams.OCommandReplyLength[m_MeterID - 1] },
                MeterParams.LastWrittenCellQueryTimeout, MeterParams.QueryDelay[m_MeterID - 1], true, MeterParams.DoubleByteProtocol[m_MeterID - 1]);
            return (data != null && data.Length > 0) ? data[0] : 0;
        }

        public bool IsEmpty(int bank, int cell)
        {
            // Costs one meter round trip per call. When the query fails, every cell above 0 counts
            // as empty.
            return cell > GetLastWrittenCell(bank);
        }

        public CellData FetchCell(int bankNumber, int cellNumber)
        {
            // The bank and cell numbers are cast to byte, so values above 255 wrap. A reply of
            // either 3 or 18 bytes is accepted.
            byte[] data = m_Query(m_SerialPort, Crc.Add(new byte[] { 0x44, (byte)bankNumber, (byte)cellNumber }),
                new int[] { 3, 18 }, MeterParams.ReadTimeout, MeterParams.QueryDelay[m_MeterID - 1], true, MeterParams.DoubleByteProtocol[m_MeterID - 1]);
            // A null reply and the single 0xFF byte both give a CellData built from the cell
            // number alone. Any other reply is wrapped as result data from offset 0.
            if (data == null || (data.Length == 1 && data[0] == 0xFF))
            {
                return new CellData(cellNumber);
            }
            return new CellData(cellNumber, new ResultsSetData(data, 0));
        }

        #endregion
    }
}
