using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Telbetor.Device;
using Telbetor.Tests.Stubs;

namespace Telbetor.Tests
{
    /// <summary>
    /// Runs the Fetcher's own serial code on the meter stand-in. The port itself (Windows' serial API) cannot open
    /// here, so the test takes the place of the worker from the moment the port is open: the Fetcher's private
    /// members (its QueryMeter, ConnectMeter, GetLastWrittenCell, GenerateCellResults ...) are called by reflection
    /// in the order FetchResults calls them.
    /// </summary>
    internal class SerialJob
    {
        public static readonly XNamespace Ns = "http://www.telbetor.pl/RalnoTia.xsd";

        public readonly Fetcher Fetcher = new Fetcher();
        public readonly MeterStandIn Meter;
        public readonly DeviceID Device;
        public readonly Query.SimpleQueryDelegate Query;

        public SerialJob(MeterModel model, MeterStandIn meter)
        {
            Meter = meter;
            Meter.Open();
            Device = new DeviceID();
            Device.ID = (int)model;
            Device.SerialPortName = "COM1";
            // ReportProgress and CancelAsync throw on a BackgroundWorker unless these flags are
            // set. This worker stands in for the one FetchResults would run, so the Fetcher's
            // members can use it on the test thread.
            Set("m_Worker", new BackgroundWorker { WorkerReportsProgress = true, WorkerSupportsCancellation = true });
            // the query FetchResults builds for a meter on a serial port
            Query = (port, query, replyBytesExpected, checkAndTrimCRC) => (byte[])Call("QueryMeter", port, query, replyBytesExpected,
                MeterParams.ReadTimeout, MeterParams.QueryDelay[Device.ID - 1], checkAndTrimCRC, MeterParams.DoubleByteProtocol[Device.ID - 1]);
        }

        /// <summary>Calls a member of the Fetcher by name (the overload with as many parameters as given).</summary>
        public object Call(string name, params object[] args)
        {
            // Overloads are told apart only by how many parameters they take, and the first match
            // wins. An unknown name makes First throw InvalidOperationException.
            MethodInfo method = typeof(Fetcher).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .First(m => m.Name == name && m.GetParameters().Length == args.Length);
            try
            {
                return method.Invoke(Fetcher, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrow the Fetcher's own exception so tests can assert on it, for example a
                // FetchException and its Error.
                throw e.InnerException;
            }
        }

        public void Set(string field, object value)
        {
            // Only non-public instance fields are searched. An unknown name leaves GetField null,
            // and SetValue then throws NullReferenceException.
            typeof(Fetcher).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Fetcher, value);
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Fetcher).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Fetcher);
        }

        /// <summary>
        /// FetchResults' serial branch after the port is open: the device factory, the meter's version check
        /// (and enabling), the MMR-6x0 reinitialisation, the serial number, then the cells of the bank; returns the XML it saves.
        /// </summary>
        public XDocument FetchCells(int bank, int cellFrom, int cellTo, string storage = "Memory")
        {
            Set("m_Storage", storage);
            Set("m_CellsToFetchList", new List<FetchRangeItem> { new FetchRangeItem(bank, cellFrom, cellTo) });
            // Bound to this Fetcher instance, so progress queries go through the same object the
            // test drives.
            MethodInfo withProgress = typeof(Fetcher).GetMethod("FullwypasQueryWithProgress", BindingFlags.Instance | BindingFlags.NonPublic);
            IDeviceFactory factory = DeviceSuperFactory.CreateDeviceFactory((MeterModel)Device.ID, Meter, Query,
                (QueryWithProgress.QueryDelegateWithProgress)Delegate.CreateDelegate(typeof(QueryWithProgress.QueryDelegateWithProgress), Fetcher, withProgress));
            Set("m_DeviceFactory", factory);
            Call("ConnectMeter", Device, Meter);
            // Only these model IDs get the MMR-6x0 reinitialisation, after ConnectMeter and before
            // the serial number is read.
            if (Device.ID == 5 || Device.ID == 6 || Device.ID == 24 || Device.ID == 29)
            {
                Call("Reinitialize_MMR6X0", Device.ID, Meter);
            }
            // Stays empty when the factory has no serial number retriever.
            string serialNumber = string.Empty;
            if (factory != null && factory.GetSerialNumberRetriever() != null)
            {
                serialNumber = factory.GetSerialNumberRetriever().RetrieveSerialNumber();
            }
            FetcherXmlDocument document = new FetcherXmlDocument(MeterParams.Names[Device.ID - 1], serialNumber);
            Set("m_XmlDocument", document);
            // Logger storage returns here, before the bank and cell steps, with the whole range
            // handed over.
            if (storage == "Logger")
            {
                Call("FetchLogger", new Telbetor.Logging.Logger(Meter, Query), new FetchRangeItem(bank, cellFrom, cellTo));
                return Save(document);
            }
            // A bank element is written only for models with banks, under the number the user
            // sees.
            if (MeterParams.BankCounts[Device.ID - 1] > 0)
            {
                document.AddBank((int)Call("GetUserBankNumber", Device.ID, bank));
            }
            int lastWrittenCell = (int)Call("GetLastWrittenCell", bank, Device, Meter, storage);
            for (int cell = cellFrom; cell <= cellTo; cell++)
            {
                document.AddCell(cell);
                // A last written cell of 0 marks every cell empty. Cells above it are never
                // queried. For example, with 3 last written and range 1..5, cells 4 and 5 get
                // "Empty cell".
                if (cell > lastWrittenCell || lastWrittenCell == 0)
                {
                    document.AddCellComment("Empty cell");
                }
                else
                {
                    Call("GenerateCellResults", bank, cell, Device, Query, Meter);
                }
            }
            return Save(document);
        }

        private static XDocument Save(FetcherXmlDocument document)
        {
            // The XML is written to a temp file and checked against the results schema before
            // reloading. A schema violation fails the test instead of passing silently.
            string path = Path.GetTempFileName();
            document.Save(path);
            if (!FetcherXmlDocument.ValidateXmlFile(path))
            {
                throw new InvalidDataException("the XML written does not validate against the results schema");
            }
            return XDocument.Load(path);
        }

        /// <summary>The numeric results of a cell: name (subscripts inline) → value and unit.</summary>
        public static Dictionary<string, string> Numbers(XDocument xml, int cell)
        {
            // First throws if the cell number is absent. When a name repeats within the cell, only
            // its first result is kept.
            return xml.Descendants(Ns + "cell").First(c => (int)c.Attribute("number") == cell)
                .Descendants(Ns + "numericResult")
                .GroupBy(r => r.Element(Ns + "name").Value)
                .ToDictionary(g => g.Key, g => g.First().Element(Ns + "value").Value + " " + g.First().Element(Ns + "unit").Value);
        }
    }
}
