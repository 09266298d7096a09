/*
 * Builds serial commands for a family of meters keyed by a numeric device ID, and turns their
 * replies into cell counts, settings and XML result entries. Most methods switch on device.ID, or
 * the same ID cast to MeterModel, to pick a byte layout, reply length or decoder. The request then
 * goes out through QueryMeter or, for some IDs, through the data fetchers of the lazily created
 * m_DeviceFactory. The fields m_DeviceFactory, m_SettingsFetcher, m_XmlDocument, m_Timer,
 * m_Timeout and m_Worker are shared across calls, so a factory created while reading the last
 * written cell is reused later by the result generators and by cell counting.
 * QueryMeterWithProgress and ProgressUpdater tie long reads to the background worker's progress
 * and cancellation, while GenerateCellResults_MIC1000 decodes one cell reply by hand into result
 * entries.
 */
using System;
using System.Threading;
using System.IO.Ports;
using System.Management;

using System.Data;
using System.Timers;
using Telbetor.Device;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.MIC2510;
using Telbetor.Memory.MIC30;
using Telbetor.Memory.MPI505;
using Telbetor.Memory.MZC305;
using Telbetor.Memory.Fullwypas.MRU200;
using Telbetor.Memory.Fullwypas.MPI520;
using Telbetor.Memory.Fullwypas.MPI525;
using Telbetor.Memory.MPI502;
using Telbetor.Memory.MRP201;
using Telbetor.Memory.MRU21;
using Telbetor.Memory.PAT80X;
using Telbetor.Settings.PAT80X.MeterConfig;
using Telbetor.Settings.PAT80X.PrinterConfig;
using Telbetor.Settings.PAT80X.Manual;
using Telbetor.Settings.PAT80X.AutoTest;
using Telbetor.Settings.SettingsXmlModel;
using Telbetor.Settings.PAT80X;
using Telbetor.Settings;
using Telbetor.Memory.MICXX00;


namespace Telbetor
{
    public partial class Fetcher : Telbetor.IFetcher
    {
        #region Methods

        /// <summary>
        /// Sends one query and keeps reading whatever arrives, passing each chunk to
        /// readProgressCallback, until the callback reports 100, the timeout expires or the worker
        /// is cancelled. Nothing is returned; the callback is the only consumer of the reply bytes,
        /// so it must accumulate them itself.
        /// </summary>
        void QueryMeterWithProgress(ISerialPort serialPort, byte[] query, int timeout, int delay,
            QueryWithProgress.ReadProgressCallback readProgressCallback, bool showProgress)
        {
            // Optional pause before sending; zero or a negative delay skips it.
            if (delay > 0)
            {
                Thread.Sleep(delay);
            }
            try
            {
                // Clearing stale input first keeps leftovers of an earlier exchange from being fed
                // to the callback; failures here and in the write are ignored, so a dead port just
                // ends in the timeout.
                serialPort.DiscardInBuffer();
            }
            catch (Exception) { }
            try 
            { 
                serialPort.Write(query, 0, query.Length); 
            }
            catch (Exception) { }

            // m_Timeout is cleared here and is the flag the read loop waits on, while m_Timer is
            // armed for timeout milliseconds.
            m_Timer.Interval = timeout;
            m_Timeout = false;
            m_Timer.Start();
            int currentProgress = 0;
            while (!m_Timeout && !m_Worker.CancellationPending)
            {
                try
                {
                    int bytesToRead = serialPort.BytesToRead;
                    if (bytesToRead > 0)
                    {
                        byte[] input = new byte[bytesToRead];
                        serialPort.Read(input, 0, input.Length);
                        // Restarting the timer on every chunk makes the timeout a limit on silence
                        // between chunks rather than on the whole transfer: with a timeout of 500,
                        // a reply arriving in chunks 300 ms apart never times out.
                        m_Timer.Stop();
                        m_Timer.Start();
                        int progress = readProgressCallback.Invoke(input);
                        // Only a higher value is kept and reported, so a callback returning a
                        // lower or repeated percentage raises no progress event.
                        if (progress > currentProgress)
                        {
                            currentProgress = progress;
                            if (showProgress)
                            {
                                m_Worker.ReportProgress(currentProgress);
                            }
                        }
                        // An exact 100 from the callback ends the read at once instead of waiting
                        // for the timeout.
                        if (currentProgress == 100)
                        {
                            m_Timer.Stop();
                            break;
                        }
                    }
                    else
                    {
                        // A short sleep avoids spinning while no bytes are waiting.
                        System.Threading.Thread.Sleep(5);
                    }
                }
                catch (Exception) 
                {
                }
            }
            if (m_Worker.CancellationPending)
            {
                m_Timer.Stop();
                return;
            }
        }

        /// <summary>
        /// Progress callback for long fetches: it reports the percentage to the worker and returns
        /// false once cancellation is requested, telling the caller to stop.
        /// </summary>
        bool ProgressUpdater(int progress)
        {
            m_Worker.ReportProgress(progress);
            return !m_Worker.CancellationPending;
        }

        /// <summary>
        /// Asks the meter which cell was last written in the given bank and returns that number.
        /// The query bytes depend on device.ID; IDs 17, 18, 19 and 26 go through the device factory
        /// instead of a raw query, and ID 44 through the existing factory's MRP201 fetcher.
        /// </summary>
        int GetLastWrittenCell(int bank, DeviceID device, ISerialPort serialPort, string storage)
        {
            byte[] MeterResponse;
            byte[] QueryLastCell;
            bool HasBanks;
            // BankCounts is indexed by ID - 1, so device.ID must be at least 1 and within the
            // table; the flag only decides whether the default query carries a bank byte.
            HasBanks = (MeterParams.BankCounts[device.ID - 1] > 0);
            switch (device.ID)
            {
                case 1:
                case 2:
                    QueryLastCell = Crc.Add(new byte[3] { 0x6F, 0xFC, 0x02 });
                    break;
                case 10:
                case 11:
                case 16:
                case 27:
                case 28:
                    QueryLastCell = Crc.Add(new byte[3] { 0x4F, 0xAA, 0x55 });
                    break;
                case 12:
                    // ID 12 sends the bank number exactly as given.
                    QueryLastCell = Crc.Add(new byte[3] { 0x4F, (byte)bank, 0x00 });
                    break;
                case 13:
                    // ID 13 sends bank + 3 instead, so bank 1 becomes 4.
                    QueryLastCell = Crc.Add(new byte[3] { 0x6F, (byte)(bank + 4 - 1), 0x00 });
                    break;
                case 17:
                case 18:
                case 19:
                case 26:
                    {
                        // Four-byte body whose last byte is overwritten with the bank before the
                        // CRC is appended.
                        byte[] command = new byte[4] { 0x03, 0x4b, 0x6c, 0x00 };
                        command[3] = (byte)bank;
                        QueryLastCell = Crc.Add(command);
                        break;
                    }
                default:
                    if (HasBanks)
                    {
                        // Default body: the bank byte is included only when the model has banks,
                        // giving two bytes before the CRC instead of one.
                        QueryLastCell = Crc.Add(new byte[2] { 0x4F, (byte)bank });
                    }
                    else
                    {
                        QueryLastCell = Crc.Add(new byte[1] { 0x4F });
                    }
                    break;
            }

            // For these IDs the count comes from the factory's cell fetcher. It is cast to a byte
            // and placed in a one-element response so the shared decoding below can read
            // MeterResponse[0]; the cast keeps only the low 8 bits, so 300 would become 44.
            if (device.ID == 26 || device.ID == 17 || device.ID == 18 || device.ID == 19)
            {
                MeterResponse = new byte[1];
                // The lambda binds the device's read timeout, query delay and protocol flag, so
                // the factory only has to pass the port, query, expected lengths and CRC flag.
                Query.SimpleQueryDelegate simpleQuery = (querySerialPort, query, replyBytesExpected, checkAndTrimCRC) => QueryMeter(querySerialPort, query, replyBytesExpected,
                    MeterParams.ReadTimeout, MeterParams.QueryDelay[device.ID - 1], checkAndTrimCRC, MeterParams.DoubleByteProtocol[device.ID - 1]);
                // The factory is created once and kept in m_DeviceFactory; later calls reuse it
                // without checking which model it was built for.
                if (m_DeviceFactory == null)
                {
                    m_DeviceFactory = DeviceSuperFactory.CreateDeviceFactory((MeterModel)device.ID, serialPort, simpleQuery, FullwypasQueryWithProgress);
                }
                MeterResponse[0] = (byte)((ICellDataFetcher)m_DeviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS)).GetLastWrittenCell(bank);
            }
            else
            {
                if (device.ID == 44)
                {
                    // ID 44 returns the fetcher's value directly and needs m_DeviceFactory to have
                    // been set by an earlier call.
                    return ((CellFetcherMRP201)m_DeviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS)).GetLastWrittenCell(bank);
                }
                // The reply length comes from OCommandReplyLength for this model, and the true
                // argument fills the checkAndTrimCRC slot.
                MeterResponse = QueryMeter(serialPort, QueryLastCell, new int[1] { (int)MeterParams.OCommandReplyLength[device.ID - 1] },
                    MeterParams.LastWrittenCellQueryTimeout, MeterParams.QueryDelay[device.ID - 1], true, MeterParams.DoubleByteProtocol[device.ID - 1]);
            }

            int lastWrittenCell = 0;
            // IDs in the first group reply with a 16-bit little-endian count at offset 0, so bytes
            // 0x2C 0x01 give 300; every other ID uses only the first byte.
            switch (device.ID)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 16:
                case 27:
                case 28:
                    lastWrittenCell = LsbBytesToUshort(MeterResponse, 0);
                    break;
                case 5:
                case 7:
                case 13:
                    lastWrittenCell = (int)MeterResponse[0];
                    break;
                case 17:
                case 19:
                case 26:
                    lastWrittenCell = (int)MeterResponse[0];
                    break;
                case 15:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 29:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                    lastWrittenCell = (int)MeterResponse[0];
                    break;
                case 18:
                case 30:
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                    lastWrittenCell = (int)MeterResponse[0];
                    break;
                default:
                    lastWrittenCell = (int)MeterResponse[0];
                    break;
            }
            return lastWrittenCell;
        }

        /// <summary>
        /// Overload without a port, for PAT800 and PAT805 read from a source path, where the count
        /// comes from the existing factory's cell fetcher. Any other model, or a null or empty
        /// SourcePath, returns 0.
        /// </summary>
        int GetLastWrittenCell(int bank, DeviceID device)
        {
            switch ((MeterModel)device.ID)
            {
                case MeterModel.PAT800:
                case MeterModel.PAT805:
                    if (device.SourcePath != null && device.SourcePath != string.Empty)
                    {
                        return ((ICellDataFetcher)m_DeviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS)).GetLastWrittenCell(bank);
                    }
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Reads the logger's last written record for IDs 7, 14 and 25 from a 22-byte reply. Any
        /// other ID throws FetchException with INVALIDPARAMETERS before a query is sent.
        /// </summary>
        int GetLoggerLastWrittenCell(DeviceID device, ISerialPort port)
        {
            byte[] MeterResponse;
            int ResponseLength = 22;
            byte[] Query;
            switch (device.ID)
            {
                case 7:
                case 14:
                case 25:
                    Query = Crc.Add(new byte[2] { 0x6A, 0x6E });	//'j', 'n'
                    break;
                default:
                    throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            MeterResponse = QueryMeter(port, Query, new int[] { ResponseLength }, MeterParams.LastWrittenCellQueryTimeout,
                MeterParams.QueryDelay[device.ID - 1], true, MeterParams.DoubleByteProtocol[device.ID - 1]);


            int LastWrittenCell = 0;
            switch (device.ID)
            {
                case 7:
                case 14:
                case 25:
                    // Big-endian 16-bit value at offset 6, so bytes 0x01 0x2C give 300; 0xFFFF is
                    // treated as nothing written and returned as 0.
                    LastWrittenCell = MsbBytesToUshort(MeterResponse, 6);
                    if (LastWrittenCell == 0xFFFF)
                    {
                        LastWrittenCell = 0x0000;
                    }
                    break;
                default:
                    throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            return LastWrittenCell;
        }

        /// <summary>
        /// Builds the version query. The variant for the ID group 17, 18, 19 and 26 carries an
        /// extra leading byte before the same command byte, and Crc.Add appends the checksum in
        /// both cases.
        /// </summary>
        byte[] GetVCommand(bool fullwypasMeter)
        {
            if (fullwypasMeter)
            {
                byte[] command = new byte[] { 0x01, 0x56 };
                return Crc.Add(command);
            }
            else
            {
                byte[] command = new byte[] { 0x56 }; //86.0.V
                return Crc.Add(command);
            }
        }

        /// <summary>
        /// Maps a meter ID to the variant. 0 and every ID outside 17, 18, 19 and 26 get the
        /// single-byte form, so the early return for 0 gives the same result as the default branch.
        /// </summary>
        byte[] GetVCommand(int MeterID)
        {
            if (MeterID == 0)
            {
                return GetVCommand(false);
            }
            switch (MeterID)
            {
                case 17:
                case 18:
                case 19:
                case 26:
                    return GetVCommand(true);
                default:
                    return GetVCommand(false);
            }
        }

        /// <summary>
        /// Builds the cell read query for models decoded by hand; the three layouts differ only in
        /// how bank and cell are packed into single bytes. Fetcher-based models and unlisted ones
        /// get null, so callers must not send the result for them.
        /// </summary>
        byte[] GetDCommand(int bank, int cell, MeterModel model)
        {
            byte[] query = null;

            switch (model)
            {
                case MeterModel.MIC1000:
                case MeterModel.MIC2500:
                case MeterModel.MIC5000:
                case MeterModel.MIE500:
                case MeterModel.MRP120:
                case MeterModel.MRP200:
                case MeterModel.MRU101:
                case MeterModel.MZC30X:
                case MeterModel.MRU103:
                case MeterModel.MRU105:
                case MeterModel.MRU106:
                    // Cell as 16-bit little-endian with the bank ignored, so cell 300 gives 0x2C
                    // then 0x01.
                    query = Crc.Add(new byte[3] { 0x44, (byte)cell, (byte)(cell >> 8) });//'D',data[CellLo], data[CellHi]
                    break;
                case MeterModel.MMR600:
                case MeterModel.MMR610:
                case MeterModel.MZC310S:
                case MeterModel.MMR620:
                case MeterModel.MMR630:
                    // Bank byte, then only the low byte of the cell; cells above 255 wrap.
                    query = Crc.Add(new byte[3] { 0x44, (byte)bank, (byte)cell }); //'D',data[Bank], data[CellLo]
                    break;
                case MeterModel.MIC2505:
                case MeterModel.MIC2510:
                case MeterModel.MIC30:
                    // The same two fields in the opposite order: low byte of the cell first, then
                    // the bank.
                    query = Crc.Add(new byte[3] { 0x44, (byte)cell, (byte)bank });//'D',data[CellLo], data[Bank]
                    break;
                case MeterModel.MZC303E:
                    // Bank and cell are folded into one number with the top bit set, then sent
                    // little-endian. Bank 2, cell 5 gives 32768 + 200 + 5 = 32973 = 0x80CD, sent
                    // as 0xCD 0x80; the value stays unique only while the cell is below 100.
                    int CellHalf = 32768 + 100 * bank + cell;
                    query = Crc.Add(new byte[3] { 0x44, (byte)CellHalf, (byte)((CellHalf >> 8)) });//'D',CellHalf L, CellHalf H 
                    break;
                case MeterModel.MPI510:
                case MeterModel.MPI511:
                case MeterModel.MPI505:
                case MeterModel.MRU200:
                case MeterModel.MPI520:
                case MeterModel.MPI525:
                case MeterModel.MPI530:
                case MeterModel.PQM701:
                case MeterModel.MPI508:
                case MeterModel.MRU120:
                    query = null;
                    break;
                default:
                    break;
            }
            return query;
        }

        /// <summary>
        /// Time read query, defined only for IDs 34 and 35; every other ID returns null.
        /// </summary>
        byte[] GetReadRTCTimeCommand(int MeterID)
        {
            byte[] cmd = null;

            switch (MeterID)
            {
                case 34:
                case 35:
                    cmd = Crc.Add(new byte[1] { 0x54 }); //84.0.T
                    break;
                default:
                    return null;
            }

            return cmd;
        }

        /// <summary>
        /// Builds the clock-set query for IDs 34 and 35 from Time, which TimeResult.GetDateTime
        /// turns into a DateTime; other IDs return null.
        /// </summary>
        byte[] GetWriteRTCTimeCommand(int MeterID, long Time)
        {
            byte[] cmd = null;
            switch (MeterID)
            {
                case 34:
                case 35:
                    System.DateTime dateTime = Telbetor.Memory.ResultsXmlModel.TimeResult.GetDateTime(Time);
                    // Six one-byte fields follow the command: the year as an offset from 1980,
                    // then month, day, hour, minute and second. A year 30 past 1980 is sent as 30,
                    // and the offset must stay within 0 to 255 to fit a byte.
                    cmd = Crc.Add(new byte[7]{ 0x74,     //116.0.t
                                                (byte)(dateTime.Year - 1980),
                                                (byte)dateTime.Month,
                                                (byte)dateTime.Day,
                                                (byte)dateTime.Hour,
                                                (byte)dateTime.Minute,
                                                (byte)dateTime.Second });
                    break;
                default:
                    return null;
            }
            return cmd;
        }

        /// <summary>
        /// Reads settings from a PAT800 or PAT805 and writes them into m_SettingXmlDocument; other
        /// models do nothing.
        /// </summary>
        void GenerateSettings(DeviceID device, Query.SimpleQueryDelegate query, ISerialPort serialPort)
        {
            MeterModel model = (MeterModel)device.ID;
            switch (model)
            {
                case MeterModel.PAT800:
                case MeterModel.PAT805:
                    ITreeNode tree = null;
                    if (query != null && serialPort != null)
                    {
                        // The cached fetcher is reused only when it is already the PAT80X type;
                        // otherwise it is replaced by a new one bound to this port, query and
                        // device.
                        if (m_SettingsFetcher == null || m_SettingsFetcher.GetType() != typeof(SettingFetcherPAT80X))
                        {
                            m_SettingsFetcher = new SettingFetcherPAT80X(serialPort, query, device);
                        }
                        tree = m_SettingsFetcher.FetchSettings();
                    }
                    // Called even when query or port is null, in which case the generator receives
                    // a null tree.
                    SettingsXmlGeneratorPAT80X.GenerateSettings_PAT80X(m_SettingXmlDocument, tree);
                    return;
            }
        }

        /// <summary>
        /// Writes settings from the XML file at m_XmlFilePath to a PAT800 or PAT805; other models
        /// do nothing.
        /// </summary>
        void StoreSettings(DeviceID device, Query.SimpleQueryDelegate query, ISerialPort serialPort)
        {
            MeterModel model = (MeterModel)device.ID;
            switch (model)
            {
                case MeterModel.PAT800:
                case MeterModel.PAT805:
                    SettingSet printerSettingSet, meterSettingSet;
                    SettingClass manualSettingClass;
                    SettingSequenceSet autotestSequenceSet;
                    // The file is split into printer, meter, manual and autotest parts, and each
                    // part is converted into its own tree node below.
                    SettingsXmlParserPAT80X.ParseSettingsFromXmlFile(m_XmlFilePath, out printerSettingSet, out meterSettingSet, out manualSettingClass, out autotestSequenceSet);
                    SettingStorerPAT80X settingStorer = new SettingStorerPAT80X(serialPort, query, device);
                    ITreeNode printerSettingsNode = SettingXmlModelToPAT80XPrinterConfigConverter.Convert(printerSettingSet);
                    ITreeNode meterSettingsNode = SettingXmlModelToPAT80XMeterConfigConverter.Convert(meterSettingSet);
                    ITreeNode manualSettingsNode = SettingXmlModelToPAT80XManualConverter.Convert(manualSettingClass);
                    ITreeNode autotestSettingsNode = SettingXmlModelToPAT80XAutoTestConverter.Convert(autotestSequenceSet);
                    // Children go in the order printer, meter, manual, autotest under one root,
                    // and the storer receives that whole tree in a single call.
                    ITreeNode settingsTree = new TreeNode(new ITreeNode[] { printerSettingsNode, meterSettingsNode, manualSettingsNode, autotestSettingsNode }, "Meter settings");
                    if (!settingStorer.StoreSettings(settingsTree))
                    {
                    }
                    return;
            }
        }

        /// <summary>
        /// Decodes one cell into m_XmlDocument, chosen by model. Older models are queried here
        /// through serialPort by local decoders. The rest go to static generators that read via
        /// m_DeviceFactory, so the factory must already exist. An unlisted model adds nothing.
        /// </summary>
        void GenerateCellResults(int bank, int cell, DeviceID device, Query.SimpleQueryDelegate query, ISerialPort serialPort)
        {
            MeterModel model = (MeterModel)device.ID;
            switch (model)
            {
                case MeterModel.MIC1000:
                    GenerateCellResults_MIC1000(cell, serialPort);
                    return;
                case MeterModel.MIC2500:
                    GenerateCellResults_MIC2500(cell, serialPort);
                    return;
                case MeterModel.MIC2510:
                    ResultsGeneratorMIC2510.GenerateCellResults_MIC2510(bank, cell, device, m_XmlDocument, m_DeviceFactory);
                    return;
                case MeterModel.MIC30:
                    ResultsGeneratorMIC30.GenerateCellResults_MIC30(bank, cell, device, m_XmlDocument, m_DeviceFactory);
                    return;
                case MeterModel.MIC5000:
                    GenerateCellResults_MIC5000(cell, serialPort);
                    return;
                case MeterModel.MRP200:
                    GenerateCellResults_MRP200(cell, serialPort);
                    return;
                case MeterModel.MRU101:
                case MeterModel.MRU105:
                    GenerateCellResults_MRU101(cell, serialPort);
                    return;
                case MeterModel.MMR600:
                case MeterModel.MMR610:
                case MeterModel.MMR620:
                case MeterModel.MMR630:
                    GenerateCellResults_MMR6X0(bank, cell, serialPort, model);
                    return;
                case MeterModel.MZC30X:
                    GenerateCellResults_MZC30X(bank, cell, serialPort, model);
                    return;
                case MeterModel.MZC303E:
                    GenerateCellResults_MZC30X(bank, cell, serialPort, model);
                    return;
                case MeterModel.MPI510:
                case MeterModel.MPI511:
                case MeterModel.MPI508:
                    GenerateCellResults_MPI51X(bank, cell, serialPort, model);
                    return;
                case MeterModel.MIE500:
                    GenerateCellResults_MIE500(cell, serialPort);
                    return;
                case MeterModel.MRP120:
                    GenerateCellResults_MRP120(cell, serialPort);
                    return;
                case MeterModel.MZC310S:
                    GenerateCellResults_MZC310S(bank, cell, serialPort);
                    return;
                case MeterModel.MPI505:
                    ResultsGeneratorMPI505.GenerateCellResults_MPI505(bank, cell, device, m_XmlDocument, m_DeviceFactory);
                    return;
                case MeterModel.MZC305:
                case MeterModel.MZC306:
                    ResultsGeneratorMZC305.GenerateCellResults_MZC305(bank, cell, device, m_XmlDocument, m_DeviceFactory);
                    return;
                case MeterModel.MRU103:
                case MeterModel.MRU106:
                    GenerateCellResults_MRU103(cell, serialPort);
                    return;
                case MeterModel.MRU200:
                case MeterModel.MRU120:
                    // These generators also receive the count of non-empty cells in the requested
                    // ranges, which GetWholeCellsToFetchCount recomputes on each call.
                    ResultsGeneratorMRU200.GenerateCellResults_MRUXX0(bank, cell, this.GetWholeCellsToFetchCount(), device, m_XmlDocument, m_DeviceFactory);
                    return;
                case MeterModel.MPI520:
                    ResultsGeneratorMPI520.GenerateCellResults_MPI520(bank, cell, this.GetWholeCellsToFetchCount(), device, m_XmlDocument, m_DeviceFactory);
                    return;
                case MeterModel.MPI525:
                    ResultsGeneratorMPI525.GenerateCellResults_MPI525(bank, cell, this.GetWholeCellsToFetchCount(), device, m_XmlDocument, m_DeviceFactory);
                    return;
                case MeterModel.MPI502:
                case MeterModel.MZC304:
                    ResultsGeneratorMPI502.GenerateCellResults_MPI502(bank, cell, device, m_XmlDocument, m_DeviceFactory);
                    return;
                case MeterModel.MRP201:
                    ResultsGeneratorMRP201.GenerateCellResults_MRP201(bank, cell, device, m_XmlDocument, m_DeviceFactory);
                    return;
                case MeterModel.MRU21:
                    ResultsGeneratorMRU21.GenerateCellResults_MRU21(bank, cell, device, m_XmlDocument, m_DeviceFactory);
                    return;
                case MeterModel.PAT800:
                case MeterModel.PAT805:
                    ResultsGeneratorPAT80X.GenerateCellResults_PAT80X(bank, cell, device, m_XmlDocument, m_DeviceFactory);
                    return;
            }
        }

        /// <summary>
        /// Overload without a port, for PAT800 and PAT805 only; other models add nothing.
        /// </summary>
        void GenerateCellResults(int bank, int cell, DeviceID device)
        {
            MeterModel model = (MeterModel)device.ID;
            switch (model)
            {
                case MeterModel.PAT800:
                case MeterModel.PAT805:
                    ResultsGeneratorPAT80X.GenerateCellResults_PAT80X(bank, cell, device, m_XmlDocument, m_DeviceFactory);
                    return;
            }

        }

        #endregion



        /// <summary>
        /// Counts non-empty cells across every range in m_CellsToFetchList, with both ends
        /// inclusive, asking the factory's cell fetcher about each cell. A range of 1 to 3 with
        /// cell 2 empty gives 2, and a null or empty list gives 0 without touching the factory.
        /// </summary>
        int GetWholeCellsToFetchCount()
        {
            int wholeCellsToFetchCount = 0;
            if (this.m_CellsToFetchList != null && m_CellsToFetchList.Count > 0)
            {
                foreach (FetchRangeItem range in m_CellsToFetchList)
                {
                    for (int cell = range.CellFrom; cell <= range.CellTo; cell++)
                    {
                        if (!((ICellDataFetcher)m_DeviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS)).IsEmpty(range.Bank, cell))
                        {
                            wholeCellsToFetchCount++;
                        }
                    }
                }
            }
            return wholeCellsToFetchCount;
        }



        /// <summary>
        /// Reads one MIC1000 cell and appends its results. The reply may be 3, 25 or 26 bytes long
        /// as requested, and a single 0xFF byte means an empty cell.
        /// </summary>
        void GenerateCellResults_MIC1000(int cell, ISerialPort serialPort)
        {
            // The delay is the shorter MIC1000/2500 one when the previous cell was empty, and the
            // device's normal query delay otherwise.
            byte[] MeterResponse = QueryMeter(serialPort, GetDCommand(0, cell, MeterModel.MIC1000), new int[] { 3, 25, 26 },
                    MeterParams.ReadTimeout, m_SuppressExtraDelay ? MeterParams.MIC10002500ShorterQueryDelay : MeterParams.QueryDelay[0], true, MeterParams.DoubleByteProtocol[0]);
            // An empty-cell reply is remembered so the next query uses the shorter delay; any
            // other reply restores the normal one.
            if (MeterResponse.Length == 1 && MeterResponse[0] == 0xFF)
            {
                m_SuppressExtraDelay = true;
            }
            else
            {
                m_SuppressExtraDelay = false;
            }
            int addShort = 0;
            // A one-byte reply other than 0xFF is unexpected, and a longer reply starting with
            // 0xFF is also treated as empty.
            if (MeterResponse.Length == 1 && MeterResponse[0] != 0xFF)
            {
                m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
            }
            else if (MeterResponse[0] == 0xFF)
            {
                m_XmlDocument.AddCellComment("Empty cell");
            }
            else
            {
                NumericResultFormat result;
                ResultID resultID = ResultID.EMPTY;
                // Bit 0x80 of the first byte is the cable flag. The first byte then selects the
                // result set: 0x00 or 0x80 gives the R ISO set, and 0x01 or 0x81 gives the R set.
                bool cabel = (MeterResponse[0] & 0x0080) != 0;
                bool HiLE = false;
                bool[] IsValid = new bool[3] { false, false, false };
                float[] AbResult = new float[2];
                ushort[] Ti = new ushort[3]{ 0, 0, 0 };
                ushort UNominal = 0;
                bool hasNominalVoltage = false;
                if (MeterResponse[0] == 0x00 || MeterResponse[0] == 0x80)
                {
                    resultID = ResultID.EMPTY;
                    // In a 23-byte reply T3 is a single byte at offset 6, so every later field
                    // starts one byte earlier (addShort = 1); the voltage float, for example, is
                    // read at offset 7 instead of 8.
                    if (MeterResponse.Length == 23)
                    {
                        Ti[2] = (ushort)MeterResponse[6];
                        addShort = 1;
                    }
                    else
                    {
                        // In longer replies, byte 1 holds the nominal voltage in tens of volts
                        // when it is 5 or more, so 50 gives a UNominal of 500.
                        if (MeterResponse[1] >= 5)
                        {
                            hasNominalVoltage = true;
                        }
                        Ti[2] = LsbBytesToUshort(MeterResponse, 6);
                    }
                    Ti[0] = LsbBytesToUshort(MeterResponse, 2);
                    Ti[1] = LsbBytesToUshort(MeterResponse, 4);
                    // The voltage, then three resistance floats at 4-byte steps, all
                    // little-endian; a negative voltage is clamped to 0.
                    float MeasuredVoltage = LsbBytesToFloat(MeterResponse, (int)(8 - addShort));
                    float[] RisoResult = new float[] { 
                        LsbBytesToFloat(MeterResponse, (int)(12-addShort)),
                        LsbBytesToFloat(MeterResponse,(int)(16-addShort)), 
                        LsbBytesToFloat(MeterResponse,(int)(20-addShort))};
                    if (MeasuredVoltage < 0)
                    {
                        MeasuredVoltage = 0;
                    }
                    if(hasNominalVoltage)
                    {
                        UNominal = (ushort)(MeterResponse[1] * 10);
                        float ver = 0;
                        try
                        {
                            System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
                            nfi.NumberDecimalSeparator = ".";
                            // The first four characters of the software version, parsed with '.'
                            // as the separator, pick the HiLE rule; if parsing fails, 1.08 is
                            // assumed, which selects the newer rule.
                            ver = Convert.ToSingle(m_MeterSoftwareVersion.Substring(0, 4), nfi);
                        }
                        catch (Exception)
                        {
                            ver = 1.08f;
                        }
                        // Before 1.08, HiLE is set when the voltage is outside ±10% of nominal
                        // (450 to 550 V for 500 V); from 1.08 on, the lower limit is the nominal
                        // value itself (500 to 550 V).
                        if (ver < 1.08f)
                        {
                            if (MeasuredVoltage < UNominal*0.9f || MeasuredVoltage > UNominal*1.1f)
                                HiLE = true;
                        }
                        else
                        {
                            if (MeasuredVoltage < UNominal || MeasuredVoltage > (UNominal * 1.1f))
                                HiLE = true;
                        }

                    }
                    // A first resistance of exactly -2 also sets HiLE.
                    if (RisoResult[0] == -2f)
                    {
                        HiLE = true;
                    }
                    m_XmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO"));
                    m_XmlDocument.AddLogicalResult(new TextWithSubscripts("HiLE"), (HiLE ? "YES" : "NO"), "YES", "NO", null, (int)ResultID.MIC1000_RISO_HILE);
                    m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Cable"), (cabel ? "YES" : "NO"), "YES", "NO", null, (int)ResultID.MIC1000_RISO_CABLE);
                    if (hasNominalVoltage)
                    {
                        m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "NOM"), UNominal, "V", UNominal.ToString(), "V", 1, (int)ResultID.MIC1000_RISO_UNOM);
                    }
                    result = ResultFormater.FormatMIC(MICXX00Ranges.MIC1000UisoRanges, MeasuredVoltage);
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), MeasuredVoltage, "V", result.Value, result.Unit, result.Multiplicity, (int)ResultID.MIC1000_RISO_UISO);
                    // When HiLE is set, every per-reading loop below is skipped, so only HiLE,
                    // Cable, the nominal voltage and the measured voltage are recorded.
                    for (int i = 0; i < RisoResult.Length && !HiLE; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                resultID = ResultID.MIC1000_RISO_R1;
                                break;
                            case 1:
                                resultID = ResultID.MIC1000_RISO_R2;
                                break;
                            case 2:
                                resultID = ResultID.MIC1000_RISO_R3;
                                break;
                        }

                        // The marker -1 is stored as OFL with value 0, and positive values are
                        // formatted by range. Other negatives become an error entry, while exactly
                        // 0 adds nothing and leaves IsValid false.
                        if (RisoResult[i] == -1f)
                        {
                            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), 0f, "Ω", "OFL", "", 1, (int)resultID);
                            RisoResult[i] = 0f;
                            IsValid[i] = true;
                        }
                        else if (RisoResult[i] > 0f)
                        {
                            result = ResultFormater.FormatMIC(MICXX00Ranges.MIC1000RisoRanges, RisoResult[i]);
                            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), RisoResult[i], "Ω", result.Value, result.Unit, result.Multiplicity, (int)resultID);
                            IsValid[i] = true;
                        }
                        else if (RisoResult[i] < 0f)
                        {
                            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), RisoResult[i], "Ω", "error", "unknown", 0, (int)resultID);
                        }
                    }

                    // Times from 1 to MICxxxxTmax seconds are added, 0 adds nothing, and larger
                    // values give an error entry. This loop overwrites IsValid from the resistance
                    // loop, so the ratios below depend on the times.
                    for (int i = 0; i < Ti.Length && !HiLE; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                resultID = ResultID.MIC1000_RISO_T1;
                                break;
                            case 1:
                                resultID = ResultID.MIC1000_RISO_T2;
                                break;
                            case 2:
                                resultID = ResultID.MIC1000_RISO_T3;
                                break;
                        }

                        if (Ti[i] > 0 && Ti[i] <= MeterParams.MICxxxxTmax)
                        {
                            m_XmlDocument.AddNumericResult(new TextWithSubscripts("T", Convert.ToString(i + 1)), Ti[i], "s", Ti[i].ToString(), "s", 1, (int)resultID);
                            IsValid[i] = true;
                        }
                        else if (Ti[i] == 0)
                        {
                            IsValid[i] = false;
                        }
                        else
                        {
                            m_XmlDocument.AddNumericResult(new TextWithSubscripts("T", Convert.ToString(i + 1)), (int)Ti[i], "s", "error", "s", 1, (int)resultID);
                            IsValid[i] = false;
                        }
                    }
                    for (int i = 0; i < AbResult.Length && !HiLE; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                resultID = ResultID.MIC1000_RISO_AB1;
                                break;
                            case 1:
                                resultID = ResultID.MIC1000_RISO_AB2;
                                break;
                        }

                        // Ratio of consecutive resistances, with an invalid side counting as 0, so
                        // R1 = 100 and R2 = 200 give Ab1 = 2. A zero divisor yields infinity or
                        // NaN, which the check below drops, as it drops zero.
                        AbResult[i] = (IsValid[i + 1] ? RisoResult[i + 1] : 0) / (IsValid[i] ? RisoResult[i] : 0);
                        if (AbResult[i] > 0 && !float.IsInfinity(AbResult[i]) && !float.IsNaN(AbResult[i]))
                        {
                            result = ResultFormater.FormatMIC(MICXX00Ranges.MIC1000AbRanges, AbResult[i]);
                            m_XmlDocument.AddNumericResult(new TextWithSubscripts("Ab", Convert.ToString(i + 1)), AbResult[i], "", (result.Value), (result.Unit), (result.Multiplicity), (int)resultID);
                        }
                    }
                }
                else if (MeterResponse[0] == 0x01 || MeterResponse[0] == (0x80 | 0x01))
                {
                    float MergeResistanceResult;
                    // The resistance float sits at offset 11 in a 23-byte reply and at 12
                    // otherwise; a negative value is clamped to 0.
                    if (MeterResponse.Length == 23)
                    {
                        MergeResistanceResult = LsbBytesToFloat(MeterResponse, 11);
                    }
                    else
                    {
                        MergeResistanceResult = LsbBytesToFloat(MeterResponse, 12);
                    }
                    if (MergeResistanceResult < 0)
                    {
                        MergeResistanceResult = 0;
                    }
                    m_XmlDocument.AddResultSet(new TextWithSubscripts("R", null));
                    result = ResultFormater.FormatMIC(MICXX00Ranges.MIC1000RRanges, MergeResistanceResult);
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", null), MergeResistanceResult, "Ω", result.Value, result.Unit, result.Multiplicity, (int)ResultID.MIC1000_R_R);
                }
                else
                {
                    // Any other first byte is reported as an unexpected response.
                    m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                }
            }
        }
    }
}
