/*
 * Builds the data access objects for the MRU21 meter over a serial port. Each object is created on
 * its first request, and later calls return the same instance.
 */
using System;
using Telbetor.Common;

using Telbetor.Memory.MRU21;
using Telbetor.Device.Common;


namespace Telbetor.Device.MRU21
{
    internal class MRU21Factory : IDeviceFactory
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;
        protected Telbetor.Memory.BankCell.ICellDataFetcher m_CellDataFetcher;
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;

        public MRU21Factory(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        #region IDeviceFactory Members

        /// <summary>
        /// Only BANKSANDCELLS is supported; any other memory type returns null. The fetcher is
        /// created once and shared across calls.
        /// </summary>
        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                {
                    m_CellDataFetcher = new CellFetcherMRU21(m_SerialPort, m_Query);
                }
                return m_CellDataFetcher;
            }
            return null;
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                // The address table is indexed by the model's enum value minus one.
                ushort address = MeterParams.SerialNumberAddresses[(int)MeterModel.MRU21 - 1];
                // A zero address means no retriever is built. The cache then stays null, so the
                // lookup repeats on every call and null is returned each time.
                if (address != 0)
                {
                    // The command is the byte 111, then the address low byte, then the high byte,
                    // passed through Crc.Add. For example, address 0x0123 gives 111, 0x23, 0x01
                    // before the CRC. The three-argument constructor leaves byte reversal off.
                    m_SerialNumberRetreiver = new EEPROMSerialNumberRetriever(m_SerialPort, m_Query, Crc.Add(new byte[] { 111, (byte)(address & 0x00FF), (byte)(address >> 8) }));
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
