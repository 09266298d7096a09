/*
 * Builds the PAT80X helpers that talk over one serial port: a bank-and-cell data fetcher, a serial
 * number retriever and a firmware version retriever. Each helper is created on its first request,
 * is given the same port and query delegate that the constructor received, and is then cached, so
 * later calls return the same instance.
 */
using Telbetor.Memory.PAT80X;
using Telbetor.Device.Common;
using Telbetor.Memory.BankCell;

namespace Telbetor.Device.PAT80X
{
    class PAT80XFromSerialFactory : IDeviceFactory
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;
        
        protected ICellDataFetcher m_CellDataFetcher;
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;
        protected IFirmwareVersionRetriever m_FirmwareVersionRetriever;

        public PAT80XFromSerialFactory(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        /// <summary>
        /// Only MemoryType.BANKSANDCELLS is served. Any other memory type yields null, so callers
        /// must check the result.
        /// </summary>
        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                {
                    m_CellDataFetcher = new CellFetcherPAT80XFromSerialPort(m_SerialPort, m_Query);
                }
                return m_CellDataFetcher;
            }
            return null;
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                m_SerialNumberRetreiver = new PAT80XCOMSerialNumberRetriever(m_SerialPort, m_Query);
            }
            return m_SerialNumberRetreiver;
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            if (m_FirmwareVersionRetriever == null)
            {
                // The one-byte request gets its CRC appended once, here, and the retriever keeps
                // the result for every later query.
                byte[] messageQueryBytes = Telbetor.Crc.Add(new byte[] { 0x56 });
                m_FirmwareVersionRetriever = new Telbetor.Device.Common.PAT80XFirmwareVersionRetriever(m_SerialPort, m_Query, messageQueryBytes, 18);
            }

            return m_FirmwareVersionRetriever;
        }
    }
}
