/*
 * Builds and caches the MPI-520 helpers: a cell fetcher for bank-and-cell memory and a firmware
 * version retriever that queries over the serial port. Each is created on its first request and
 * the same instance is returned after that, so every caller shares one object. The port and query
 * delegate are kept here and also passed to the base factory.
 */
using Telbetor.Memory.BankCell;

namespace Telbetor.Device.Fullwypas.MPI520
{
    using Telbetor.Memory.Fullwypas.MPI520;

    internal class MPI520Factory : FullwypasDeviceFactory, IDeviceFactory
	{
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;
        protected ICellDataFetcher m_CellDataFetcher;
        protected IFirmwareVersionRetriever m_FirmwareVersionRetriever;
       
        /// <summary>
        /// MPI-520 data fetching
        /// </summary>
        public MPI520Factory(ISerialPort serialPort, Query.SimpleQueryDelegate query, QueryWithProgress.QueryDelegateWithProgress  queryWithProgress)
			: base(serialPort, query, queryWithProgress)
        {
			m_SerialPort = serialPort;
			m_Query = query;
        }

        /// <summary>
        /// Only BANKSANDCELLS is served; any other memory type returns null, so callers must check
        /// the result before using it.
        /// </summary>
        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            switch (memoryType)
            {
                case MemoryType.BANKSANDCELLS:
                    if (m_CellDataFetcher == null)
                    {
                        m_CellDataFetcher = new CellFetcherMPI520(m_File, this.m_SupportsRapidFileRead);
                    }
                    return m_CellDataFetcher;               
                default:
                    return null;
            }
        }

		public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
		{
			// Built once: two fixed command bytes are passed through Crc.Add and stored in the
			// retriever together with the port, the query delegate and the value 19.
			if (m_FirmwareVersionRetriever == null)
			{
				byte[] cmd = Crc.Add(new byte[] { 0x01, 0x56 });
				m_FirmwareVersionRetriever = new FullwypasFirmwareVersionRetriever(m_SerialPort, m_Query, cmd, 19);
			}
			return m_FirmwareVersionRetriever;
		}
    }
}
