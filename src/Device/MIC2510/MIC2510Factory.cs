/*
 * Creates and caches the MIC-2510 objects that talk to the meter over a serial port: a
 * bank-and-cell fetcher and an EEPROM serial number reader. Both share the port and query delegate
 * passed to the constructor. Each is built lazily on first request and returned again on later
 * calls. Firmware version retrieval throws.
 */
namespace Telbetor.Device.MIC2510
{
    using Common;
    using Memory.BankCell;
    using Memory.MIC2510;

    internal class MIC2510Factory : IDeviceFactory
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;
        protected ICellDataFetcher m_CellDataFetcher;
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;

        public MIC2510Factory(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        #region IDeviceFactory Members

        /// <summary>
        /// Gets data fetcher for reading various data from device.
        /// </summary>
        /// <param name="memoryType">Type of the memory.</param>
        /// <returns></returns>
        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // Only bank-and-cell memory is served here; every other memory type returns null.
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                {
                    m_CellDataFetcher = new CellFetcherMIC2510(m_SerialPort, m_Query);
                }
                return m_CellDataFetcher;
            }
            return null;
        }

        /// <summary>
        /// Gets retreiver of serial number of device.
        /// </summary>
        /// <returns></returns>
        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                // Takes the EEPROM address at entry 22 of the shared address table; a zero value
                // means no address is available.
                ushort startAddress = MeterParams.SerialNumberAddresses[22];
                if (startAddress != 0)
                {
                    // The request is command byte 0x6F, then the address low byte, then the high
                    // byte, and Crc.Add appends the checksum. For example, address 0x0123 gives
                    // 0x6F, 0x23, 0x01.
                    m_SerialNumberRetreiver = new EEPROMSerialNumberRetriever(m_SerialPort, m_Query,
                        Crc.Add(new byte[] { 0x6F, (byte)(startAddress & 0xFF), (byte)(startAddress >> 8) }));
                }
                else
                {
                    // With a zero address the method returns null. Because the field stays null,
                    // the table is checked again on the next call.
                    m_SerialNumberRetreiver = null;
                }
            }
            return m_SerialNumberRetreiver;
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
