using System;

namespace Telbetor.Device.MPI505
{
    /// <summary>
    /// MPI-505 data fetching over a serial port.
    /// </summary>
    internal class MPI505Factory : IDeviceFactory
    {
        #region Private classes members

        protected ISerialPort m_SerialPort;

        protected Query.SimpleQueryDelegate m_Query;

        /// <summary>
        /// Created on the first request and reused afterwards.
        /// </summary>
        protected Memory.BankCell.ICellDataFetcher m_CellDataFetcher;

        protected ISerialNumberRetreiver m_SerialNumberRetreiver;

        #endregion

        public MPI505Factory(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        #region IDeviceFactory Members

        /// <summary>
        /// Cell fetcher of the meter's banks and cells; no other memory.
        /// </summary>
        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            if (memoryType == MemoryType.BANKSANDCELLS)
            {
                if (m_CellDataFetcher == null)
                {
                    m_CellDataFetcher = new Memory.MPI505.CellFetcherMPI505(m_SerialPort, m_Query);
                }
                return m_CellDataFetcher;
            }
            // Only banks and cells are served; every other memory type gets null.
            return null;
        }

        /// <summary>
        /// Reads the serial number from the meter's EEPROM, where the meter has one.
        /// </summary>
        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                // The address table is indexed by the model value minus one.
                ushort address = MeterParams.SerialNumberAddresses[(int)MeterModel.MPI505 - 1];
                // A zero address gives a null retriever. Nothing is cached then, so the lookup
                // runs again on the next call.
                if (address != 0)
                {
                    // The command is 0x6F, then the address low byte, then the high byte, with the
                    // CRC appended. For example, address 0x0123 gives 0x6F, 0x23, 0x01.
                    m_SerialNumberRetreiver = new Device.Common.EEPROMSerialNumberRetriever(m_SerialPort, m_Query,
                        Crc.Add(new byte[] { (byte)0x6F, (byte)(address & 0xff), (byte)(address >> 8) }));
                }
            }
            return m_SerialNumberRetreiver;
        }

        /// <summary>
        /// The meter's firmware version is not read (as for MPI-502).
        /// </summary>
        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }
}
