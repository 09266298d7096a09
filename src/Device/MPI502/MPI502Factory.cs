/*
 * Builds the MPI502 device helpers on demand and caches each one, so repeated calls return the
 * same instance built over the port and query delegate given to the constructor. Only the
 * banks-and-cells memory type gets a data fetcher, and every other type yields null.
 */
using System;
using Telbetor.Memory;

namespace Telbetor.Device.MPI502
{
    /// <summary>
    /// Пока этого не используем - оставляем для совместимости со структурой программы.
    /// </summary>
    internal class MPI502Factory : IDeviceFactory
    {
        #region Private classes members

        protected ISerialPort m_SerialPort;

        protected Query.SimpleQueryDelegate m_Query;

        protected Memory.BankCell.ICellDataFetcher m_CellDataFetcher;

        protected ISerialNumberRetreiver m_SerialNumberRetreiver;

        #endregion

        /// <summary>
        /// Only stores the port and the delegate. No fetcher or retriever exists until one is first
        /// requested.
        /// </summary>
        public MPI502Factory(ISerialPort serialPort,
            Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        #region IDeviceFactory Members

        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                {
                    m_CellDataFetcher = new Memory.MPI502.CellFetcherMPI502(m_SerialPort, m_Query);
                }
                return m_CellDataFetcher;
            }
            return null;
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                // The address is taken from MeterParams.SerialNumberAddresses at index 29. A zero
                // there means no retriever is built, so null is returned and the lookup runs again
                // on the next call.
                ushort address = MeterParams.SerialNumberAddresses[(int)29];
                if (address != 0)
                {
                    // The retriever's command is Crc.Add applied to three bytes: 0x6F, then the
                    // address low byte, then its high byte. For example, address 0x1234 gives
                    // 0x6F, 0x34, 0x12.
                    m_SerialNumberRetreiver = new Device.Common.EEPROMSerialNumberRetriever(m_SerialPort,
                                                                m_Query,
                                                                Crc.Add(new byte[] { (byte)0x6F, (byte)(address & 0xff), (byte)(address >> 8) }));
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
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
