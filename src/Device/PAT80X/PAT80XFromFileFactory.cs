/*
 * Supplies the readers for PAT800 and PAT805 data stored in a file. Each reader is created from
 * the given path on first request and reused afterwards.
 */
using System;

using Telbetor.Common;
using Telbetor.Memory.PAT80X;
using Telbetor.Device.Common;


namespace Telbetor.Device.PAT80X
{
    internal class PAT80XFromFileFactory : IDeviceFactory
    {
        protected string m_FilePath;
        protected Telbetor.Memory.BankCell.ICellDataFetcher m_CellDataFetcher;
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;
        protected IFirmwareVersionRetriever m_FirmwareVersionRetriever;


        public PAT80XFromFileFactory(string filePath)
        {
            m_FilePath = filePath;
        }

        #region IDeviceFactory Members

        /// <summary>
        /// Only BANKSANDCELLS gets a fetcher, built once from m_FilePath; other memory types return
        /// null.
        /// </summary>
        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                {
                    m_CellDataFetcher = new CellFetcherPAT80XFromFile(m_FilePath);
                }
                return m_CellDataFetcher;
            }
            return null;
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            // This class never assigns the field, so the result is null unless a derived class
            // sets it.
            return m_SerialNumberRetreiver;
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            // Creates an UnknownFirmwareVersionRetriever on the first call and returns the same
            // instance on later calls.
            if (m_FirmwareVersionRetriever == null)
            {
                m_FirmwareVersionRetriever = new UnknownFirmwareVersionRetriever();
            }
            return m_FirmwareVersionRetriever;
        }

        #endregion
    }
}
