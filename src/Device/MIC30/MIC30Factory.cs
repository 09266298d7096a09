/*
 * Device factory for the MIC30 that builds the objects used to read the meter, all sharing the
 * serial port and query delegate given to the constructor. Each getter creates its object on the
 * first call and caches it in a field, so later calls return the same instance. Only bank-and-cell
 * memory is supported: any other memory type yields null, and the firmware version getter throws.
 */
using System;
using Telbetor.Device.Common;
using Telbetor.Common.Serial;
using Telbetor.Memory.Common;
using Telbetor.Memory;
using Telbetor.Memory.MIC30.Riso;

namespace Telbetor.Device.MIC30
{
    class MIC30Factory : IDeviceFactory
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        protected Memory.BankCell.ICellDataFetcher m_CellDataFetcher;
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;

        public MIC30Factory(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // The cell fetcher is created once and reused, so every caller of this factory gets
            // the same instance on the same port.
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                {
                    m_CellDataFetcher = new Memory.MIC30.CellFetcherMIC30(m_SerialPort, m_Query);
                }
                return m_CellDataFetcher;
            }
            
            return null;
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                // The EEPROM address comes from a table indexed by device type. A zero address
                // leaves the cache null, so the lookup is repeated on every call and null is
                // returned each time.
                UInt16 address = MeterParams.SerialNumberAddresses[(int)DeviceTypeID.DEV_MIC30];
                if (address != 0)
                {
                    // The request is command byte 0x6F followed by the address low byte and then
                    // the high byte, passed through Crc.Add. For example, address 0x1234 gives 6F
                    // 34 12.
                    m_SerialNumberRetreiver = new EEPROMSerialNumberRetriever(m_SerialPort, m_Query, Crc.Add(new byte[] { 0x6F, (byte)(address & 0x00FF), (byte)(address >> 8) }));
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
    }
}
