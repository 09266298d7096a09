/*
 * Supplies the helpers for a PAT806 meter reached over a serial port. Beyond cell data, it also
 * serves a settings fetcher and a settings storer through the SETTINGS memory type. Every helper
 * shares the same port and simple query delegate and is cached after its first creation. meterID
 * is 1-based for the VersionReplyFormats lookup. It also decides the storer's flag by comparing
 * against MeterID.PAT802.
 */
using Telbetor.Common;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.PAT806;
using Telbetor.Settings;
using Telbetor.Settings.PAT80X;
using Telbetor.Device.Common;

namespace Telbetor.Device.PAT806
{
    class PAT806FromSerialFactory : IDeviceFactory
    {
        protected int m_MeterID;
        protected ICellResultsGenerator m_CellResultsGenerator;

        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        protected ICellDataFetcher m_CellDataFetcher;
        /// <summary>
        /// The settings fetcher is cached separately from the cell fetcher, so GetDataFetcher can
        /// hand out either one depending on the memory type.
        /// </summary>
        protected ISettingFetcher m_SettingFetcher;
        protected ISettingStorer m_SettingStorer;
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;
        protected IFirmwareVersionRetriever m_FirmwareVersionRetriever;

        /// <summary>
        /// Конструктор класса PAT806FromSerialFactory
        /// </summary>
        public PAT806FromSerialFactory(int meterID, ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_MeterID = meterID;
            m_SerialPort = serialPort;
            m_Query = query;
        }

        #region IDeviceFactory Members

        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // BANKSANDCELLS returns the cell fetcher, SETTINGS returns the settings fetcher, and
            // any other type falls through to null.
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                    m_CellDataFetcher = new CellFetcherPAT806FromSerialPort(m_MeterID, m_SerialPort, m_Query);

                return m_CellDataFetcher;
            }
            if (memoryType == MemoryType.SETTINGS)
            {
                if (m_SettingFetcher == null)
                    m_SettingFetcher = new SettingFetcherPAT80X(m_SerialPort, m_Query, true);

                return m_SettingFetcher;
            }
            return null;
        }

        public IDataStorer GetDataStorer(MemoryType memoryType)
        {
            if (memoryType == MemoryType.SETTINGS)
            {
                // default(ISettingStorer) is null, so this is the same lazy check the other
                // getters use. The third argument is true only when meterID equals MeterID.PAT802.
                if (m_SettingStorer == default(ISettingStorer))
                    m_SettingStorer = new SettingStorerPAT80X(m_SerialPort, m_Query, m_MeterID == (int)MeterID.PAT802);

                return m_SettingStorer;
            }
            // Only SETTINGS can be stored; every other memory type returns null.
            return null;
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            // The retriever sends 0x52 followed by the page number 3 as a little-endian ushort,
            // and expects 256 + 2 = 258 bytes. It takes the first six bytes as ASCII and throws
            // FetchException if byte 7 is not 0x02.
            if (m_SerialNumberRetreiver == null)
                m_SerialNumberRetreiver = new PAT806COMSerialNumberRetriever(m_SerialPort, m_Query);

            return m_SerialNumberRetreiver;
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            if (m_FirmwareVersionRetriever == null)
            {
                byte[] commandArray = Crc.Add(new byte[] { 0x56 });
                // Same 0x56 version request as the other serial factories, with the reply format
                // at VersionReplyFormats[meterID - 1].
                m_FirmwareVersionRetriever = new CommonFirmwareVersionRetriever(m_SerialPort, m_Query, commandArray, 18, MeterParams.VersionReplyFormats[m_MeterID - 1]);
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
