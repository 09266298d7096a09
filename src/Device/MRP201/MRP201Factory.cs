/*
 * Factory for MRP-201 meters that works on the port directly with the simple query delegate,
 * without the file layer. It lazily creates and caches one CellFetcherMRP201 for bank-and-cell
 * memory. It also builds an EEPROM serial-number retriever from a read command aimed at an address
 * taken from MeterParams.
 */
using System;

namespace Telbetor.Device.MRP201
{
    internal class MRP201Factory : IDeviceFactory
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        protected Telbetor.Memory.BankCell.ICellDataFetcher m_CellDataFetcher;
        protected ISerialNumberRetreiver m_SerialNumberRetreiver;

        public MRP201Factory(ISerialPort serialPort, Query.SimpleQueryDelegate query)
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
                    m_CellDataFetcher = new Telbetor.Memory.MRP201.CellFetcherMRP201(m_SerialPort, m_Query);
                }

                return m_CellDataFetcher;
            }

            return null;
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                ushort serialAddress = MeterParams.SerialNumberAddresses[43];

                // An address of zero means no retriever: null is returned, and because the cache
                // stays null the lookup runs again on every call.
                if (serialAddress != 0)
                {
                    // The opcode byte comes first, then the address low byte, then the high byte;
                    // for example 0x1234 gives {0x6F, 0x34, 0x12}. The command is then replaced by
                    // the array Crc.Add returns.
                    byte[] command = { 0x6F, (byte)(serialAddress & 0xFF), (byte)((serialAddress >> 8) & 0xFF) };
                    command = Crc.Add(command);
                    m_SerialNumberRetreiver = new Telbetor.Device.Common.EEPROMSerialNumberRetriever(m_SerialPort, m_Query, command);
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
