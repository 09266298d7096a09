/*
 * Supplies MPI-525 bank-and-cell data fetchers on top of the base factory's m_File and rapid-read
 * flag. It creates one CellFetcherMPI525 on first request and hands back that same instance
 * afterwards.
 */
using Telbetor.Common.FileSystem;
using Telbetor.Device.Fullwypas.FileSystemSerialAccess;

namespace Telbetor.Device.Fullwypas.MPI525
{
    internal class MPI525Factory : FullwypasDeviceFactory, IDeviceFactory
    {
        protected Telbetor.Memory.BankCell.ICellDataFetcher m_CellDataFetcher;

        public MPI525Factory(ISerialPort serialPort, Query.SimpleQueryDelegate query,
            QueryWithProgress.QueryDelegateWithProgress queryWithProgress)
            : base(serialPort, query, queryWithProgress)
        {
        }

        #region IDeviceFactory Members

        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                // The fetcher is built once and shared by all later BANKSANDCELLS requests on this
                // factory.
                if (m_CellDataFetcher == null)
                {
                    m_CellDataFetcher = new Telbetor.Memory.Fullwypas.MPI525.CellFetcherMPI525(m_File, m_SupportsRapidFileRead);
                }

                return m_CellDataFetcher;
            }

            // Every memory type other than BANKSANDCELLS gets null, so callers must check the
            // result.
            return null;
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
        	throw new System.Exception("The method or operation is not implemented.");
        }
        #endregion
    }
}
