/*
 * Starts meter operations in the background and reports their outcome through events. Each public
 * entry point validates its arguments against the MeterParams tables and the serial ports present
 * now, builds or looks up a DeviceID, and starts a new BackgroundWorker whose DoWork,
 * ProgressChanged and RunWorkerCompleted handlers carry out and finish the work. Only the DeviceID
 * travels as the worker argument. Output paths, storage kind, fetch ranges, tree path and RTC time
 * are passed through fields instead. All operations share the single m_Worker, so only one runs at
 * a time. Subscriptions are locked, and the raise helpers swallow subscriber exceptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;
using Telbetor.Settings;
using Telbetor.Device;
using Telbetor.Common.FileSystem.SDS;

namespace Telbetor {
    public partial class Fetcher : IFetcher {
        // Event handlers
        private FetcherProgressEventHandler m_FetchProgress;
        /// <summary>
        /// Each m_ field holds the combined delegate behind one public event below. The add and
        /// remove accessors change these fields, and the On... helpers near the end of the class
        /// read them to raise the event. A null field means nobody is subscribed.
        /// </summary>
        private FetcherEventHandler m_FetchCompleted;
        private FetcherErrorEventHandler m_FetchError;
        private FetcherProgressEventHandler m_StoreProgress;
        private FetcherEventHandler m_StoreCompleted;
        private FetcherErrorEventHandler m_StoreError;
        private SearchingPortEventHandler m_SearchingPort;
        private AutodetectionCompletedEventHandler m_AutodetectionCompleted;
        private FetcherErrorEventHandler m_AutodetectionError;
        private FetcherEventHandler m_TestCompleted;
        private FetcherErrorEventHandler m_TestError;
        private GetLastWrittenCellsCompletedEventHandler m_GetLastWrittenCellsCompleted;
        private FetcherErrorEventHandler m_GetLastWrittenCellsError;
        private ReadRTCTimeCompletedEventHandler m_ReadRTCTimeCompleted;
        private FetcherErrorEventHandler m_ReadRTCTimeError;
        private FetcherEventHandler m_WriteRTCTimeCompleted;
        private FetcherErrorEventHandler m_WriteRTCTimeError;

        // Events
        // Fetch events
        public event FetcherProgressEventHandler FetchProgress {
            // MethodImplOptions.Synchronized on an instance accessor locks this Fetcher object for
            // the call. Two threads subscribing at once therefore cannot both read the old
            // delegate and lose one combination. Every accessor in this block takes the same lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_FetchProgress += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_FetchProgress -= value; }
        }
        public event FetcherEventHandler FetchCompleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_FetchCompleted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_FetchCompleted -= value; }
        }
        public event FetcherErrorEventHandler FetchError {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_FetchError += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_FetchError -= value; }
        }
        // Store events
        public event FetcherProgressEventHandler StoreProgress {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_StoreProgress += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_StoreProgress -= value; }
        }
        public event FetcherEventHandler StoreCompleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_StoreCompleted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_StoreCompleted -= value; }
        }
        public event FetcherErrorEventHandler StoreError {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_StoreError += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_StoreError -= value; }
        }
        // Autodetection events
        public event SearchingPortEventHandler SearchingPort {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_SearchingPort += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_SearchingPort -= value; }
        }
        public event AutodetectionCompletedEventHandler AutodetectionCompleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_AutodetectionCompleted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_AutodetectionCompleted -= value; }
        }
        public event FetcherErrorEventHandler AutodetectionError {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_AutodetectionError += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_AutodetectionError -= value; }
        }
        // Test events
        public event FetcherEventHandler TestCompleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_TestCompleted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_TestCompleted -= value; }
        }
        public event FetcherErrorEventHandler TestError {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_TestError += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_TestError -= value; }
        }
        // Get last cells
        public event GetLastWrittenCellsCompletedEventHandler GetLastWrittenCellsCompleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_GetLastWrittenCellsCompleted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_GetLastWrittenCellsCompleted -= value; }
        }
        public event FetcherErrorEventHandler GetLastWrittenCellsError {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_GetLastWrittenCellsError += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_GetLastWrittenCellsError -= value; }
        }
        // RTC read and write
        public event ReadRTCTimeCompletedEventHandler ReadRTCTimeCompleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_ReadRTCTimeCompleted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_ReadRTCTimeCompleted -= value; }
        }
        public event FetcherErrorEventHandler ReadRTCTimeError {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_ReadRTCTimeError += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_ReadRTCTimeError -= value; }
        }
        public event FetcherEventHandler WriteRTCTimeCompleted {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_WriteRTCTimeCompleted += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_WriteRTCTimeCompleted -= value; }
        }
        public event FetcherErrorEventHandler WriteRTCTimeError {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_WriteRTCTimeError += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_WriteRTCTimeError -= value; }
        }

        // Fetcher interface methods

        // Fetches a specified number of cells from the specified bank in a meter, then dumps the results to an XML file
        public void FetchCellsToXmlFile(
            int MeterID,
            string SourcePath,
            string MeterSerialNumber,
            string PinCode,
            string XmlFilePath,
            int[] BankNo,
            int[] StartCell,
            int[] EndCell,
            string Storage)
        {
            // Store the get result parameters
            m_XmlFilePath = XmlFilePath;
            // The DoWork argument carries only the DeviceID, so these fields are how the output
            // path and storage kind reach the background fetch. They are assigned before any
            // check, so a call rejected below still leaves them changed.
            m_Storage = Storage;

            // Validate the parameters
            if (!IsValidMeterID(MeterID) || BankNo.Length != StartCell.Length || StartCell.Length != EndCell.Length)
            {
                OnFetchError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            // m_Storage decides how the ranges are validated and built. Only "Logger", "Snapshot"
            // and "Memory" are accepted; any other value, including null, falls to the default
            // branch and raises INVALIDPARAMETERS.
            switch (m_Storage)
            {
                case "Logger":
                    // MeterParams tables are indexed by MeterID - 1, so ID 1 reads element 0.
                    // IsValidMeterID above has already confirmed the ID is a supported model.
                    if (!MeterParams.HasLogger[MeterID - 1])
                    {
                        OnFetchError(ErrorID.INVALIDPARAMETERS);
                        return;
                    }
                    m_CellsToFetchList = new List<FetchRangeItem>();
                    // For the MPI510, MPI511 and MPI508, only the first triple is used, and its
                    // bank is forced to 0. Any further array entries are ignored.
                    switch (MeterID)
                    {
                        case (int)MeterModel.MPI510:
                        case (int)MeterModel.MPI511:
                        case (int)MeterModel.MPI508:
                            m_CellsToFetchList.Add(new FetchRangeItem(0, StartCell[0], EndCell[0]));
                            break;
                        case (int)MeterModel.MPI530:
                            // An all-zero first triple (bank 0, cells 0 to 0) leaves the list
                            // empty instead of adding ranges. Otherwise every triple is copied
                            // unchanged, with no range checks in this branch.
                            if (BankNo[0] == 0 && StartCell[0] == 0 && EndCell[0] == 0)
                                break;
                            for (int i = 0; i < BankNo.Length; ++i)
                                m_CellsToFetchList.Add(new FetchRangeItem(BankNo[i], StartCell[i], EndCell[i]));
                            break;
                        // Unsupported logger models throw FetchException on the caller's thread,
                        // rather than reporting through the FetchError event.
                        default:
                            throw new FetchException(ErrorID.FUNCTIONNOTSUPPORTED);
                    }
                    break;
                case "Snapshot":
                    // Snapshot fetching is gated on the same logger flag as Logger storage and is
                    // accepted only for the MPI530. As in the Logger branch, an all-zero first
                    // triple means an empty list.
                    if (!MeterParams.HasLogger[MeterID - 1])
                    {
                        OnFetchError(ErrorID.INVALIDPARAMETERS);
                        return;
                    }
                    m_CellsToFetchList = new List<FetchRangeItem>();
                    switch (MeterID)
                    {
                        case (int)MeterModel.MPI530:
                            if (BankNo[0] == 0 && StartCell[0] == 0 && EndCell[0] == 0)
                                break;
                            for (int i = 0; i < BankNo.Length; ++i)
                                m_CellsToFetchList.Add(new FetchRangeItem(BankNo[i], StartCell[i], EndCell[i]));
                            break;
                        default:
                            throw new FetchException(ErrorID.FUNCTIONNOTSUPPORTED);
                    }
                    break;
                case "Memory":
                    // Memory storage requires a cell-based layout, either CELLS or BANKSANDCELLS.
                    // Tree memory is handled by FetchTreeToXmlFile instead.
                    if (MeterParams.MemoryTypes[MeterID - 1] != MemoryType.CELLS && MeterParams.MemoryTypes[MeterID - 1] != MemoryType.BANKSANDCELLS)
                    {
                        OnFetchError(ErrorID.INVALIDPARAMETERS);
                        return;
                    }

                    // Get bank range information
                    int first = MeterParams.BankProtocolStartIndexes[MeterID - 1];
                    // first and count come from the protocol bank tables. A count of 0 marks a
                    // meter with cell memory but no banks. That switches off the bank range check
                    // and forces bank 1 below.
                    int count = MeterParams.BankCounts[MeterID - 1];
                    int cellCount = MeterParams.CellCounts[MeterID - 1];

                    // Build a merged list of banks and cells to fetch, validate bank numbers in the process
                    m_CellsToFetchList = new List<FetchRangeItem>(BankNo.Length);
                    // Each user bank number is converted to its protocol number by
                    // GetProtocolBankNumber before checking. One bad triple rejects the whole
                    // request, so no partial list is ever handed to the worker.
                    for (int i = 0; i < BankNo.Length; ++i)
                    {
                        // Calculate protocol bank number
                        int bankProtocolNo = GetProtocolBankNumber(MeterID, BankNo[i]);

                        // Check if the cell range is invalid, or BankNo is outside the valid bank range (only if the meter has banks)
                        if (StartCell[i] < 1 || EndCell[i] < 1 || StartCell[i] > cellCount || StartCell[i] > EndCell[i] || (count > 0 && (bankProtocolNo < first || bankProtocolNo > count)))
                        {
                            OnFetchError(ErrorID.INVALIDPARAMETERS);
                            return;
                        }

                        // Correct the bank number in case this is a no banks meter which has cells memory
                        BankNo[i] = count == 0 ? 1 : bankProtocolNo;

                        // Correct the end cell number if it's greater than the meter cells memory size
                        m_CellsToFetchList.Add(new FetchRangeItem(BankNo[i], StartCell[i], EndCell[i] > cellCount ? cellCount : EndCell[i]));
                    }
                    break;
                default:
                    OnFetchError(ErrorID.INVALIDPARAMETERS);
                    return;
            }

            // Create a meter info object using the parameters
            DeviceID device = null;

            // When a device list exists, the target must appear in it with both a matching ID and
            // a matching serial number. The loop does not break, so if several entries match, the
            // last one wins. Without a list, a new DeviceID carrying only the ID, plus the PIN set
            // below, is used.
            if (m_DeviceIDs != null && m_DeviceIDs.Count > 0)
            {
                foreach (DeviceID deviceID in m_DeviceIDs)
                {
                    if (deviceID.ID == MeterID && deviceID.SerialNumber == MeterSerialNumber)
                        device = deviceID;
                }

                if (device == null)
                {
                    OnFetchError(ErrorID.METERNOTPRESENT);
                    return;
                }
            }
            else
            {
                device = new DeviceID();
                device.ID = MeterID;
            }
            device.PinCode = PinCode;
            // SourcePath is classified in this order. A serial port name present now means COM. An
            // existing file or directory means SDSFILE, reading from that path. Otherwise the
            // device must be an SDSDeviceID taken from the list, giving SDSDEVICE. A plain
            // DeviceID created above is never an SDSDeviceID, so a path that is neither a port nor
            // an existing file is rejected when there is no device list.
            if (!IsValidSerialPortName(SourcePath))
            {
                if (File.Exists(SourcePath) || Directory.Exists(SourcePath))
                {
                    device.SourcePath = SourcePath;
                    device.Connection = DeviceID.ConnectionType.SDSFILE;
                }
                else if (device is SDSDeviceID)
                {
                    device.Connection = DeviceID.ConnectionType.SDSDEVICE;
                }
                else
                {
                    OnFetchError(ErrorID.INVALIDPARAMETERS);
                    return;
                }
            }
            else
            {
                device.SerialPortName = SourcePath;
                device.Connection = DeviceID.ConnectionType.COM;
            }

            // Start the thread
            // A thread started by BackgroundWorker is a ThreadPool thread
            if (m_Worker != null && m_Worker.IsBusy)
            {
                // Fetch, store, autodetection, test and RTC calls all share m_Worker. A busy
                // worker from any of them blocks this call.
                OnFetchError(ErrorID.THREADERROR);
                return;
            }
            
            // A new BackgroundWorker is created for each operation, so the handlers attached below
            // belong only to this fetch. The previous, finished worker is simply replaced.
            m_Worker = new BackgroundWorker();
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
            m_Worker.DoWork += new DoWorkEventHandler(FetchResults);
            m_Worker.ProgressChanged += new ProgressChangedEventHandler(FetchProgressChanged);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FetchDataCompleted);
            // RunWorkerAsync hands the DeviceID to FetchResults as DoWorkEventArgs.Argument.
            // BackgroundWorker raises FetchProgressChanged and FetchDataCompleted through the
            // synchronization context captured when it starts, which is the UI thread if started
            // from one.
            m_Worker.RunWorkerAsync(device);
        }

        /// <summary>
        /// Fetches a tree-memory meter to XML. It shares the device lookup, source-path
        /// classification and worker setup of FetchCellsToXmlFile, but passes the tree path through
        /// m_TreePath and runs FetchTree.
        /// </summary>
        public void FetchTreeToXmlFile(
            int MeterID,
            string SourcePath,
            string MeterSerialNumber,
            string PinCode,
            string XmlFilePath,
            string TreePath)
        {
            // m_Storage is set to "Tree" and the range list is nulled before validation, so ranges
            // left by an earlier cells fetch are not carried into this run.
            m_Storage = "Tree";
            // Store the get result parameters
            m_CellsToFetchList = null;
            m_XmlFilePath = XmlFilePath;

            // Validate the parameters
            if (!IsValidMeterID(MeterID) || TreePath == null)
            {
                OnFetchError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            m_TreePath = TreePath;
            // Only meters whose memory type is TREE are accepted here; cell-based meters go
            // through FetchCellsToXmlFile.
            if (MeterParams.MemoryTypes[MeterID - 1] != MemoryType.TREE)
            {
                OnFetchError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            // Create a meter info object using the parameters
            DeviceID device = null;

            // Unlike the cells fetch, this path requires a device list. With no list, it throws
            // FetchException(METERNOTPRESENT) to the caller instead of building a bare DeviceID. A
            // list without a matching ID and serial number raises METERNOTPRESENT through
            // FetchError.
            if (m_DeviceIDs != null && m_DeviceIDs.Count > 0)
            {
                foreach (DeviceID deviceID in m_DeviceIDs)
                {
                    if (deviceID.ID == MeterID && deviceID.SerialNumber == MeterSerialNumber)
                        device = deviceID;
                }

                if (device == null)
                {
                    OnFetchError(ErrorID.METERNOTPRESENT);
                    return;
                }
            }
            else
            {
                throw new FetchException(ErrorID.METERNOTPRESENT);
            }
            if (!IsValidSerialPortName(SourcePath))
            {
                if (File.Exists(SourcePath) || Directory.Exists(SourcePath))
                {
                    device.SourcePath = SourcePath;
                    device.Connection = DeviceID.ConnectionType.SDSFILE;
                }
                else if (device is SDSDeviceID)
                {
                    // In the SDS device case, the path is still stored as SourcePath even though
                    // it names no existing file or directory.
                    device.SourcePath = SourcePath;
                    device.Connection = DeviceID.ConnectionType.SDSDEVICE;
                }
                else
                {
                    OnFetchError(ErrorID.INVALIDPARAMETERS);
                    return;
                }
            }
            else
            {
                device.SerialPortName = SourcePath;
                device.Connection = DeviceID.ConnectionType.COM;
            }

            // Start the thread
            // A thread started by BackgroundWorker is a ThreadPool thread
            if (m_Worker != null && m_Worker.IsBusy)
            {
                OnFetchError(ErrorID.THREADERROR);
                return;
            }

            m_Worker = new BackgroundWorker();
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
            m_Worker.DoWork += new DoWorkEventHandler(FetchTree);
            m_Worker.ProgressChanged += new ProgressChangedEventHandler(FetchProgressChanged);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FetchDataCompleted);
            m_Worker.RunWorkerAsync(device);
        }

        // Fetches settings from a specified meter, then dumps them to an XML file
        public void FetchSettingsToXmlFile(
            int MeterID,
            string SerialPortName,
            string MeterSerialNumber,
            string PinCode,
            string XmlFilePath)
        {
            // Validate the parameters
            if (!IsValidMeterID(MeterID) || !IsValidSerialPortName(SerialPortName))
            {
                // Settings fetches accept only a serial port that is present now; a file or
                // directory path fails here.
                OnFetchError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            // Store the results file path
            m_XmlFilePath = XmlFilePath;

            // Start the thread
            if (m_Worker != null && m_Worker.IsBusy)
            {
                OnFetchError(ErrorID.THREADERROR);
                return;
            }

            // Create a meter info object using the parameters
            DeviceID device = new DeviceID();
            // The DeviceID is built fresh from the arguments rather than looked up in m_DeviceIDs,
            // and no Connection value is set on it here.
            device.ID = MeterID;
            device.PinCode = PinCode;
            device.SerialNumber = MeterSerialNumber;
            device.SerialPortName = SerialPortName;

            m_Worker = new BackgroundWorker();
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
            m_Worker.DoWork += new DoWorkEventHandler(FetchSettings);
            m_Worker.ProgressChanged += new ProgressChangedEventHandler(FetchProgressChanged);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FetchDataCompleted);
            m_Worker.RunWorkerAsync(device);
        }

        // Fetches default settings for a specified meter, then dumps them to an XML file
        public void FetchDefaultSettingsToXmlFile(int MeterID, string XmlFilePath)
        {
            // Store the results file path
            m_XmlFilePath = XmlFilePath;

            // Start the thread
            if (m_Worker != null && m_Worker.IsBusy)
            {
                OnFetchError(ErrorID.THREADERROR);
                return;
            }

            // Create a meter info object using the parameters
            DeviceID device = new DeviceID();
            // Only the model ID carries information in this DeviceID. PIN, serial number and port
            // are empty strings, and MeterID itself is passed through without an IsValidMeterID
            // check.
            device.ID = MeterID;
            device.PinCode = string.Empty;
            device.SerialNumber = string.Empty;
            device.SerialPortName = string.Empty;

            m_Worker = new BackgroundWorker();
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
            m_Worker.DoWork += new DoWorkEventHandler(FetchDefaultSettings);
            m_Worker.ProgressChanged += new ProgressChangedEventHandler(FetchProgressChanged);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FetchDataCompleted);
            m_Worker.RunWorkerAsync(device);
        }

        // Writes settings to a specified meter
        public void StoreSettingsInMeter(
            int MeterID,
            string SerialPortName,
            string MeterSerialNumber,
            string PinCode,
            string XmlFilePath)
        {
            // Validate the parameters
            if (!IsValidMeterID(MeterID) || !IsValidSerialPortName(SerialPortName))
            {
                OnFetchError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            // Store the results file path
            m_XmlFilePath = XmlFilePath;

            // Start the thread
            if (m_Worker != null && m_Worker.IsBusy)
            {
                OnFetchError(ErrorID.THREADERROR);
                return;
            }

            // Create a meter info object using the parameters
            DeviceID device = new DeviceID();
            // As with settings fetching, the DeviceID is built directly from the arguments, and
            // m_XmlFilePath names the settings file for StoreSettings.
            device.ID = MeterID;
            device.PinCode = PinCode;
            device.SerialNumber = MeterSerialNumber;
            device.SerialPortName = SerialPortName;

            m_Worker = new BackgroundWorker();
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
            m_Worker.DoWork += new DoWorkEventHandler(StoreSettings);
            // Store work uses its own progress and completion handlers. Results therefore surface
            // through StoreProgressChanged and StoreDataCompleted rather than the fetch handlers.
            m_Worker.ProgressChanged += new ProgressChangedEventHandler(StoreProgressChanged);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(StoreDataCompleted);
            m_Worker.RunWorkerAsync(device);
        }

        // Attempts to find a device connected to a serial port or searches all serial ports for a specified device
        // ID == 0, SerialPortName == "Auto" : search all devices on all ports sequentially
        // ID != 0, SerialPortName == "Auto" : try to detect the model on each port
        // ID != 0, SerialPortName == required port : try to find the model on this port
        public void AutodetectMeter(int MeterID, string SerialPortName)
        {
            // m_DeviceFactory is cleared at the start of every autodetection call.
            m_DeviceFactory = null;
            // Create a meter info object using the parameters
            DeviceID autodetectDevice = new DeviceID();
            // The defaults of ID 0 and an empty port stay in place when an argument is not
            // accepted. An unsupported MeterID falls back to 0, the search-all-models case, and a
            // null or unknown port name stays empty. Only a supported ID, 0, a present serial port
            // or "Auto" is copied.
            autodetectDevice.ID = 0;
            autodetectDevice.SerialPortName = string.Empty;
            if (IsValidMeterID(MeterID) || MeterID == 0)
                autodetectDevice.ID = MeterID;
            if (SerialPortName != null)
                if (IsValidSerialPortName(SerialPortName) || SerialPortName == "Auto")
                    autodetectDevice.SerialPortName = SerialPortName;

            // Start the thread
            if (m_Worker != null && m_Worker.IsBusy)
            {
                // A busy worker is reported through AutodetectionError here, not FetchError.
                OnAutodetectionError(ErrorID.THREADERROR);
                return;
            }

            m_Worker = new BackgroundWorker();
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
            m_Worker.DoWork += new DoWorkEventHandler(RunAutodetection);
            m_Worker.ProgressChanged += new ProgressChangedEventHandler(RunAutodetectionProgressChanged);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunAutodetectionCompleted);
            // The DeviceID passed here is a search request: ID 0 and "Auto" select the wider
            // searches listed in the comment above the method.
            m_Worker.RunWorkerAsync(autodetectDevice);
        }

        // Tests a specified device on a specified serial port
        public void TestMeterConnection(int MeterID, string SerialPortName, string MeterSerialNumber, string PinCode)
        {
            // Validate the parameters
            if (!IsValidMeterID(MeterID) || !IsValidSerialPortName(SerialPortName))
            {
                OnTestError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            // Start the thread
            if (m_Worker != null && m_Worker.IsBusy)
            {
                OnTestError(ErrorID.THREADERROR);
                return;
            }

            // Create a meter info object using the parameters
            DeviceID device = new DeviceID();
            device.ID = MeterID;
            device.PinCode = PinCode;
            device.SerialNumber = MeterSerialNumber;
            device.SerialPortName = SerialPortName;

            m_Worker = new BackgroundWorker();
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
            m_Worker.DoWork += new DoWorkEventHandler(RunTest);
            // No ProgressChanged handler is attached, so any progress RunTest reports reaches
            // nobody. The outcome is delivered only by RunTestCompleted.
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunTestCompleted);
            m_Worker.RunWorkerAsync(device);
        }

        // Retrieves last written cell indexes from the system bank
        public void GetLastWrittenCells(int MeterID, string SerialPortName, string MeterSerialNumber, string PinCode, string Storage)
        {
            // Validate the parameters
            if (!IsValidMeterID(MeterID) || !IsValidSerialPortName(SerialPortName))
            {
                OnTestError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            // Only "Memory" and "Logger" storage can be queried. m_Storage is updated only after
            // this check passes.
            if (Storage != "Memory" && Storage != "Logger")
            {
                OnFetchError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            m_Storage = Storage;

            // Logger queries additionally require a model whose logger flag is set in
            // MeterParams.HasLogger.
            if(m_Storage == "Logger" && !MeterParams.HasLogger[MeterID - 1])
            {
                OnFetchError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            // Start the thread
            if (m_Worker != null && m_Worker.IsBusy)
            {
                OnTestError(ErrorID.THREADERROR);
                return;
            }

            // Create a meter info object using the parameters
            DeviceID device = new DeviceID();
            device.ID = MeterID;
            device.PinCode = PinCode;
            device.SerialNumber = MeterSerialNumber;
            device.SerialPortName = SerialPortName;

            m_Worker = new BackgroundWorker();
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
            m_Worker.DoWork += new DoWorkEventHandler(RunLastWrittenCellsQueries);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunLastWrittenCellsQueriesCompleted);
            // RunLastWrittenCellsQueries reads the storage kind from m_Storage, because the
            // argument is only the DeviceID.
            m_Worker.RunWorkerAsync(device);
        }

        // Cancels the current background operation (fetch, store, autodetection, etc.)
        public void CancelBackgroundWork()
        {
            // CancelAsync only sets CancellationPending. The running DoWork method must notice the
            // flag for the operation to stop, and the RunWorkerCompleted handler still runs
            // afterwards. When no worker is busy, this does nothing.
            if (m_Worker != null && m_Worker.IsBusy)
                m_Worker.CancelAsync();
        }

        // Allows retrieving specific meter parameters (for UI composition, for example)

        // Returns the supported memory configuration for a specified meter model
        public MemoryType GetMeterMemoryType(int MeterID)
        {
            // An unsupported ID returns NOMEMORY rather than throwing, so UI code can call this
            // with any value.
            if (!IsValidMeterID(MeterID))
                return MemoryType.NOMEMORY;

            return MeterParams.MemoryTypes[MeterID - 1];
        }

        // Returns the number of banks in a specified meter model
        public int GetMeterBankCount(int MeterID)
        {
            // An unsupported ID returns 0, the same value as a supported meter without banks.
            if (!IsValidMeterID(MeterID))
                return 0;

            return MeterParams.BankCounts[MeterID - 1];
        }

        // Returns the number of cells in a specified meter model
        public int GetMeterCellCount(int MeterID)
        {
            // An unsupported ID yields 0 cells.
            if (!IsValidMeterID(MeterID))
                return 0;

            return MeterParams.CellCounts[MeterID - 1];
        }

        // Returns the bank user number of the first user bank
        public int GetMeterBankStartNumber(int MeterID)
        {
            // -1 is returned for an unsupported ID.
            if (!IsValidMeterID(MeterID))
                return -1;

            return MeterParams.BankUserStartIndexes[MeterID - 1];
        }

        // Returns the name of a specified meter given its ID
        public string GetMeterNameFromID(int MeterID)
        {
            // Names are found for any MeterModel value except UNKNOWN, including models
            // GetSupportedMeters drops. An ID can therefore have a name while failing
            // IsValidMeterID. An ID matching no enum value returns an empty string.
            Array meters = Enum.GetValues(typeof(MeterModel));
            foreach (int meter in meters)
            {
                if (meter != (int)MeterModel.UNKNOWN && meter == MeterID)
                    return MeterParams.Names[meter - 1];
            }

            return "";
        }

        // Attempts to read the meter real-time clock 
        public void ReadRTCTime(int MeterID, string SerialPortName, string MeterSerialNumber, string PinCode)
        {
            // Validate the parameters
            if (!IsValidMeterID(MeterID) || !IsValidSerialPortName(SerialPortName))
            {
                OnTestError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            // Start the thread
            if (m_Worker != null && m_Worker.IsBusy)
            {
                OnTestError(ErrorID.THREADERROR);
                return;
            }

            // Create a meter info object using the parameters
            DeviceID device = new DeviceID();
            device.ID = MeterID;
            device.PinCode = PinCode;
            device.SerialNumber = MeterSerialNumber;
            device.SerialPortName = SerialPortName;

            m_Worker = new BackgroundWorker();
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
            m_Worker.DoWork += new DoWorkEventHandler(RunReadRTCTime);
            // The clock value comes back only through RunReadRTCTimeCompleted, which is expected
            // to raise ReadRTCTimeCompleted with it.
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunReadRTCTimeCompleted);
            m_Worker.RunWorkerAsync(device);
        }

        // Attempts to write the current time to the meter real-time clock
        public void WriteRTCTime(int MeterID, string SerialPortName, string MeterSerialNumber, string PinCode, long Time)
        {
            // Store the time
            m_RTCTime = Time;

            // Validate the parameters
            if (!IsValidMeterID(MeterID) || !IsValidSerialPortName(SerialPortName))
            {
                OnTestError(ErrorID.INVALIDPARAMETERS);
                return;
            }

            // Start the thread
            if (m_Worker != null && m_Worker.IsBusy)
            {
                OnTestError(ErrorID.THREADERROR);
                return;
            }

            // Create a meter info object using the parameters
            DeviceID device = new DeviceID();
            // The time to write reaches RunWriteRTCTime only through m_RTCTime, which is assigned
            // before validation because the worker argument is just the DeviceID.
            device.ID = MeterID;
            device.PinCode = PinCode;
            device.SerialNumber = MeterSerialNumber;
            device.SerialPortName = SerialPortName;

            m_Worker = new BackgroundWorker();
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
            m_Worker.DoWork += new DoWorkEventHandler(RunWriteRTCTime);
            m_Worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RunWriteRTCTimeCompleted);
            m_Worker.RunWorkerAsync(device);
        }

        // Returns the array of supported meters
        public int[] GetSupportedMeters()
        {
            // Convert to a list in order to remove entries comfortably
            List<int> supportedMeters = new List<int>((int[])Enum.GetValues(typeof(MeterModel)));
            // Enum.GetValues returns values sorted by magnitude. RemoveRange keeps the first
            // MRP201 + 1 entries in that order, which is indexes 0 through MRP201 when the values
            // run consecutively from 0.
            supportedMeters.RemoveRange((int)MeterModel.MRP201 + 1, supportedMeters.Count - (int)MeterModel.MRP201 - 1); // models after MRP201 are only recognised by the device enumerator
            // Removals go from the highest index down, so each RemoveAt leaves the lower indexes
            // still to be removed in place. Reordering these calls would remove different models.
            supportedMeters.RemoveAt(40);
            supportedMeters.RemoveAt(39);
            supportedMeters.RemoveAt(38);
            supportedMeters.RemoveAt(37);
            supportedMeters.RemoveAt(36);
            supportedMeters.RemoveAt(33);
            supportedMeters.RemoveAt(21);
            // The resulting array is also what IsValidMeterID searches, so this list decides which
            // IDs every entry point accepts.
            supportedMeters.RemoveAt(0);                  // Remove "UNKNOWN"
            return supportedMeters.ToArray();
        }

        // Returns the result XML schema,
        public string GetResultsXmlSchema() {
            // Both schema getters only delegate to the static generators of the result and
            // settings XML document types.
            return FetcherXmlDocument.GenerateSchema();
        }

        // Returns the settings XML schema
        public string GetSettingsXmlSchema() {
            return SettingXmlDocument.GenerateSchema();
        }

        // Returns the software version of the last fetched meter
        public string MeterSoftwareVersion {
            get {
                // Returns whatever was last stored in m_MeterSoftwareVersion, without locking or
                // starting any work.
                return m_MeterSoftwareVersion;
            }
        }

        /* Event helpers */
        void OnFetchProgress(int Progress) {
            // Each On... helper calls the subscribers only when the field is non-null, and
            // discards any exception a subscriber throws. A failing handler therefore cannot
            // escape into the worker completion path or the public method that raised the event.
            // The same pattern repeats for every helper below.
            try {
                if (m_FetchProgress != null)
                    m_FetchProgress(Progress);
            }
            catch (Exception) {
            }
        }

        void OnFetchCompleted() {
                try {
                    if (m_FetchCompleted != null)
                        m_FetchCompleted();
                }
                catch (Exception) {
                }
            
        }

        void OnFetchError(ErrorID Error) {
            try {
                if (m_FetchError != null)
                    m_FetchError(Error);
            }
            catch (Exception) {
            }
        }

        void OnStoreProgress(int Progress) {
            try {
                if (m_StoreProgress != null)
                    m_StoreProgress(Progress);
            }
            catch (Exception) {
            }
        }

        void OnStoreCompleted() {
            try {
                if (m_StoreCompleted != null)
                    m_StoreCompleted();
            }
            catch (Exception) {
            }
        }

        void OnStoreError(ErrorID Error) {
            try {
                if (m_StoreError != null)
                    m_StoreError(Error);
            }
            catch (Exception) {
            }
        }

        void OnSearchingPort(string SerialPortName) {
            try {
                if (m_SearchingPort != null)
                    m_SearchingPort(SerialPortName);
            }
            catch (Exception) {
            }
        }

        void OnAutodetectionCompleted(DeviceID[] DeviceIDs) {
            try {
                if (m_AutodetectionCompleted != null)
                {
                    // The DeviceID array is flattened into three parallel arrays, where index i of
                    // MeterIDs, SerialPortNames and SerialNumbers describes the same device. For
                    // example, two detected devices give three arrays of length 2. A null
                    // DeviceIDs array throws inside the try and is swallowed, so no subscriber is
                    // called.
                    int[] MeterIDs = new int[DeviceIDs.Length];
                    string[] SerialPortNames = new string[DeviceIDs.Length];
                    string[] SerialNumbers = new string[DeviceIDs.Length];
                    int i = 0;
                    foreach(var dev in DeviceIDs)
                    {
                        MeterIDs[i] = dev.ID;
                        SerialPortNames[i] = dev.SerialPortName;
                        SerialNumbers[i] = dev.SerialNumber;
                        i++;
                    }
                    m_AutodetectionCompleted(MeterIDs, SerialPortNames, SerialNumbers);
                }
            }
            catch (Exception) {
            }
        }

        void OnAutodetectionError(ErrorID Error) {
            try {
                if (m_AutodetectionError != null)
                    m_AutodetectionError(Error);
            }
            catch (Exception) {
            }
        }

        void OnTestCompleted() {
            try {
                if (m_TestCompleted != null)
                    m_TestCompleted();
            }
            catch (Exception) {
            }
        }

        void OnTestError(ErrorID Error) {
            try {
                if (m_TestError != null)
                    m_TestError(Error);
            }
            catch (Exception) {
            }
        }

        void OnGetLastWrittenCellsCompleted(int[] LastWrittenCells) {
            try {
                if (m_GetLastWrittenCellsCompleted != null)
                    m_GetLastWrittenCellsCompleted(LastWrittenCells);
            }
            catch (Exception) {
            }
        }

        void OnGetLastWrittenCellsError(ErrorID Error) {
            try {
                if (m_GetLastWrittenCellsError != null)
                    m_GetLastWrittenCellsError(Error);
            }
            catch (Exception) {
            }
        }

        void OnReadRTCTimeCompleted(long Time) {
            try {
                if (m_ReadRTCTimeCompleted != null)
                    m_ReadRTCTimeCompleted(Time);
            }
            catch (Exception) {
            }
        }

        void OnReadRTCTimeError(ErrorID Error) {
            try {
                if (m_ReadRTCTimeError != null)
                    m_ReadRTCTimeError(Error);
            }
            catch (Exception) {
            }
        }

        void OnWriteRTCTimeCompleted() {
            try {
                if (m_WriteRTCTimeCompleted != null)
                    m_WriteRTCTimeCompleted();
            }
            catch (Exception) {
            }
        }

        void OnWriteRTCTimeError(ErrorID Error) {
            try {
                if (m_WriteRTCTimeError != null)
                    m_WriteRTCTimeError(Error);
            }
            catch (Exception) {
            }
        }

        /* Other methods */
        // Checks if a specified meter ID is valid
        bool IsValidMeterID(int MeterID) {
            // The supported list is rebuilt on every call and searched linearly, so each
            // validation repeats the enum scan and the removals.
            int[] supportedMeters = GetSupportedMeters();
            foreach (int item in supportedMeters) {
                if (item == MeterID)
                    return true;
            }
            return false;
        }

        // Checks if a specified serial port name is valid
        bool IsValidSerialPortName(string SerialPortName) {
            bool result = false;
            string[] serialPortNames;
            try {
                // GetPortNames lists the ports present right now, so a port that disappears after
                // autodetection fails validation. Any exception from the enumeration counts as
                // invalid.
                serialPortNames = SerialPort.GetPortNames();
            }
            catch (Exception) {
                return false;
            }

            foreach (string item in serialPortNames) {
                // Matching is exact and case-sensitive: "com3" does not match "COM3", and a null
                // name never matches.
                if (item == SerialPortName) {
                    result = true;
                    break;
                }
            }

            return result;
        }

        // Returns a byte data array as a string
        string ByteTableToString(byte[] Data)
        {
            if (Data == null)
                return "";
            string result = "";

            // Each byte becomes the char with the same code, with no encoding applied. For
            // example, 0x41 gives 'A' and 0xE9 gives U+00E9. Zero bytes stay in the string as '\0'
            // characters.
            foreach (byte b in Data)
                result += (char)b;

            return result;
        }
    }
}
