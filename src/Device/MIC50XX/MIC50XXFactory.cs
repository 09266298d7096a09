/*
 * Builds and caches the helpers for one MIC50XX-family meter: a cell data fetcher, a serial number
 * retriever, a firmware version retriever and a cell results generator. Each getter creates its
 * helper on the first call from the port, the simple query delegate and the model number given to
 * the constructor. Later calls return that same instance. The model number is 1-based, because the
 * MeterParams tables are indexed with model - 1.
 */
using System;
using Telbetor.Common;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.MIC50XX;
using Telbetor.Device.Common;

namespace Telbetor.Device.MIC50XX
{
    class MIC50XXFactory : IDeviceFactory
    {
        protected ICellResultsGenerator m_CellResultsGenerator;
        private int m_MeterModel;

        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_SimpleQuery;

        protected ICellDataFetcher m_CellDataFetcher;
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;
        protected IFirmwareVersionRetriever m_FirmwareVersionRetriever;

        /// <summary>
        /// Конструктор класса MIC50XXFactory
        /// </summary>
        /// <param name="meterModel">Модель прибора</param>
        /// <param name="serialPort">Последовательный порт для общения с прибором.</param>
        /// <param name="query">Запрос к прибору</param>
        public MIC50XXFactory(int meterModel, ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_SimpleQuery = query;
            m_MeterModel = meterModel;
        }

        #region IDeviceFactory Members

        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // Only BANKSANDCELLS is served. Every other memory type gets null, so callers must
            // check the result before using it.
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                    m_CellDataFetcher = new CellFetcherMIC50XX(m_SerialPort, m_SimpleQuery, m_MeterModel);

                return m_CellDataFetcher;
            }

            return null;
        }

        public IDataStorer GetDataStorer(MemoryType memoryType)
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            // The retriever sends 0x52 0x00 0x00, expects a 266-byte reply, and takes six ASCII
            // bytes at offset SerialNumberAddresses[model - 1]. There is no zero-address check
            // here, so a retriever is always created.
            if (m_SerialNumberRetreiver == null)
                m_SerialNumberRetreiver = new MIC50XXSerialNumberRetriever(m_SerialPort, m_SimpleQuery, m_MeterModel);

            return m_SerialNumberRetreiver;
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            if (m_FirmwareVersionRetriever == null)
            {
                // The version request is the single byte 0x56 passed through Crc.Add. A model of 0
                // would index VersionReplyFormats at -1 and throw IndexOutOfRangeException.
                byte[] commandArray = Crc.Add(new byte[] { 0x56 });
                m_FirmwareVersionRetriever = new CommonFirmwareVersionRetriever(m_SerialPort, m_SimpleQuery, commandArray, 18, MeterParams.VersionReplyFormats[m_MeterModel - 1]);
            }
            return m_FirmwareVersionRetriever;
        }

        public ICellResultsGenerator GetCellResultsGenerator()
        {
            if (m_CellResultsGenerator == null)
                m_CellResultsGenerator = new ResultsGeneratorMIC50XX();

            return m_CellResultsGenerator;
        }
        #endregion
    }
}
