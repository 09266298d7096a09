/*
 * Supplies the helpers for PAT806 data read from a file instead of a live meter, so none of them
 * uses a serial port. Cell data comes from a fetcher built on the stored path. The firmware
 * version comes from an UnknownFirmwareVersionRetriever, and results come from
 * ResultsGeneratorPAT806. Each helper is created on first request and cached.
 */
using System;
using Telbetor.Common;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.PAT806;
using Telbetor.Device.Common;

namespace Telbetor.Device.PAT806
{
    class PAT806FromFileFactory : IDeviceFactory
    {
        protected ICellResultsGenerator m_CellResultsGenerator;

        protected string m_FilePath;

        protected ICellDataFetcher m_CellDataFetcher;
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;
        protected IFirmwareVersionRetriever m_FirmwareVersionRetriever;

        /// <summary>
        /// Конструктор класса PAT806FromFileFactory
        /// </summary>
        public PAT806FromFileFactory(string filePath)
        {
            m_FilePath = filePath;
        }

        #region IDeviceFactory Members

        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // Only BANKSANDCELLS is backed by the file. Every other memory type gets null.
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                    m_CellDataFetcher = new CellFetcherPAT806FromFile(m_FilePath);

                return m_CellDataFetcher;
            }

            return null;
        }

        public IDataStorer GetDataStorer(MemoryType memoryType)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            // No code in this class assigns m_SerialNumberRetreiver, so this returns null unless a
            // derived class sets the protected field.
            return m_SerialNumberRetreiver;
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            if (m_FirmwareVersionRetriever == null)
            {
                // Created without arguments, since no port or query delegate exists for a file
                // source.
                m_FirmwareVersionRetriever = new UnknownFirmwareVersionRetriever();
            }
            return m_FirmwareVersionRetriever;
        }

        public ICellResultsGenerator GetCellResultsGenerator()
        {
            if (m_CellResultsGenerator == null)
                m_CellResultsGenerator = new ResultsGeneratorPAT806();

            return m_CellResultsGenerator;
        }
        #endregion
    }
}
