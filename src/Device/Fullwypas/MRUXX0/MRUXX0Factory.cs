/*
 * Hands out data fetchers for the MRUXX0 device family. It creates one bank-and-cell fetcher the
 * first time one is asked for, builds it over the m_File it inherits, and returns that same
 * fetcher on every later request.
 */
using System;
using Telbetor.Memory.Fullwypas;
using Telbetor.Memory.Fullwypas.MRU200;
using Telbetor.Memory.BankCell;
namespace Telbetor.Device.Fullwypas.MRUXX0
{
    internal class MRUXX0Factory : FullwypasDeviceFactory, IDeviceFactory
    {
        /// <summary>
        /// Stays null until the first BANKSANDCELLS request and is then reused.
        /// </summary>
        protected ICellDataFetcher m_CellDataFetcher;

        public MRUXX0Factory(ISerialPort serialPort, Query.SimpleQueryDelegate query, QueryWithProgress.QueryDelegateWithProgress queryWithProgress) : base(serialPort, query, queryWithProgress)
        {
        }

        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // Any other memory type yields null.
            if(memoryType == MemoryType.BANKSANDCELLS)
            {
                if(m_CellDataFetcher == null)
                {
                    m_CellDataFetcher = new CellFetcherMRU200(m_File, string.Empty);
                }

                return m_CellDataFetcher;
            }
            
            return null;
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
