/*
 * Device factory that returns stored helper objects for these meters. The constructor stores only
 * the port and the query delegate. The cell data fetcher and the serial number retriever are
 * protected fields, which this class itself never assigns, so they are returned as they stand,
 * null unless something else sets them.
 */
using System;
using Telbetor.Common.FileSystem;
using Telbetor.Memory;
using Telbetor.Memory.BankCell;

namespace Telbetor.Device.MPI51X {
    class MPI51XFactory : IDeviceFactory {

        protected ISerialPort m_SerialPort;

        protected Query.SimpleQueryDelegate m_Query;

        protected ICellDataFetcher m_CellDataFetcher;

        protected ISerialNumberRetreiver m_SerialNumberRetreiver;

        public MPI51XFactory(ISerialPort serialPort, Query.SimpleQueryDelegate query) {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        #region IDeviceFactory Members

        public IDataFetcher GetDataFetcher(MemoryType memoryType) {
            if (MemoryType.BANKSANDCELLS == memoryType) {
                // Every other memory type gets null from this factory.
                return m_CellDataFetcher;
            }
            return null;
        }

        public ISerialNumberRetreiver GetSerialNumberRetriever() {
            return m_SerialNumberRetreiver;
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever() {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }

}
