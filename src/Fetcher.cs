/*
 * Runs meter operations on a background worker: it fetches stored results into a results XML file,
 * reads or stores meter settings through a settings XML file, and detects meters, tests a
 * connection, reads last written cells and reads or sets the meter clock. Each handler that takes
 * DoWorkEventArgs gets a DeviceID as its argument. It picks a path by connection kind (SDS drive
 * or file, OR1 dongle or plain COM port), builds a device factory and writes the file at
 * m_XmlFilePath. The matching completed handler turns the outcome into an event, carrying an
 * ErrorID on failure. Serial traffic goes through QueryMeter, which shares one timeout timer and
 * flag and reads m_Worker for cancellation, so m_Worker must be set before a handler runs; results
 * pass from a worker to its completion event through fields such as m_LastWrittenCells and
 * m_RTCTime.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Management;

using Telbetor.Device;
using Telbetor.Memory;
using Telbetor.Memory.ResultsXmlModel;
using Telbetor.Memory.Fullwypas;
using Telbetor.Settings;
using static Telbetor.Common.Progress;
using Telbetor.Logging;
using System.Runtime.InteropServices;
using System.Timers;


namespace Telbetor
{
    /// <summary>
    /// Class responsible for fetching results, settings from meter and storing settings in meter.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IFetcherEvents))]
    public partial class Fetcher: IFetcher
    {
        #region VARIABLES

        /// <summary>
        /// The worker whose thread runs the current handler. The fetch loops call its
        /// ReportProgress and read its CancellationPending, and QueryMeter reads
        /// CancellationPending too, so it must be set before any query is made.
        /// </summary>
        private BackgroundWorker m_Worker;
        /// <summary>
        /// Software version cut from the meter's version reply in ConnectMeter and also copied onto
        /// the DeviceID.
        /// </summary>
        private volatile String m_MeterSoftwareVersion = String.Empty;
        /// <summary>
        /// Path of the XML file that every fetch handler writes, and that StoreSettings validates
        /// and reads before anything is sent to the meter.
        /// </summary>
        private volatile String m_XmlFilePath = String.Empty;
        private FetcherXmlDocument m_XmlDocument;
        private SettingXmlDocument m_SettingXmlDocument;
        /// <summary>
        /// Devices found by the last autodetection run, replaced as a whole when a run finishes
        /// without cancellation.
        /// </summary>
        private volatile List<DeviceID> m_DeviceIDs = new List<DeviceID>(1);
        /// <summary>
        /// Sub-path inside the SDS drive. It is appended to the drive for registration and snapshot
        /// ranges, and in FetchTree an empty value selects the tree root.
        /// </summary>
        private volatile String m_TreePath = String.Empty;
        /// <summary>
        /// One-shot reply timeout for QueryMeter. Its Elapsed handler only sets m_Timeout, which
        /// the read loop polls, so the timer and the flag are shared by every query made on this
        /// instance.
        /// </summary>
        private System.Timers.Timer m_Timer;
        private volatile bool m_Timeout;
        /// <summary>
        /// Bank and cell ranges to fetch. On an SDS connection an empty list for meter ID 20 means
        /// the registrations or snapshots are listed instead of any range being read.
        /// </summary>
        private List<FetchRangeItem> m_CellsToFetchList;
        /// <summary>
        /// Chooses what is fetched; the handlers compare it against "Logger", "Snapshot", "Memory"
        /// and "Tree". In FetchResults a value a branch doesn't handle fetches no cells, but the
        /// document is still saved with its header.
        /// </summary>
        private string m_Storage;
        /// <summary>
        /// Written by the last-written-cells worker and read by its completion handler: one entry
        /// per bank, or a single entry for a meter without banks or for a logger.
        /// </summary>
        volatile int[] m_LastWrittenCells;
        /// <summary>
        /// Clock value in seconds since 1970. RunReadRTCTime fills it for its completion event, and
        /// RunWriteRTCTime reads it as the time to send, so it must be set before that worker
        /// starts.
        /// </summary>
        private long m_RTCTime;
        /// <summary>
        /// Reset to false each time OpenMeterPort opens a port.
        /// </summary>
        volatile private bool m_SuppressExtraDelay;
        /// <summary>
        /// Factory for the connected meter's model. The results, tree and last-written-cells runs
        /// clear it first and rebuild it once the connection kind is known, so those runs never
        /// reuse an earlier factory.
        /// </summary>
        private Telbetor.Device.IDeviceFactory m_DeviceFactory;
        private Telbetor.Settings.ISettingFetcher m_SettingsFetcher;
        #endregion

        #region CONSTRUCTORS

        public Fetcher()
        {
            // Five-second one-shot timer. AutoReset false makes it fire once per start and set
            // m_Timeout; QueryMeter overwrites the interval with its own timeout before each read.
            m_Timer = new System.Timers.Timer(5000.0);
            m_Timer.AutoReset = false;
            m_Timer.Elapsed += new ElapsedEventHandler(TimerElapsed);
        }


        #endregion

        #region FETCH METHODS
        

        /// <summary>
        /// Reads stored results for the DeviceID given as the worker argument into a new results
        /// document and saves it to m_XmlFilePath. SDS drives and files go through the factory's
        /// result generators, while OR1 dongles and COM ports are read cell by cell, with progress
        /// reports and cancellation checks. A connection kind outside these two groups creates and
        /// saves nothing. Failures leave as FetchException carrying an ErrorID, which
        /// FetchDataCompleted reports.
        /// </summary>
        private void FetchResults(object sender, DoWorkEventArgs e)
        {
            Thread.CurrentThread.Name = "Results fetching thread";
            m_DeviceFactory = null;
            // The worker argument must be a DeviceID; any other type throws InvalidCastException,
            // which FetchDataCompleted reports as COMMUNICATIONERROR.
            DeviceID device = (DeviceID)e.Argument;
            string serialNumber = string.Empty;
            // Meter IDs are 1-based indexes into the MeterParams tables, so ID 1 reads entry 0. A
            // meter uses banks when its bank count is above zero.
            bool bankUsage = MeterParams.BankCounts[device.ID - 1] > 0;
            // Protocol number of the meter's first bank. Bank progress subtracts it so that the
            // first bank starts at 0 percent.
            int firstConfiguresBank = MeterParams.BankProtocolStartIndexes[device.ID - 1];


            if (device.Connection == DeviceID.ConnectionType.SDSFILE ||
                device.Connection == DeviceID.ConnectionType.SDSDEVICE)
            {
                string drive = null;
                // Listing happens only for meter ID 20 with no ranges given; in every other case
                // each range is read.
                bool listRegistrations = (m_CellsToFetchList.Count == 0 && device.ID == 20);
                // For an SDS file the source path serves as the drive; for an SDS device the drive
                // is the first character of Discs, and a device of another type leaves the drive
                // null.
                if (device.Connection == DeviceID.ConnectionType.SDSFILE)
                {
                    drive = device.SourcePath;
                }
                else
                {
                    Telbetor.Common.FileSystem.SDS.SDSDeviceID sdsDevice = device as Telbetor.Common.FileSystem.SDS.SDSDeviceID;
                    if (sdsDevice != null)
                    {
                        drive = sdsDevice.Discs.Substring(0, 1);
                    }
                }

                // The document is created before the drive check, so a missing drive still
                // produces a saved document that holds only the meter name and serial number.
                m_XmlDocument = new FetcherXmlDocument(MeterParams.Names[device.ID - 1], device.SerialNumber);

                if (drive != null)
                {
                    m_DeviceFactory = DeviceSuperFactory.CreateDeviceFactory(
                        (MeterModel)device.ID, device.Connection, drive, new ProgressCallback(ProgressUpdater));
                    // m_Storage chooses the generator. Each range goes to it as a bank with its
                    // first and last cell, and the tree path is appended to the drive.
                    if (m_Storage == "Logger")
                    {
                        if (listRegistrations)
                        {
                            ResultsXmlGenerator.GenerateRegistrationsList(device, 
                                m_XmlDocument, m_DeviceFactory);
                        }
                        else
                        {
                            foreach (FetchRangeItem item in m_CellsToFetchList)
                            {
                                ResultsXmlGenerator.GenerateRegistrationResults(
                                    drive + m_TreePath, item.Bank, item.CellFrom, item.CellTo,
                                    device, m_XmlDocument, m_DeviceFactory);
                            }
                        }
                    }
                    else if (m_Storage == "Snapshot")
                    {
                        if (listRegistrations)
                        {
                            ResultsXmlGenerator.GenerateSnapshotsList(device, 
                                m_XmlDocument, m_DeviceFactory);
                        }
                        else
                        {
                            foreach (FetchRangeItem item in m_CellsToFetchList)
                            {
                                ResultsXmlGenerator.GenerateSnapshotResults(
                                    drive + m_TreePath, item.Bank, item.CellFrom, item.CellTo,
                                    device, m_XmlDocument, m_DeviceFactory);
                            }
                        }
                    }
                    else if (m_Storage == "Memory")
                    {
                        // The bank-and-cell fetcher may be a Fullwypas one. That case changes how
                        // progress is counted, and while it reads the whole file no per-cell
                        // progress is reported.
                        CellFetcherFullwypas cellFetcher = m_DeviceFactory.GetDataFetcher(
                            MemoryType.BANKSANDCELLS) as CellFetcherFullwypas;

                        foreach (FetchRangeItem item in m_CellsToFetchList)
                        {
                            if (bankUsage)
                            {
                                m_XmlDocument.AddBank(
                                    GetUserBankNumber(device.ID, item.Bank));
                            }
                            // A last written cell of 0 marks the whole bank as empty. Every cell
                            // after the last written one also gets an empty-cell comment, so each
                            // requested cell still has an entry in the document.
                            int lastWrittenCell = GetLastWrittenCell(item.Bank, device);
                            for (int cell = item.CellFrom; cell <= item.CellTo; cell++)
                            {
                                m_XmlDocument.AddCell(cell);
                                if (lastWrittenCell == 0 || cell > lastWrittenCell)
                                {
                                    m_XmlDocument.AddCellComment("Empty cell");
                                }
                                else
                                {
                                    GenerateCellResults(item.Bank, cell, device);
                                }

                                if (cellFetcher != null)
                                {
                                    if (!cellFetcher.IsGettingWholeFile)
                                    {
                                        // Each protocol bank, counted from 1, gets 10 percent plus
                                        // the cell's share of that bank. For example, bank 2, cell
                                        // 5 with CellTo 10 gives 10 + 50/10 = 15.
                                        int progress = ((item.Bank - 1) * 10) + cell * 10 / item.CellTo;

                                        m_Worker.ReportProgress(progress); // nieswiadomy progress do 100%
                                    }
                                }
                                else
                                {
                                    Int32 progress = 0;
                                    if (bankUsage)
                                    {
                                        // With banks, the meter's first configured bank starts at
                                        // 0 and each bank adds 10 percent: first bank 2, bank 3,
                                        // cell 4 with CellTo 8 gives 10 + 40/8 = 15. Without
                                        // banks, cell 25 with CellTo 50 gives 2500/50 = 50. Shares
                                        // are taken of CellTo, not of the range length, so a range
                                        // that starts above cell 1 begins above 0.
                                        progress = ((item.Bank - firstConfiguresBank) * 10) + (cell * 10 / item.CellTo);
                                    }
                                    else
                                    {
                                        progress = (cell * 100 / item.CellTo);
                                    }
                                    m_Worker.ReportProgress(progress);
                                }

                                // Cancellation is checked after each cell is written. A cancelled
                                // run throws CANCELEDBYUSER, which skips the save below.
                                if (m_Worker.CancellationPending)
                                {
                                    throw new FetchException(ErrorID.CANCELEDBYUSER);
                                }
                            }
                            
                        }
                    }
                }

                try
                {
                    // Any save failure, whatever its cause, becomes FILEERROR.
                    m_XmlDocument.Save(m_XmlFilePath);
                }
                catch (Exception)
                {
                    throw new FetchException(ErrorID.FILEERROR);
                }
            }
            else if (device.Connection == DeviceID.ConnectionType.OR1 || device.Connection == DeviceID.ConnectionType.COM)
            {
                // Filled from the dongle's device list. Only a listed device with the same ID and
                // serial number is read.
                DeviceID[] deviceIds = null;

                // The dongle path is taken only when OR1 dongles were detected and this port is
                // one of them; otherwise the meter is read over a plain COM port.
                if (DeviceEnumerator.OR1DetectedDevices.Length > 0 &&
                    DeviceEnumerator.IsPortDongleOR1(device.SerialPortName))
                {
                    foreach (DeviceID dongle in DeviceEnumerator.OR1DetectedDevices)
                    {
                        if (dongle.SerialPortName == device.SerialPortName)
                        {
                            DongleOR1SerialPort port = new DongleOR1SerialPort(dongle.SerialPortName,
                                new DongleOR1SerialPort.QueryDelegate(DongleOR1Query));

                            deviceIds = port.ListDevices();
                            foreach (DeviceID id in deviceIds)
                            {
                                if (id.ID == device.ID && id.SerialNumber == device.SerialNumber)
                                {
                                    try
                                    {
                                        DongleOR1SerialPort.Status status;

                                        // Connect starts the link with the meter's serial number
                                        // and PIN. The loop below polls the status until it
                                        // settles or the 60-second deadline passes.
                                        status = port.Connect(device.SerialNumber, device.PinCode);

                                        DateTime endTime = DateTime.Now.AddSeconds(60);
                                        bool connected = false;
                                        do
                                        {
                                            if (m_Worker.CancellationPending)
                                            {
                                                throw new FetchException(ErrorID.CANCELEDBYUSER);
                                            }

                                            // CONNECTED, INVALID_PIN and LOCKED end the polling.
                                            // SCANNING sends Connect again and ends the polling
                                            // with that call's status. Any other status waits 500
                                            // ms and polls again, with cancellation checked at the
                                            // start of each round.
                                            switch (status = port.GetStatus())
                                            {                                                
                                                case DongleOR1SerialPort.Status.CONNECTED:
                                                    connected = true;
                                                    break;
                                                case DongleOR1SerialPort.Status.INVALID_PIN:
                                                case DongleOR1SerialPort.Status.LOCKED:
                                                    connected = true;
                                                    break;
                                                case DongleOR1SerialPort.Status.SCANNING:
                                                    status = port.Connect(device.SerialNumber, device.PinCode);
                                                    connected = true;
                                                    break;
                                                default:
                                                    Thread.Sleep(500);
                                                    break;
                                            }
                                        } while (!connected && DateTime.Now < endTime);
                                        // Only CONNECTED goes on. A wrong PIN, a locked device, a
                                        // SCANNING reconnect that has not returned CONNECTED, and
                                        // a timeout all end as COMMUNICATIONERROR.
                                        if (status !=
                                        DongleOR1SerialPort.Status.CONNECTED)
                                        {
                                            throw new FetchException(ErrorID.COMMUNICATIONERROR);
                                        }

                                        // The port is opened only after the link is up. The
                                        // factory gets the dongle delegates, so its later reads
                                        // use the dongle delay and single-byte framing.
                                        port.Open();

                                        m_DeviceFactory = DeviceSuperFactory.CreateDeviceFactory(
                                            (MeterModel)device.ID, port, 
                                            new Query.SimpleQueryDelegate(DongleOR1Query),
                                            new QueryWithProgress.QueryDelegateWithProgress(DongleOR1QueryWithProgress));

                                        // The serial number comes from the DeviceID as given; it
                                        // is not read from the meter.
                                        serialNumber = device.SerialNumber;

                                        m_XmlDocument = new FetcherXmlDocument(
                                            MeterParams.Names[device.ID - 1], serialNumber);



                                        foreach (FetchRangeItem item in m_CellsToFetchList)
                                        {
                                            if (bankUsage)
                                            {
                                                m_XmlDocument.AddBank(
                                                    GetUserBankNumber(device.ID, item.Bank));
                                            }

                                            // This overload takes the port and the storage kind,
                                            // so the last written cell is queried over the link.
                                            int lastWrittenCell = GetLastWrittenCell(item.Bank, device, port, m_Storage);
                                            for (int cell = item.CellFrom; cell <= item.CellTo; cell++)
                                            {
                                                m_XmlDocument.AddCell(cell);
                                                if (lastWrittenCell == 0 || cell > lastWrittenCell)
                                                {
                                                    m_XmlDocument.AddCellComment("Empty cell");
                                                }
                                                else
                                                {
                                                    GenerateCellResults(item.Bank, cell, device, 
                                                        new Query.SimpleQueryDelegate(DongleOR1Query), port);
                                                }

                                                // The fetcher is looked up again for every cell, and
                                                // progress follows the same rules as on the SDS
                                                // path.
                                                CellFetcherFullwypas cellFetcher = 
                                                    m_DeviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS)
                                                        as CellFetcherFullwypas;
                                                if (cellFetcher != null)
                                                {
                                                    if (!cellFetcher.IsGettingWholeFile)
                                                    {
                                                        int progress = ((item.Bank - 1) * 10) + cell * 10 / item.CellTo;

                                                        m_Worker.ReportProgress(progress); // nieswiadomy progress do 100%
                                                    }
                                                }
                                                else
                                                {
                                                    Int32 progress = 0;
                                                    if (bankUsage)
                                                    {
                                                        progress = ((item.Bank - firstConfiguresBank) * 10) + (cell * 10 / item.CellTo);
                                                    }
                                                    else
                                                    {
                                                        progress = (cell * 100 / item.CellTo);
                                                    }
                                                    m_Worker.ReportProgress(progress);
                                                }

                                                if (m_Worker.CancellationPending)
                                                {
                                                    throw new FetchException(ErrorID.CANCELEDBYUSER);
                                                }
                                            }
                                            
                                        }
                                    }
                                    catch (Exception e2)
                                    {
                                        // A FetchException, including CANCELEDBYUSER, passes on
                                        // unchanged; any other exception becomes
                                        // COMMUNICATIONERROR.
                                        FetchException fe = e2 as FetchException;
                                        if (fe == null)
                                        {
                                            throw new FetchException(ErrorID.COMMUNICATIONERROR);
                                        }

                                        throw e2;
                                    }
                                    finally
                                    {
                                        try
                                        {
                                            // Cleanup errors are swallowed so that they can't
                                            // replace the exception from the fetch. The link is
                                            // dropped twice with a short pause before the port
                                            // closes.
                                            port.Disconnect();
                                            Thread.Sleep(20);        // 2013.05.06 possibility of getting event SCANNING
                                            port.Disconnect();
                                            Thread.Sleep(20);        // 2013.05.06
                                            if (port.IsOpen)
                                            {
                                                port.Close();
                                            }
                                            port = null;
                                        }
                                        catch (Exception) { }
                                    }
 

                                    try
                                    {
                                        // Reached only after the link has been torn down. The
                                        // document is saved and the handler returns without trying
                                        // any other dongle.
                                        m_XmlDocument.Save(m_XmlFilePath);
                                    }
                                    catch (Exception)
                                    {
                                        throw new FetchException(ErrorID.FILEERROR);
                                    }
                                    return;
                                }
                            }
                        }
                    }

                    // Reached when no detected dongle on this port lists a device with this ID and
                    // serial number.
                    throw new FetchException(ErrorID.COMMUNICATIONERROR);
                }



                // Plain COM path: the port is opened with the meter's transmission parameters, and
                // the finally block below closes it.
                FetcherSerialPort m_SerialPort = OpenMeterPort(device);

                try
                {
                    #region

              


                    Query.SimpleQueryDelegate simpleQueryDelegate = null;
 
                    {
                        if (simpleQueryDelegate == null)
                        {
                            // The delegate binds the model's query delay and byte framing, so the
                            // factory and the logger send their queries with this meter's timing.
                            simpleQueryDelegate = (ISerialPort querySerialPort, byte[] query, int[] replyBytesExpected, bool checkAndTrimCRC) =>
                            {
                                return QueryMeter(querySerialPort, query, replyBytesExpected, MeterParams.ReadTimeout,
                                    MeterParams.QueryDelay[device.ID - 1], checkAndTrimCRC, MeterParams.DoubleByteProtocol[device.ID - 1]);
                            };
                        }
                    }

                    // The factory is built before ConnectMeter, so the version check and any
                    // enabling happen on the same open port that the factory then uses.
                    m_DeviceFactory = DeviceSuperFactory.CreateDeviceFactory((MeterModel)device.ID, m_SerialPort, simpleQueryDelegate,
                        new QueryWithProgress.QueryDelegateWithProgress(FullwypasQueryWithProgress));

                    ConnectMeter(device, m_SerialPort);

                    // Meters 5, 6, 24 and 29 are reinitialised after connecting and before any
                    // data is read.
                    if (device.ID == 5 || device.ID == 6 || device.ID == 24 || device.ID == 29)
                    {
                        Reinitialize_MMR6X0(device.ID, m_SerialPort);
                    }

                    if (m_DeviceFactory != null)
                    {
                        // Without a factory or a serial number retriever, the document gets an
                        // empty serial number.
                        ISerialNumberRetreiver retriever = m_DeviceFactory.GetSerialNumberRetriever();
                        if (retriever != null)
                        {
                            serialNumber = retriever.RetrieveSerialNumber();
                        }
                    }
                    m_XmlDocument = new FetcherXmlDocument(MeterParams.Names[device.ID - 1], serialNumber);

                    foreach (FetchRangeItem item in m_CellsToFetchList)
                    {
                        // Logger reads are supported only for meter IDs 7, 14 and 25; any other
                        // meter ends the run with FUNCTIONNOTSUPPORTED. A new Logger is created
                        // for each range.
                        if (m_Storage == "Logger")
                        {
                            switch (device.ID)
                            {
                                case 7:
                                case 14:
                                case 25:

                                    Logger loggerFetcher = new Logger(m_SerialPort, simpleQueryDelegate);

                                    FetchLogger(loggerFetcher, item);
                                    break;
                                default: throw new FetchException(ErrorID.FUNCTIONNOTSUPPORTED);
                            }
                        }
                        else if (m_Storage == "Memory")
                        {
                            if (bankUsage)
                            {
                                m_XmlDocument.AddBank(
                                    GetUserBankNumber(device.ID, item.Bank));
                            }
                            // On this path cancellation is checked before each cell, so a
                            // cancelled run adds no further cell.
                            int lastWrittenCell = GetLastWrittenCell(item.Bank, device, m_SerialPort, m_Storage);
                            for (int cell = item.CellFrom; cell <= item.CellTo; cell++)
                            {
                                if (m_Worker.CancellationPending)
                                {
                                    throw new FetchException(ErrorID.CANCELEDBYUSER);
                                }

                                m_XmlDocument.AddCell(cell);
                                if (cell > lastWrittenCell || lastWrittenCell == 0)
                                {
                                    m_XmlDocument.AddCellComment("Empty cell");
                                }
                                else
                                {
                                    GenerateCellResults(item.Bank, cell, device, simpleQueryDelegate, m_SerialPort);
                                }

                                Int32 progress = 0;
                                if (bankUsage)
                                {
                                    progress = ((item.Bank - firstConfiguresBank) * 10) + (cell * 10 / item.CellTo);
                                }
                                else
                                {
                                    progress = (cell * 100 / item.CellTo);
                                }
                                m_Worker.ReportProgress(progress);
                            }

                        }
                    }

                    try
                    {
                        m_XmlDocument.Save(m_XmlFilePath);
                    }
                    catch (Exception)
                    {
                        throw new FetchException(ErrorID.FILEERROR);
                    }
                    #endregion
                }
                finally
                {
                    // The port is closed in every outcome, including errors and cancellation.
                    if (m_SerialPort.IsOpen)
                    {
                        m_SerialPort.Close();
                        m_SerialPort = null;
                    }
                }
            }            
        }


        /// <summary>
        /// Reads each cell of one range from the logger into the document. Progress counts only the
        /// cells that hold data, out of the whole range size: with 4 cells all filled, the reports
        /// are 25, 50, 75 and 100. A value is reported only when it rises. On cancellation the
        /// method returns without an exception, and the caller then saves what has been read.
        /// </summary>
        private void FetchLogger(Logger logger, FetchRangeItem item)
        {
            int completed = 1;
            int total = item.CellTo - item.CellFrom + 1;



            int prevProgress = 0;
            // REAL READING 
            for (int cell = item.CellFrom; cell <= item.CellTo; cell++)
            {
                LoggerResultSet loggerResult = logger.FetchLoggedData((Int32)cell);
                m_XmlDocument.AddCell((Int32)cell);

                if (loggerResult == null)
                {
                    m_XmlDocument.AddCellComment("Empty cell");
                }
                else
                {
                    int progress = (completed++ * 100) / total;

                    if (progress > prevProgress)
                    {
                        prevProgress = progress;
                        m_Worker.ReportProgress(prevProgress);
                    }

                    Telbetor.Logging.MPI51X.LoggerXmlGeneratorMPI51X.GenerateLoggerResults(loggerResult, m_XmlDocument);
                }

                if (m_Worker.CancellationPending)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Writes the SDS tree: the root listing when m_TreePath is empty, or one client's results
        /// for that path. For an SDS file or device only "Tree" storage fills the document, and
        /// save failures are reported as FILEERROR.
        /// </summary>
        private void FetchTree(object sender, DoWorkEventArgs e)
        {
            m_DeviceFactory = null;

            DeviceID device = (DeviceID)e.Argument;
            Thread.CurrentThread.Name = "Tree fetching thread";
            if (device.Connection == DeviceID.ConnectionType.SDSFILE ||
                device.Connection == DeviceID.ConnectionType.SDSDEVICE)
            {
                string drive = null;
                bool tree_root = m_TreePath == string.Empty;
                if (device.Connection == DeviceID.ConnectionType.SDSFILE)
                {
                    // The SDS file path gets a directory separator appended here, which
                    // FetchResults does not do.
                    drive = device.SourcePath + Path.DirectorySeparatorChar;
                }
                else
                {
                    Telbetor.Common.FileSystem.SDS.SDSDeviceID sdsDevice = device as Telbetor.Common.FileSystem.SDS.SDSDeviceID;
                    if (sdsDevice != null)
                    {
                        drive = sdsDevice.Discs.Substring(0, 1);
                    }
                }

                m_XmlDocument = new FetcherXmlDocument(MeterParams.Names[device.ID - 1], device.SerialNumber);

                if (drive != null)
                {
                    m_DeviceFactory = DeviceSuperFactory.CreateDeviceFactory(
                        (MeterModel)device.ID, device.Connection, drive, new ProgressCallback(ProgressUpdater));
                    
                    if (m_Storage == "Tree")
                    {
                        if (tree_root)
                        {
                            ResultsXmlGenerator.GenerateTreeRoot(device, m_XmlDocument, m_DeviceFactory);
                        }
                        else
                        {
                            ResultsXmlGenerator.GenerateClientResults(
                                m_TreePath, device, m_XmlDocument, m_DeviceFactory);
                        }
                    }

                }
            }

            try
            {
                m_XmlDocument.Save(m_XmlFilePath);
            }
            catch (Exception)
            {
                throw new FetchException(ErrorID.FILEERROR);
            }
        }


        /// <summary>
        /// Reads the meter's settings into a new settings document and saves it to m_XmlFilePath.
        /// Only PAT800 and PAT805 get a query delegate, and it sends without the per-model delay;
        /// other models pass a null delegate to GenerateSettings along with the open port. Progress
        /// jumps straight to 100 once the settings are generated, before the save.
        /// </summary>
        private void FetchSettings(object sender, DoWorkEventArgs e)
        {
            m_SettingsFetcher = null;

            DeviceID device = (DeviceID)e.Argument;

            Thread.CurrentThread.Name = "Settings fetching thread";

            FetcherSerialPort m_SerialPort = OpenMeterPort(device);

            try
            {
                #region 

                m_SettingXmlDocument =
                    new SettingXmlDocument(MeterParams.Names[device.ID - 1]);

                // Cancellation is checked once, before any settings query is sent.
                if (m_Worker.CancellationPending)
                {
                    throw new FetchException(ErrorID.CANCELEDBYUSER);
                }

                Query.SimpleQueryDelegate simpeQueryDelegate = null;
                switch ((MeterModel)device.ID)
                {
                    case MeterModel.PAT800:
                    case MeterModel.PAT805:
                        {
                            if (simpeQueryDelegate == null)
                            {
                                simpeQueryDelegate = (ISerialPort querySerialPort, byte[] query, int[] replyBytesExpected, bool checkAndTrimCRC) =>
                                {
                                    return QueryMeter(querySerialPort, query, replyBytesExpected, MeterParams.ReadTimeout, 0, checkAndTrimCRC, MeterParams.DoubleByteProtocol[device.ID - 1]);
                                };
                            }
                        }
                        break;
                }

                GenerateSettings(device, simpeQueryDelegate, m_SerialPort);

               

                m_Worker.ReportProgress(100);

                try
                {
                    m_SettingXmlDocument.Save(m_XmlFilePath);
                }
                catch (Exception)
                {
                    throw new FetchException(ErrorID.FILEERROR);
                }
                        
                try
                {
               
                    if (!SettingXmlDocument.ValidateXmlFile(m_XmlFilePath))
                    {
     
                        throw new FetchException(ErrorID.FILEERROR);
                    }
                }
                catch (Exception)
                {
                }
                #endregion
            }
            finally
            {
                if (m_SerialPort.IsOpen)
                {
                    m_SerialPort.Close();
                    m_SerialPort = null;
                }
            }
            
        }

        /// <summary>
        /// Builds a settings document without touching a meter: no port is opened, and
        /// GenerateSettings gets neither a delegate nor a port. Progress reports 100 before the
        /// file is saved.
        /// </summary>
        private void FetchDefaultSettings(object sender, DoWorkEventArgs e)
        {
            DeviceID device = (DeviceID)e.Argument;

            Thread.CurrentThread.Name = "Default settings generation thread";

            m_SettingXmlDocument = new SettingXmlDocument(MeterParams.Names[device.ID - 1]);

            GenerateSettings(device, null, null);

            m_Worker.ReportProgress(100);

            try
            {
                m_SettingXmlDocument.Save(m_XmlFilePath);                
            }
            catch (Exception)
            {
                throw new FetchException(ErrorID.FILEERROR);
            }
                        
                try
                {
               
                    if (!SettingXmlDocument.ValidateXmlFile(m_XmlFilePath))
                    {
     
                        throw new FetchException(ErrorID.FILEERROR);
                    }
                }
                catch (Exception)
                {
                }
        }

        /// <summary>
        /// Writes the settings from m_XmlFilePath into the meter. The file is validated first, and
        /// any validation problem, whether thrown or returned, becomes FILEERROR before anything is
        /// sent. The port is already open at that point, and the finally block closes it. As in
        /// FetchSettings, only PAT800 and PAT805 get a delegate.
        /// </summary>
        private void StoreSettings(object sender, DoWorkEventArgs e)
        {
            DeviceID device = (DeviceID)e.Argument;

            m_SettingsFetcher = null;

            Thread.CurrentThread.Name = "Storing Thread";

            FetcherSerialPort serialPort = OpenMeterPort(device);

            try
            {
                #region
                try
                {
                    // check settings
                    try
                    {
                        if (!SettingXmlDocument.ValidateXmlFile(m_XmlFilePath))
                        {
          
                            throw new FetchException(ErrorID.FILEERROR);
                        }
                    }
                    catch (Exception)
                    {
               
                        throw new FetchException(ErrorID.FILEERROR);
                    }

                    if (m_Worker.CancellationPending)
                    {
                        throw new FetchException(ErrorID.CANCELEDBYUSER);
                    }
         
                    Query.SimpleQueryDelegate simpeQueryDelegate = null;
                    switch ((MeterModel)device.ID)
                    {
                        case MeterModel.PAT800:
                        case MeterModel.PAT805:
                            {
                                if (simpeQueryDelegate == null)
                                {
                                    simpeQueryDelegate = (ISerialPort querySerialPort, byte[] query, int[] replyBytesExpected, bool checkAndTrimCRC) =>
                                    {
                                        return QueryMeter(querySerialPort, query, replyBytesExpected, MeterParams.ReadTimeout, 0, checkAndTrimCRC, MeterParams.DoubleByteProtocol[device.ID - 1]);
                                    };
                                }
                            }
                            break;
                    }

                    StoreSettings(device, simpeQueryDelegate, serialPort);

                    int value = 0;
                    m_Worker.ReportProgress(value);
                }
                catch (Exception)
                {
                    throw;
                }
                #endregion
            }
            finally
            {
                if (serialPort.IsOpen)
                {
                    serialPort.Close();
                    serialPort = null;
                }
            }
            
        }

        /// <summary>
        /// Turns a fetch worker's outcome into an event: a FetchException raises its own ErrorID,
        /// and any other exception raises COMMUNICATIONERROR. The type test is exact, so an
        /// exception whose type derives from FetchException maps to COMMUNICATIONERROR here,
        /// whereas GetErrorID would take its ErrorID.
        /// </summary>
        private void FetchDataCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (e.Error.GetType() == typeof(FetchException))
                {
                    OnFetchError(((FetchException)e.Error).Error);
                }
                else
                {
                    OnFetchError(ErrorID.COMMUNICATIONERROR);
                }
            }
            else
            {
                OnFetchCompleted();
            }
        }

        /// <summary>
        /// Gives store runs the same mapping, but raises the store events.
        /// </summary>
        private void StoreDataCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (e.Error.GetType() == typeof(FetchException))
                {
                    OnStoreError(((FetchException)e.Error).Error);
                }
                else
                {
                    OnStoreError(ErrorID.COMMUNICATIONERROR);
                }
            }
            else
            {
                OnStoreCompleted();
            }
        }

        private void FetchProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnFetchProgress(e.ProgressPercentage);
        }

        private void StoreProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnStoreProgress(e.ProgressPercentage);
        }

        #endregion

        #region DETECTION, TEST, LAST WRITTEN CELLS AND CLOCK

        private void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            m_Timeout = true;
        }

        /// <summary>
        /// Runs every detector for the searched DeviceID and joins their results in this order: USB
        /// mass storage, USB CDC, OR1, COM. A detector that returns null adds nothing. Cancellation
        /// is checked only after all detectors finish; the found list is kept in m_DeviceIDs and
        /// also returned as the worker result.
        /// </summary>
        private void RunAutodetection(object sender, DoWorkEventArgs e)
        {
            DeviceID searchedID = (DeviceID)e.Argument;
            Thread.CurrentThread.Name = "Autodetection thread";

            DeviceEnumerator.DetectDevices(searchedID);
            List<DeviceID> foundDevices = new List<DeviceID>();
            DeviceID[][] detected = new DeviceID[][] {
                DetectUSBMSConnectedMeter(searchedID),
                DetectUSBCDCConnectedMeter(searchedID),
                DetectOR1ConnectedMeter(searchedID),
                DetectCOMConnectedMeter(searchedID) };
            foreach (DeviceID[] ids in detected)
            {
                if (ids != null)
                {
                    foundDevices.AddRange(ids);
                }
            }
            if (m_Worker.CancellationPending)
            {
                throw new FetchException(ErrorID.CANCELEDBYUSER);
            }
            m_DeviceIDs = foundDevices;
            e.Result = foundDevices.ToArray();
        }

        private void RunAutodetectionProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The progress user state carries the name of the port being searched.
            OnSearchingPort(e.UserState as string);
        }

        private void RunAutodetectionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // e.Result is read only inside the completion action, which runs only when no error
            // occurred.
            Complete(e, OnAutodetectionError, () => OnAutodetectionCompleted((DeviceID[])e.Result));
        }

        private void RunTest(object sender, DoWorkEventArgs e)
        {
            // A connection test is the version check and enabling that ConnectMeter performs, with
            // the port opened and closed around it.
            RunOnMeterPort(e, "Connection test thread", (device, serialPort) => ConnectMeter(device, serialPort));
        }

        private void RunTestCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Complete(e, OnTestError, OnTestCompleted);
        }

        private void RunLastWrittenCellsQueries(object sender, DoWorkEventArgs e)
        {
            // The result goes to m_LastWrittenCells so that the completion handler can raise it.
            RunOnMeterPort(e, "Last written cells thread", (device, serialPort) => m_LastWrittenCells = QueryLastWrittenCells(device, serialPort));
        }

        private void RunLastWrittenCellsQueriesCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Complete(e, OnGetLastWrittenCellsError, () => OnGetLastWrittenCellsCompleted(m_LastWrittenCells));
        }

        private void RunReadRTCTime(object sender, DoWorkEventArgs e)
        {
            RunOnMeterPort(e, "RTC reading thread", (device, serialPort) => m_RTCTime = QueryRTCTime(device, serialPort));
        }

        private void RunReadRTCTimeCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Complete(e, OnReadRTCTimeError, () => OnReadRTCTimeCompleted(m_RTCTime));
        }

        private void RunWriteRTCTime(object sender, DoWorkEventArgs e)
        {
            RunOnMeterPort(e, "RTC writing thread", (device, serialPort) => SetRTCTime(device, serialPort, m_RTCTime));
        }

        private void RunWriteRTCTimeCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Complete(e, OnWriteRTCTimeError, OnWriteRTCTimeCompleted);
        }

        /// <summary>
        /// Opens the port of the meter a worker is given, runs the work on it and closes the port.
        /// </summary>
        private void RunOnMeterPort(DoWorkEventArgs e, string threadName, Action<DeviceID, ISerialPort> work)
        {
            DeviceID device = (DeviceID)e.Argument;
            Thread.CurrentThread.Name = threadName;
            FetcherSerialPort serialPort = OpenMeterPort(device);
            try
            {
                work(device, serialPort);
            }
            finally
            {
                // The port is closed whether the work returns or throws; an exception still passes
                // on to the worker's completion handler.
                serialPort.Close();
            }
        }

        /// <summary>
        /// Raises the worker's error event with the ErrorID it ended with, or its completion event.
        /// </summary>
        private void Complete(RunWorkerCompletedEventArgs e, Action<ErrorID> onError, Action onCompleted)
        {
            // Serves the autodetection, test, last-written-cells and clock runs. onCompleted runs
            // only when there is no error, so it may read results the worker stored in fields.
            if (e.Error != null)
            {
                onError(GetErrorID(e.Error));
            }
            else
            {
                onCompleted();
            }
        }

        /// <summary>
        /// The error a worker ended with: its FetchException's, or a communication error for any other exception.
        /// </summary>
        private ErrorID GetErrorID(Exception error)
        {
            // The as test also accepts types derived from FetchException.
            FetchException fetchException = error as FetchException;
            return fetchException != null ? fetchException.Error : ErrorID.COMMUNICATIONERROR;
        }

        /// <summary>
        /// Opens the meter's serial port with the meter's transmission parameters.
        /// </summary>
        private FetcherSerialPort OpenMeterPort(DeviceID device)
        {
            // The meter's transmission selection picks one shared parameter set for baud rate,
            // data bits, stop bits and parity.
            TransmissionParams transmissionParams =
                MeterParams.TransmissionParamsSet[MeterParams.TransmissionSelection[device.ID - 1]];
            FetcherSerialPort serialPort = new FetcherSerialPort();
            serialPort.PortName = device.SerialPortName;
            serialPort.BaudRate = transmissionParams.BaudRate;
            serialPort.DataBits = transmissionParams.DataBits;
            serialPort.StopBits = transmissionParams.StopBits;
            serialPort.Parity = transmissionParams.Parity;
            m_SuppressExtraDelay = false;
            try
            {
                serialPort.Open();
            }
            catch (Exception)
            {
                // Any failure to open the port becomes COMMUNICATIONERROR.
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
            return serialPort;
        }

        /// <summary>
        /// Checks that the meter on the port is the model expected (its version reply) and enables a secured meter.
        /// </summary>
        private void ConnectMeter(DeviceID device, ISerialPort serialPort)
        {
            // The version command must be answered with exactly the model's V reply length, with
            // the CRC checked and trimmed.
            byte[] syncReply = QueryMeter(serialPort, 
                GetVCommand(device.ID), new Int32[] { (Int32)MeterParams.AnswerLength.V }, MeterParams.ReadTimeout,
                        MeterParams.QueryDelay[device.ID - 1], true, MeterParams.DoubleByteProtocol[device.ID - 1]);
            string syncStr = ByteTableToString(syncReply);
            VersionReplyFormat versionReplyFormat = MeterParams.VersionReplyFormats[device.ID - 1];
            // The reply text must start with this model's expected name over the model-name
            // length; a different model fails as COMMUNICATIONERROR.
            if (MeterParams.VersionReplies[device.ID - 1] !=
                syncStr.Substring(0, versionReplyFormat.ModelNameStringLength))
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }

            // The software version is cut at a fixed offset and length from the model's reply
            // format, and surrounding whitespace is trimmed.
            m_MeterSoftwareVersion =
                syncStr.Substring(versionReplyFormat.SoftwareVersionStringOffset,
                    versionReplyFormat.SoftwareVersionStringLength).Trim();
            device.SoftwareVersion = m_MeterSoftwareVersion;

            // A secured meter is enabled here, before any data query is made on the connection.
            if (MeterParams.MeterSecured[device.ID - 1])
            {
                EnableMeter(device, serialPort);
            }
        }

        /// <summary>
        /// Last written cell of each bank of the meter (one value for a meter without banks), or of its logger.
        /// </summary>
        private int[] QueryLastWrittenCells(DeviceID device, ISerialPort serialPort)
        {
            // Clearing the factory first means a logger meter, which returns before a factory is
            // built, leaves none behind.
            m_DeviceFactory = null;
            ConnectMeter(device, serialPort);
            if (m_Storage == "Logger")
            {
                return new int[] { GetLoggerLastWrittenCell(device, serialPort) };
            }
            // Same per-model delegate as the COM fetch path, binding the model's delay and byte
            // framing.
            Query.SimpleQueryDelegate simpleQueryDelegate = (querySerialPort, query, replyBytesExpected, checkAndTrimCRC) =>
                QueryMeter(querySerialPort, query, replyBytesExpected, MeterParams.ReadTimeout,
                    MeterParams.QueryDelay[device.ID - 1], checkAndTrimCRC, MeterParams.DoubleByteProtocol[device.ID - 1]);
            m_DeviceFactory = DeviceSuperFactory.CreateDeviceFactory((MeterModel)device.ID, serialPort, simpleQueryDelegate,
                new QueryWithProgress.QueryDelegateWithProgress(FullwypasQueryWithProgress));
            // The bank range is in protocol numbers: 4 banks starting at protocol bank 2 reads
            // banks 2 to 5 and returns 4 values. A meter without banks reads bank 1 only and
            // returns one value.
            int first = MeterParams.BankCounts[device.ID - 1] > 0 ? MeterParams.BankProtocolStartIndexes[device.ID - 1] : 1;
            int last = MeterParams.BankCounts[device.ID - 1] > 0 ? first + MeterParams.BankCounts[device.ID - 1] - 1 : 1;
            List<int> lastWrittenCells = new List<int>();
            for (int bank = first; bank <= last; bank++)
            {
                lastWrittenCells.Add(GetLastWrittenCell(bank, device, serialPort, m_Storage));
            }
            return lastWrittenCells.ToArray();
        }

        /// <summary>
        /// Reads the meter's clock: seconds since 1970.
        /// </summary>
        private long QueryRTCTime(DeviceID device, ISerialPort serialPort)
        {
            // A null command means the model has no clock read. This is checked before connecting,
            // so no traffic is sent.
            byte[] command = GetReadRTCTimeCommand(device.ID);
            if (command == null)
            {
                throw new FetchException(ErrorID.FUNCTIONNOTSUPPORTED);
            }
            ConnectMeter(device, serialPort);
            // The clock reply must be 8 bytes with a valid CRC. The first six bytes of the trimmed
            // reply are the year counted from 1980, then month, day, hour, minute and second.
            byte[] reply = QueryMeter(serialPort, command, new Int32[] { 8 }, MeterParams.ReadTimeout,
                MeterParams.QueryDelay[device.ID - 1], true, MeterParams.DoubleByteProtocol[device.ID - 1]);
            if (reply == null)
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
            // The DateTime constructor throws for out-of-range fields. That exception is not a
            // FetchException, so it is reported as COMMUNICATIONERROR.
            DateTime time = new DateTime(reply[0] + 1980, reply[1], reply[2], reply[3], reply[4], reply[5]);
            return Telbetor.Memory.ResultsXmlModel.TimeResult.GetSecondsFrom1970(time);
        }

        /// <summary>
        /// Sets the meter's clock to the time given in seconds since 1970.
        /// </summary>
        private void SetRTCTime(DeviceID device, ISerialPort serialPort, long time)
        {
            // A null command means the model has no clock write, found before any traffic is sent.
            byte[] command = GetWriteRTCTimeCommand(device.ID, time);
            if (command == null)
            {
                throw new FetchException(ErrorID.FUNCTIONNOTSUPPORTED);
            }
            ConnectMeter(device, serialPort);
            // The answer is one byte, read without a CRC check; only 6, the ASCII ACK value,
            // counts as success.
            byte[] reply = QueryMeter(serialPort, command, new Int32[] { 1 }, MeterParams.ReadTimeout,
                MeterParams.QueryDelay[device.ID - 1], false, MeterParams.DoubleByteProtocol[device.ID - 1]);
            if (reply == null || reply[0] != 6)
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
        }

        #endregion

        #region BANK NUMBERS AND SECURITY CODE

        /// <summary>
        /// The bank number the user sees for a bank number of the meter's protocol.
        /// </summary>
        private int GetUserBankNumber(int meterID, int protocolBankNumber)
        {
            // With protocol banks starting at 3 and user banks at 1, protocol bank 5 is user bank
            // 3; GetProtocolBankNumber reverses this and takes user bank 3 back to 5.
            return protocolBankNumber - MeterParams.BankProtocolStartIndexes[meterID - 1] + MeterParams.BankUserStartIndexes[meterID - 1];
        }

        /// <summary>
        /// The bank number of the meter's protocol for a bank number the user gives.
        /// </summary>
        private int GetProtocolBankNumber(int meterID, int userBankNumber)
        {
            return userBankNumber - MeterParams.BankUserStartIndexes[meterID - 1] + MeterParams.BankProtocolStartIndexes[meterID - 1];
        }

        /// <summary>
        /// The 5-byte code that enables a secured meter, made from the 4 bytes it answered to 'o':
        /// those bytes, then their sum (the code gives no other rule).
        /// </summary>
        private byte[] CreateSequrityCode(byte[] reply, int offset)
        {
            // The fifth byte is the sum of the four bytes and wraps at 256: 0x10, 0x20, 0x30 and
            // 0x40 give 0xA0, while 0x80, 0x80, 0x01 and 0x01 give 0x02. The reply must hold at
            // least offset + 4 bytes.
            byte[] code = new byte[5];
            for (int i = 0; i < 4; i++)
            {
                code[i] = reply[offset + i];
                code[4] += code[i];
            }
            return code;
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Enables a secured meter in two steps. It queries with command 0x6F and the meter's
        /// serial number address, then sends 0x4E followed by the code built from the reply and
        /// expects a single byte of 6 back. Any failure ends as COMMUNICATIONERROR.
        /// </summary>
        private void EnableMeter(DeviceID device, ISerialPort serialPort)
        {
            byte[] query;

            UInt16 serialNumberAddress = MeterParams.SerialNumberAddresses[device.ID - 1];
            bool lsbToMsb = MeterParams.LsbToMsb[device.ID - 1];
            switch (device.ID)
            {
                case 10:
                case 11:
                case 12:
                case 16:
                case 27:
                case 28:
                    // The address is sent low byte first, so 0x1234 goes out as 0x34, 0x12. Meters
                    // 10, 11, 12, 16, 27 and 28 take an extra byte of 4 after the command.
                    query = Crc.Add(new byte[4] { 0x6F, 4, (Byte)(serialNumberAddress & 0x00FF), (Byte)((serialNumberAddress & 0xFF00) >> 8) });
                    break;
                default:
                    query = Crc.Add(new byte[3] { 0x6F, (Byte)(serialNumberAddress & 0x00FF), (Byte)((serialNumberAddress & 0xFF00) >> 8) });
                    break;
            }

            // The reply is expected as 6 bytes with its CRC checked and trimmed; the code is then
            // built from its first four bytes.
            byte[] reply = QueryMeter(serialPort, query, new Int32[] { 6 }, MeterParams.ReadTimeout,
                MeterParams.QueryDelay[device.ID - 1], true, MeterParams.DoubleByteProtocol[device.ID - 1]);

            // For meters not in LsbToMsb order, the reply goes through ReverseByteOrder over its
            // full length before the code is built, and the finished code goes through it again
            // afterwards.
            if (!lsbToMsb)
            {
                ReverseByteOrder(reply, 0, reply.Length);
            }

            byte[] sequrityCode = CreateSequrityCode(reply, 0);

            if (!lsbToMsb)
            {
                ReverseByteOrder(sequrityCode, 0, sequrityCode.Length);
            }
            
            byte[] query2 = Crc.Add(new byte[6] 
                { 0x4E, sequrityCode[0], sequrityCode[1], sequrityCode[2], sequrityCode[3], sequrityCode[4] });

            byte[] reply2 = QueryMeter(serialPort, query2, new Int32[] { 1 }, MeterParams.ReadTimeout,
                MeterParams.QueryDelay[device.ID - 1], false, MeterParams.DoubleByteProtocol[device.ID - 1]);

            // Only an answer of 6 enables the meter; if nothing had arrived, QueryMeter would
            // already have thrown.
            if (reply2[0] != 6)
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
        }


        /// <summary>
        /// Sends a query and waits for a reply whose length matches one of replyBytesExpected,
        /// trying up to 5 times. Each try sleeps for the delay, clears the input buffer, writes the
        /// query and polls the port until a match arrives or the shared timer sets m_Timeout. A
        /// matching reply is returned, with its CRC checked and trimmed when asked; after 5 failed
        /// tries the method throws COMMUNICATIONERROR.
        /// </summary>
        private byte[] QueryMeter(ISerialPort port, byte[] query, int[] replyBytesExpected, int timeout, Int32 delay, bool checkAndTrimCRC, bool doubleByteProtocol)
        {
            

            byte[] replyBytes = null;
            int index = 0;

            if (doubleByteProtocol)
            {
                // In double-byte mode the query is converted, and each expected length is doubled
                // in the caller's own array, so an expected 6 becomes 12. The matched reply is
                // later converted back and its length halved.
                query = ConvertToDoubleByteFormat(query);
                for (int j = 0; j < replyBytesExpected.Length; j++)
                {
                    replyBytesExpected[j] = replyBytesExpected[j] << 1;
                }
            }

            // The last expected length sizes the buffer, so only lengths up to it can match; a
            // read that pushes the count past it ends the try.
            int replyBufferSize = replyBytesExpected[replyBytesExpected.Length - 1];

            int bytesToRead;
            int i;
            byte[] buffer = new byte[replyBufferSize];
            for (int retry = 0; retry < 5; retry++)
            {
                if (delay > 0)
                {
                    Thread.Sleep(delay);
                }

                #region DISCARD AND WRITE
                // A failure to clear the buffer or to write skips straight to the next try.
                try
                {
                    port.DiscardInBuffer();
                }
                catch (Exception)
                {
                    replyBytes = null;
                    continue;
                }

                try
                {
                    port.Write(query, 0, query.Length);
                }
                catch (Exception)
                {
                    replyBytes = null;
                    continue;
                }
                #endregion

                // With a zero reply size nothing is read: the query is written once and null is
                // returned, bypassing the null check at the end.
                if (replyBufferSize == 0)
                {
                    return null;
                }
                else
                {
                    index = 0;
                    bytesToRead = 0;
                    i = 0;

                    // The timer restarts with this call's timeout on every try, so each try gets
                    // the full timeout.
                    m_Timer.Stop();
                    m_Timer.Interval = timeout;
                    m_Timeout = false;
                    m_Timer.Start();

                    // False only for the OR1 dongle port; it decides below whether worker
                    // cancellation stops the timer.
                    Boolean showMessage = (port as DongleOR1SerialPort) == null;
                    bool exit = false;                    
                    while (!m_Timeout && !exit)
                    {
                        
                        // Only bytes already waiting are read, so the loop keeps polling
                        // BytesToRead until data arrives or the timer fires.
                        bytesToRead = port.BytesToRead;

                        if (bytesToRead > 0)
                        {
                            index += port.Read(buffer, index, bytesToRead);

                            if (index > replyBufferSize)
                            {
                                break;
                            }

                            #region CHECK REPLY

                            // Lengths are checked from last to first against the bytes read so
                            // far. A length match whose CRC fails is dropped and reading goes on,
                            // so a longer accepted length can still match before the timeout.
                            for (i = replyBytesExpected.Length - 1; i >= 0; i--)
                            {                            
                                if (replyBytesExpected[i] == index)
                                {
                                    replyBytes = new byte[index];
                                    Array.Copy(buffer, replyBytes, index);

                                    if (doubleByteProtocol)
                                    {
                                        replyBytes = ConvertToSingleByteFormat(replyBytes, index);
                                        index = index >> 1;
                                    }

                                    if (checkAndTrimCRC)
                                    {
                                        replyBytes = Crc.CheckAndTrim(replyBytes, 0, index);
                                        if (replyBytes != null)
                                        {
                                            exit = true;
                                            break;
                                        }
                                        else
                                        {
                                            replyBytes = null;
                                        }
                                    }
                                    else
                                    {
                                        exit = true;
                                        break;
                                    }
                                }
                            }
                            #endregion 
                        }
                    }

                    // When the worker is cancelled on a non-dongle port, the timer is stopped
                    // without taking a reply. Otherwise a reply ends the retries, and a timeout
                    // moves on to the next try.
                    if (showMessage && m_Worker.CancellationPending)
                    {
                         m_Timer.Stop();
                    }
                    else
                    {
                        if (replyBytes != null)
                        {
                            m_Timer.Stop();
                            break;
                        }
                        else
                        {
                            if (m_Timeout)
                            {
                                replyBytes = null;
                            }

                        }
                    }
                }
            }
            if (replyBytes == null)
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
            return replyBytes;
        }

        /// <summary>
        /// Query delegate for OR1 dongle ports: single-byte framing and the dongle's default delay,
        /// with QueryMeter's errors passed on.
        /// </summary>
        private byte[] DongleOR1Query(
            ISerialPort serialPort, 
            byte[] query, 
            int[] replyBytesExpected, 
            bool checkAndTrimCRC
            )
        {
            try
            {
                return QueryMeter(serialPort, query, replyBytesExpected,
                    MeterParams.ReadTimeout, MeterParams.DongleOR1DefaultQueryDelay, checkAndTrimCRC, false);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Progress query for dongle ports, using the dongle's default query delay.
        /// </summary>
        private void DongleOR1QueryWithProgress(
            ISerialPort serialPort, 
            byte[] query, 
            QueryWithProgress.ReadProgressCallback readProgress, 
            bool showReadProgress
            )
        {
            try
            {
                QueryMeterWithProgress(serialPort, query, MeterParams.ReadTimeout,
                    MeterParams.DongleOR1DefaultQueryDelay, readProgress, showReadProgress);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Progress query for COM ports, using the general default query delay, not the model's
        /// own.
        /// </summary>
        private void FullwypasQueryWithProgress(
            ISerialPort serialPort,
            byte[] query,
            QueryWithProgress.ReadProgressCallback readProgress,
            bool showReadProgress
            )
        {
            try
            {
                QueryMeterWithProgress(serialPort, query, MeterParams.ReadTimeout,
                    MeterParams.DefaultQueryDelay, readProgress, showReadProgress);
            }
            catch (Exception)
            {
                throw;
            }
        }
        #endregion
    }
}
