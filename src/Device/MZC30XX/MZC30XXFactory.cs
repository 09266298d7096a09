/*
 * Lazily builds and caches the helpers for one MZC30XX-family meter. Cell data goes through the
 * advanced query delegate, and the serial number and firmware version requests through the simple
 * one. Per-meter values come from the MeterParams tables at index meterID - 1. Unlike most sibling
 * factories, both CELLS and BANKSANDCELLS are answered, and the EEPROM serial number request
 * carries an extra 0x04 byte before the address.
 */
using System;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.MZC30XX;
using Telbetor.Common;
using Telbetor.Device.Common;

namespace Telbetor.Device.MZC30XX
{
    class MZC30XXFactory : IDeviceFactory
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
        /// Конструктор класса MZC30XXFactory
        /// </summary>
        public MZC30XXFactory(int meterID, ISerialPort serialPort, Query.SimpleQueryDelegate simpleQuery, Query.AdvancedQueryDelegate advancedQuery)
        {
            m_MeterID = meterID;
            m_SerialPort = serialPort;
            m_SimpleQuery = simpleQuery;
            m_AdvancedQuery = advancedQuery;
        }

        #region IDeviceFactory Members

        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // Both memory types share one cached fetcher instance, so a caller asking for CELLS
            // and then for BANKSANDCELLS gets the same object. Any other type returns null.
            if (memoryType == MemoryType.CELLS ||memoryType== MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                    m_CellDataFetcher = new CellFetcherMZC30XX(m_MeterID, m_SerialPort, m_AdvancedQuery);

                return m_CellDataFetcher;
            }

            return null;
        }

        public IDataStorer GetDataStorer(MemoryType memoryType)
        {
            throw new Exception("[MZC30XXFactory]->GetDataStorer : The method or operation is not implemented.");
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                // An address of 0 in SerialNumberAddresses leaves the field null. The lookup is
                // then repeated and null is returned on every call.
                ushort addr = MeterParams.SerialNumberAddresses[m_MeterID - 1];

                if (addr != 0)
                {
                    // The request bytes are 0x6F, 0x04, the address low byte and the address high
                    // byte, passed through Crc.Add. For example, address 0x0080 gives 0x6F 0x04
                    // 0x80 0x00.
                    m_SerialNumberRetreiver = new EEPROMSerialNumberRetriever(m_SerialPort, m_SimpleQuery, Crc.Add(new byte[] { 0x6F, 0x04, (byte)(addr & 0xFF), (byte)(addr >> 8) }));
                }
                else
                {
                    m_SerialNumberRetreiver = null;
                }
            }

            return m_SerialNumberRetreiver;
        }


        /// <summary>
        /// Версия прошивки считывается командой { 0x56 }
        /// и выглядит так : { 0x56 { Optional data }
        /// 0x      SS      VV.mm <i><t</i>       }
        /// 0x SS - "Stamp" - мы его заменяем на наше App ID устройства.
        /// 0x VV.mm - Версия ПО прибора
        /// 0x t - Тип прибора
        /// </summary>
        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            if (m_FirmwareVersionRetriever == null)
            {
                byte[] commandArray = Crc.Add(new byte[] { 0x56 });
                // This is the same 0x56 version request as the other families. The reply format
                // row is VersionReplyFormats[meterID - 1], which throws for meterID 0.
                m_FirmwareVersionRetriever = new CommonFirmwareVersionRetriever(m_SerialPort, m_SimpleQuery, commandArray, 18, MeterParams.VersionReplyFormats[m_MeterID - 1]);
            }
            return m_FirmwareVersionRetriever;
        }

        public ICellResultsGenerator GetCellResultsGenerator()
        {
            if (m_CellResultsGenerator == null)
                m_CellResultsGenerator = new ResultsGeneratorMZC30XX();

            return m_CellResultsGenerator;
        }
        #endregion
    }
}
