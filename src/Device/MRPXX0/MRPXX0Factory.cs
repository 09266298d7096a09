/*
 * Lazily builds and caches the helpers for one MRPXX0-family meter, each stored in a field on the
 * first getter call. Cell data travels over the advanced query delegate, while the serial number
 * and firmware version requests use the simple delegate. meterID is 1-based: it selects rows of
 * SerialNumberAddresses and VersionReplyFormats at meterID - 1. A meter with serial number address
 * 0 gets no serial number retriever.
 */
using System;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.MRPXX0;
using Telbetor.Common;
using Telbetor.Device.Common;

namespace Telbetor.Device.MRPXX0
{
    class MRPXX0Factory : IDeviceFactory
    {
        protected ICellResultsGenerator m_CellResultsGenerator;
        protected int m_MeterID;

        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_SimpleQuery;
        protected Query.AdvancedQueryDelegate m_AdvancedQuery;

        protected ICellDataFetcher m_CellDataFetcher;
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;
        protected IFirmwareVersionRetriever m_FirmwareVersionRetriever;

        /// <summary>
        /// Конструктор класса MRPXX0Factory
        /// </summary>
        public MRPXX0Factory(int meterID, ISerialPort serialPort, Query.SimpleQueryDelegate simpleQuery, Query.AdvancedQueryDelegate advancedQuery)
        {
            m_MeterID = meterID;
            m_SerialPort = serialPort;
            m_SimpleQuery = simpleQuery;
            m_AdvancedQuery = advancedQuery;
        }

        #region IDeviceFactory Members

        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // Only CELLS is served; for BANKSANDCELLS or any other type the caller receives null.
            if (memoryType == MemoryType.CELLS)
            {
                if (m_CellDataFetcher == null)
                    m_CellDataFetcher = new CellFetcherMRPXX0(m_MeterID, m_SerialPort, m_AdvancedQuery);

                return m_CellDataFetcher;
            }

            return null;
        }

        public IDataStorer GetDataStorer(MemoryType memoryType)
        {
            throw new Exception("[MRPXX0Factory]->GetDataStorer : The method or operation is not implemented.");
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                // When this address is 0, the field stays null. Each call then redoes the lookup
                // and returns null.
                ushort addr = MeterParams.SerialNumberAddresses[m_MeterID - 1];

                if (addr != 0)
                {
                    // The address is split into the low byte and then the high byte after 0x6F.
                    // For example, 0x0123 becomes 0x6F 0x23 0x01 before Crc.Add.
                    m_SerialNumberRetreiver = new EEPROMSerialNumberRetriever(m_SerialPort, m_SimpleQuery, Crc.Add(new byte[] { 0x6F, (byte)(addr & 0xFF), (byte)(addr >> 8) }));
                }
                else
                {
                    m_SerialNumberRetreiver = null;
                }
            }

            return m_SerialNumberRetreiver;
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            if (m_FirmwareVersionRetriever == null)
            {
                byte[] commandArray = Crc.Add(new byte[] { 0x56 });
                // This is the shared 0x56 version query. The per-meter reply format is at
                // VersionReplyFormats[meterID - 1], so meterID 0 would throw
                // IndexOutOfRangeException.
                m_FirmwareVersionRetriever = new CommonFirmwareVersionRetriever(m_SerialPort, m_SimpleQuery, commandArray, 18, MeterParams.VersionReplyFormats[m_MeterID - 1]);
            }
            return m_FirmwareVersionRetriever;
        }

        public ICellResultsGenerator GetCellResultsGenerator()
        {
            if (m_CellResultsGenerator == null)
                m_CellResultsGenerator = new ResultsGeneratorMRPXX0();

            return m_CellResultsGenerator;
        }
        #endregion
    }
}
