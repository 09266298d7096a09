/*
 * Builds the MIC10k1 objects that read and write device memory, for two routes: through an SDS
 * disc that the PC sees as mass storage, and over a serial port using the command channel and file
 * access inherited from FullwypasDeviceFactory. Each factory keeps one fetcher and one storer in
 * fields and checks the cached object's class before building a new one. Each also lazily creates
 * a Bagel archive reader over the first logger partition and a raw tree root element for its tree
 * fetchers and storers. A tree fetcher combines the raw tree memory with a RegistrationFetcher
 * over that Bagel. Partition paths are a drive letter, a partition number and ":/". The two USB
 * retrievers return values recorded in the SDS identity, and only while the detector still reports
 * that device as connected.
 */
using System;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Common.FileSystem.SDS;
using static Telbetor.Common.Progress;

namespace Telbetor.Device.Fullwypas.MIC10k1
{
    #region MIC10k1 - SDS FACTORY

    /// <summary>
    /// This class is the factory for MICx0 devices.
    /// It enables access for the microcontroller of the MIC-x0
    /// from the PC by connecting an SDS disc to it.
    /// </summary>
    class MIC10k1FromUSBMassStorageFactory : IDeviceFactory
    {
        /// <summary>
        /// Identity of the connected SDS disc. It supplies the software version and the ID that is
        /// cast to MeterModel. It also supplies the Discs string, whose first character is the
        /// logger and settings drive letter and whose second character is the tree drive letter.
        /// </summary>
        protected SDSDeviceID                                                               m_SDSDeviceID;
        /// <summary>
        /// One cache slot for all memory types, so asking for SETTINGS after TREE replaces the tree
        /// fetcher, and the next TREE request builds a new one.
        /// </summary>
        protected IDataFetcher                                                              m_DataFetcher;
        /// <summary>
        /// Single slot for storers, with the same replacement rule as m_DataFetcher.
        /// </summary>
        protected IDataStorer                                                               m_DataStorer;
        /// <summary>
        /// Built once by GetBagel and kept for the factory's lifetime, so later tree fetchers reuse
        /// the metadata read the first time.
        /// </summary>
        protected Logging.Fullwypas.ArchiveBagel.Bagel                                      m_Bagel;
        /// <summary>
        /// Passed to the next tree fetcher or storer that is built. It is cleared after a storer is
        /// built, so a later build gets a new root element.
        /// </summary>
        protected Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement     m_RawTreeRoot;
        /// <summary>
        /// Created on first use by GetRawDataFlashPageAccess. The same instance goes to the root
        /// element and to every tree fetcher and storer of this factory.
        /// </summary>
        protected SDSRawDataflashPageAccess                                                 m_TreeRawArea;
        protected ProgressCallback                                                          m_ProgressUpdater;

        /// <summary>
        /// Only stores the identity and the callback; nothing touches the disc until a getter is
        /// called.
        /// </summary>
        public MIC10k1FromUSBMassStorageFactory(SDSDeviceID sdsDeviceID, ProgressCallback progressUpdater)
        {
            m_SDSDeviceID = sdsDeviceID;
            m_ProgressUpdater = progressUpdater;
        }

        #region IDEVICE FACTORY INTERFACE

        /// <summary>
        /// Returns the fetcher for memoryType. LOGGER throws FetchException with
        /// FUNCTIONNOTSUPPORTED, TREE and SETTINGS return a cached or new fetcher, and any other
        /// type returns null.
        /// </summary>
        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // Computed before the type checks, but only the SETTINGS branch reads it. There it
            // holds one path, e.g. Discs starting "EF" gives {"E0:/"}.
            string[] Paths = GetPartitionsPaths(memoryType);

            if (memoryType == MemoryType.LOGGER)
            {
                throw new FetchException(ErrorID.FUNCTIONNOTSUPPORTED);
            }
            else if (memoryType == MemoryType.TREE)
            {
                // A cached tree fetcher is returned as is; an empty slot, or a settings fetcher in
                // the slot, causes a rebuild.
                if (m_DataFetcher == null || !(m_DataFetcher is Memory.Fullwypas.MIC10k1.ResultsRawTreeMemoryFetcherMIC10k1))
                {
                    // Reuses a root element left by an earlier fetcher build. After GetDataStorer
                    // has built a tree storer the field is null, and a new root element is read.
                    if (m_RawTreeRoot == null)
                    {
                        m_RawTreeRoot = new Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement(m_SDSDeviceID.SoftwareVersion,
                                                                                                                   GetRawTreePartitionPath(),
                                                                                                                   GetRawDataFlashPageAccess(),
                                                                                                                   m_ProgressUpdater);
                    }

                    // GetPartitionsPaths(LOGGER) yields four paths, but GetBagel reads only the
                    // first, e.g. "E0:/" for Discs "EF". On later builds the cached Bagel is
                    // returned and the paths are ignored.
                    Logging.Fullwypas.ArchiveBagel.RegistrationFetcher MERSfetcher = new Logging.Fullwypas.ArchiveBagel.RegistrationFetcher(GetBagel(GetPartitionsPaths(MemoryType.LOGGER)), 
                                                                                                                                                      new Logging.Fullwypas.MIC10k1.ArchiveReaderMEAS(), 
                                                                                                                                                      m_ProgressUpdater);
                    // The path comes from GetRawTreePartitionPath, e.g. "F0:/" for Discs "EF". The
                    // page access object is the same one the root element was given.
                    m_DataFetcher = new Memory.Fullwypas.MIC10k1.ResultsRawTreeMemoryFetcherMIC10k1((MeterModel)m_SDSDeviceID.ID,
                                                                                                    m_SDSDeviceID.SoftwareVersion,
                                                                                                    GetRawTreePartitionPath(),
                                                                                                    GetRawDataFlashPageAccess(),
                                                                                                    m_RawTreeRoot,
                                                                                                    MERSfetcher,
                                                                                                    m_ProgressUpdater);
                        
                }

                return m_DataFetcher;
            }
            else if (memoryType == MemoryType.SETTINGS)
            {
                // Rebuilt when the slot is empty or holds a tree fetcher.
                if (m_DataFetcher == null || !(m_DataFetcher is Settings.Fullwypas.MIC10k1.SettingFetcherMIC10k1))
	            {
                    // Reads settings from the single SETTINGS path, with a fresh SDSFile for each
                    // build.
                    m_DataFetcher = new Settings.Fullwypas.MIC10k1.SettingFetcherMIC10k1(m_SDSDeviceID.SoftwareVersion,
                                                                                         Paths[0],
                                                                                         new SDSFile(),
                                                                                         m_ProgressUpdater);
                }

                return m_DataFetcher;
            }
            else
            {
                // Covers SNAPSHOT and any other type, so callers must handle a null fetcher.
                return null;
            }
        }

        /// <summary>
        /// Returns a storer for TREE or SETTINGS. LOGGER, SNAPSHOT and other types return null
        /// here, rather than throwing as GetDataFetcher does for LOGGER.
        /// </summary>
        public IDataStorer GetDataStorer(MemoryType memoryType)
        {
            string[] Paths = GetPartitionsPaths(memoryType);

            if (memoryType == MemoryType.TREE)
            {
                // A cached tree storer is reused; otherwise a new one is built.
                if (m_DataStorer == null || !(m_DataStorer is Memory.Fullwypas.MIC10k1.ResultsRawTreeMemoryStorerMIC10k1))
                {
                    // When a tree fetcher was built earlier, the root element it received is still
                    // in the field and is passed to this storer as well.
                    if (m_RawTreeRoot == null)
                    {
                        m_RawTreeRoot = new Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement(m_SDSDeviceID.SoftwareVersion,
                                                                                                                   GetRawTreePartitionPath(),
                                                                                                                   GetRawDataFlashPageAccess(),
                                                                                                                   m_ProgressUpdater);
                    }

                    m_DataStorer = new Memory.Fullwypas.MIC10k1.ResultsRawTreeMemoryStorerMIC10k1((MeterModel)m_SDSDeviceID.ID,
                                                                                                   m_SDSDeviceID.SoftwareVersion,
                                                                                                   GetRawTreePartitionPath(),
                                                                                                   GetRawDataFlashPageAccess(),
                                                                                                   m_RawTreeRoot,
                                                                                                   m_ProgressUpdater);
                    // The storer keeps its own reference; only the factory's field is cleared, so
                    // the next tree fetcher or storer build reads a new root element.
                    m_RawTreeRoot = null; // let go of RawTreeMemoryRootElement because they should not be the same with storer and fetcher
                }

                return m_DataStorer;
            }
            else if (memoryType == MemoryType.SETTINGS)
            {
                if (m_DataStorer == null || !(m_DataStorer is Settings.Fullwypas.MIC10k1.SettingFetcherMIC10k1))
                {
                    // Writes settings to the single SETTINGS path, with a fresh SDSFile.
                    m_DataStorer = new Settings.Fullwypas.MIC10k1.SettingStorerMIC10k1(m_SDSDeviceID.SoftwareVersion,
                                                                                       Paths[0],
                                                                                       new SDSFile(),
                                                                                       m_ProgressUpdater);
                }

                return m_DataStorer;
            }

            return null;
        }

        /// <summary>
        /// Creates a new retriever on every call; it holds only the SDS identity.
        /// </summary>
        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            return new MIC10k1USBSerialNumberRetriever(m_SDSDeviceID);
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            return new MIC10k1USBFirmwareVersionRetriever(m_SDSDeviceID);
        }

        #endregion

        #region PRIVATE FUNCTIONS
        
        /// <summary>
        /// TREE takes the second character of Discs; LOGGER, SNAPSHOT and SETTINGS take the first.
        /// SETTINGS gets one path for partition 0, and the others get partitions 0 to 3. Example:
        /// Discs "EF" with TREE gives "F0:/", "F1:/", "F2:/", "F3:/". Other memory types return
        /// null. For TREE, Discs must hold at least two characters, or Substring throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected string[] GetPartitionsPaths(MemoryType memoryType)
        {
            string firstLetter = string.Empty;
            if (memoryType == MemoryType.TREE)
            {
                firstLetter = m_SDSDeviceID.Discs.Substring(1, 1);
            }
            else if ((memoryType == MemoryType.LOGGER) ||
                     (memoryType == MemoryType.SNAPSHOT) ||
                     (memoryType == MemoryType.SETTINGS))
            {
                firstLetter = m_SDSDeviceID.Discs.Substring(0, 1);
            }

            string[] PathsForMids = null;
            switch (memoryType)
            {
                case MemoryType.SETTINGS:
                    PathsForMids = new string[] { firstLetter + "0:/" };
                    break;
                case MemoryType.LOGGER:
                case MemoryType.SNAPSHOT:
                    PathsForMids = new string[] { firstLetter + "0:/", firstLetter + "1:/", firstLetter + "2:/", firstLetter + "3:/" };
                    break;
                case MemoryType.TREE:
                    PathsForMids = new string[] { firstLetter + "0:/", firstLetter + "1:/", firstLetter + "2:/", firstLetter + "3:/" };
                    break;
            }

            return PathsForMids;
        }

        /// <summary>
        /// On the first call it reads the Bagel metadata from paths[0] through a new SDSFile, then
        /// builds the Bagel over raw DOS block access at that same path. Later calls return the
        /// cached Bagel, whatever paths are passed.
        /// </summary>
        protected Logging.Fullwypas.ArchiveBagel.Bagel GetBagel(string[] paths)
        {
            if (m_Bagel == null)
            {
                Logging.Fullwypas.ArchiveBagel.BagelMetadataRawStruct bagelMetadata = new Logging.Fullwypas.ArchiveBagel.BagelMetadataRawStruct();

                // 1. get metadata
                Logging.Fullwypas.ArchiveBagel.ArchiveReaderBagel.GetBagelMetadata(paths[0],
                                                                                    new SDSFile(),
                                                                                    m_ProgressUpdater,
                                                                                    out bagelMetadata);

                // 2. deal with the bagel file
                m_Bagel = new Logging.Fullwypas.ArchiveBagel.Bagel(new SDSRawDOSBlockAccess(), bagelMetadata, paths[0]);
            }

            return m_Bagel;
        }

        /// <summary>
        /// Gives the same value as the first TREE path from GetPartitionsPaths.
        /// </summary>
        protected string GetRawTreePartitionPath()
        {
            return m_SDSDeviceID.Discs.Substring(1, 1) + "0:/";
        }

        /// <summary>
        /// Lazily creates one page access object, so all tree readers and writers of this factory
        /// share the same instance.
        /// </summary>
        protected SDSRawDataflashPageAccess GetRawDataFlashPageAccess()
        {
            if (m_TreeRawArea == null)
            {
                m_TreeRawArea = new SDSRawDataflashPageAccess();
            }

            return m_TreeRawArea;
        }

        #endregion

        /// <summary>
        /// Not provided for this device; any call throws.
        /// </summary>
        public ICellResultsGenerator GetCellResultsGenerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
    #endregion

    #region MIC10k1 - SERIAL PORT FACTORY

    /// <summary>
    /// Serial-port form of the factory. It uses fixed drive letters, A for settings and logger and
    /// B for tree. Its file, directory and raw access objects are built on the base class's serial
    /// access command.
    /// </summary>
    class MIC10k1SerialFactory : FullwypasDeviceFactory, IDeviceFactory
    {
        protected DeviceID                                                              m_DeviceID;
        
        /// <summary>
        /// Raw DOS block access that GetBagel uses to build the Bagel.
        /// </summary>
        protected Telbetor.Common.FileSystem.FileSystemSerialAccess.FullwypasRawDOSBlockAccess       m_RawArea;
        /// <summary>
        /// Raw dataflash page access, shared by the root element and every tree fetcher and storer.
        /// </summary>
        protected Telbetor.Common.FileSystem.FileSystemSerialAccess.FullwypasRawDataFlashPageAccess  m_TreeRawArea;
        protected Logging.Fullwypas.ArchiveBagel.Bagel                                      m_Bagel;
        protected Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement     m_RawTreeRoot;
        protected IDirectory                                                                m_Directory;

        protected IDataFetcher                                                              m_DataFetcher;
        protected IDataStorer                                                               m_DataStorer;

        protected ProgressCallback                                                          m_ProgressCallback;

        /// <summary>
        /// The three access objects built here wrap m_SerialAccessCommand, which is inherited from
        /// the base class, so they all send through the same command channel.
        /// </summary>
        public MIC10k1SerialFactory(DeviceID deviceID, ISerialPort serialPort, Query.SimpleQueryDelegate query, QueryWithCallback.QueryDelegateWithCallback queryWithCallback, ProgressCallback progressCallback)
            : base(40, serialPort, query, queryWithCallback, 18)
        {
            m_DeviceID = deviceID;

            // Inherited field, read by GetSerialNumberRetriever.
            m_SerialPath = "A0:/Serial/Serial.arch";

            m_Directory = new Telbetor.Common.FileSystem.FileSystemSerialAccess.FullwypasDirectory(m_SerialAccessCommand);
            m_RawArea = new Telbetor.Common.FileSystem.FileSystemSerialAccess.FullwypasRawDOSBlockAccess(m_SerialAccessCommand);
            m_TreeRawArea = new Telbetor.Common.FileSystem.FileSystemSerialAccess.FullwypasRawDataFlashPageAccess(m_SerialAccessCommand);

            m_ProgressCallback = progressCallback;
        }

        #region IDEVICE FACTORY INTERFACE

        /// <summary>
        /// Same branching as the SDS factory's GetDataFetcher. Here the tree path is "B0:/", and
        /// file access goes through the inherited m_File.
        /// </summary>
        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // For TREE this is "B0:/" to "B3:/", of which only paths[0] is used below.
            string[] paths = GetPartitionsPaths(memoryType);

            if (memoryType == MemoryType.LOGGER)
            {
                throw new FetchException(ErrorID.FUNCTIONNOTSUPPORTED);
            }
            else if (memoryType == MemoryType.TREE)
            {
                if (m_DataFetcher == null || !(m_DataFetcher is Memory.Fullwypas.MIC10k1.ResultsRawTreeMemoryFetcherMIC10k1))
                {
                    // Reuses a root element from an earlier fetcher build; a storer build clears
                    // it.
                    if (m_RawTreeRoot == null)
                    {
                        m_RawTreeRoot = new Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement(m_DeviceID.SoftwareVersion,
                                                                                                                   paths[0],
                                                                                                                   m_TreeRawArea,
                                                                                                                   m_ProgressCallback);
                    }
                    // Reads "A0:/", the first LOGGER path, on the first build only, because
                    // GetBagel caches the Bagel.
                    Logging.Fullwypas.ArchiveBagel.RegistrationFetcher MERSfetcher = new Logging.Fullwypas.ArchiveBagel.RegistrationFetcher(GetBagel(GetPartitionsPaths(MemoryType.LOGGER)),
                                                                                                                                            new Logging.Fullwypas.MIC10k1.ArchiveReaderMEAS(),
                                                                                                                                            m_ProgressCallback);

                    m_DataFetcher = new Memory.Fullwypas.MIC10k1.ResultsRawTreeMemoryFetcherMIC10k1((MeterModel)m_DeviceID.ID,
                                                                                                    m_DeviceID.SoftwareVersion,
                                                                                                    paths[0],
                                                                                                    m_TreeRawArea,
                                                                                                    m_RawTreeRoot,
                                                                                                    MERSfetcher,
                                                                                                    m_ProgressCallback);
                        
                }

                return m_DataFetcher;
            }
            else if (memoryType == MemoryType.SETTINGS)
            {
                // Rebuilt when the slot is empty or holds a tree fetcher.
                if (m_DataFetcher == null || !(m_DataFetcher is Settings.Fullwypas.MIC10k1.SettingFetcherMIC10k1))
	            {
                    m_DataFetcher = new Settings.Fullwypas.MIC10k1.SettingFetcherMIC10k1(m_DeviceID.SoftwareVersion,
                                                                                         paths[0],
                                                                                         m_File,
                                                                                         m_ProgressCallback);
                }

                return m_DataFetcher;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Storers exist only for TREE and SETTINGS; other types, LOGGER included, return null.
        /// </summary>
        public IDataStorer GetDataStorer(MemoryType memoryType)
        {
            string[] paths = GetPartitionsPaths(memoryType);

            if (memoryType == MemoryType.TREE)
            {
                if (m_DataStorer == null || !(m_DataStorer is Memory.Fullwypas.MIC10k1.ResultsRawTreeMemoryStorerMIC10k1))
                {
                    if (m_RawTreeRoot == null)
                    {
                        m_RawTreeRoot = new Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement(m_DeviceID.SoftwareVersion,
                                                                                                                   paths[0],
                                                                                                                   m_TreeRawArea,
                                                                                                                   m_ProgressCallback);
                    }

                    m_DataStorer = new Memory.Fullwypas.MIC10k1.ResultsRawTreeMemoryStorerMIC10k1((MeterModel)m_DeviceID.ID,
                                                                                                   m_DeviceID.SoftwareVersion,
                                                                                                   paths[0],
                                                                                                   m_TreeRawArea,
                                                                                                   m_RawTreeRoot,
                                                                                                   m_ProgressCallback);
                    // As in the SDS factory, the next tree fetcher or storer build reads a new
                    // root element.
                    m_RawTreeRoot = null; // let go of RawTreeMemoryRootElement because they should not be the same with storer and fetcher
                }

                return m_DataStorer;
            }
            else if (memoryType == MemoryType.SETTINGS)
            {
                if (m_DataStorer == null || !(m_DataStorer is Settings.Fullwypas.MIC10k1.SettingFetcherMIC10k1))
                {
                    // Writes settings to "A0:/" through the inherited m_File.
                    m_DataStorer = new Settings.Fullwypas.MIC10k1.SettingStorerMIC10k1(m_DeviceID.SoftwareVersion,
                                                                                       paths[0],
                                                                                       m_File,
                                                                                       m_ProgressCallback);
                }

                return m_DataStorer;
            }

            return null;
        }

        /// <summary>
        /// Built once with the inherited file access and "A0:/Serial/Serial.arch", then cached in
        /// the inherited field.
        /// </summary>
        public override ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                m_SerialNumberRetreiver = new MIC10k1COMSerialNumberRetriever(m_File, m_SerialPath);
            }

            return m_SerialNumberRetreiver;
        }

        /// <summary>
        /// There is no MIC10k1-specific firmware query; the base class supplies the retriever.
        /// </summary>
        public override IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            return base.GetFirmwareVersionRetriever();
        }

        #endregion

        /// <summary>
        /// Same caching as the SDS factory's GetBagel, but metadata is read through m_File and the
        /// Bagel is built on the serial raw area.
        /// </summary>
        protected Logging.Fullwypas.ArchiveBagel.Bagel GetBagel(string[] paths)
        {
            if (m_Bagel == null)
            {
                Logging.Fullwypas.ArchiveBagel.BagelMetadataRawStruct bagelMetadata = new Logging.Fullwypas.ArchiveBagel.BagelMetadataRawStruct();

                // 1. get metadata
                Logging.Fullwypas.ArchiveBagel.ArchiveReaderBagel.GetBagelMetadata(paths[0],
                                                                                   m_File,
                                                                                   m_ProgressCallback,
                                                                                   out bagelMetadata);

                // 2. deal with the bagel file
                m_Bagel = new Logging.Fullwypas.ArchiveBagel.Bagel(m_RawArea, bagelMetadata, paths[0]);
            }

            return m_Bagel;
        }

        /// <summary>
        /// Not provided for this device; any call throws.
        /// </summary>
        public ICellResultsGenerator GetCellResultsGenerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Fixed letters, unlike the SDS factory. SETTINGS gives "A0:/", LOGGER and SNAPSHOT give
        /// "A0:/" to "A3:/", and TREE gives "B0:/" to "B3:/".
        /// </summary>
        protected string[] GetPartitionsPaths(MemoryType memoryType)
        {
            string[] PathsForMids = null;

            switch (memoryType)
            {
                case MemoryType.SETTINGS:
                    PathsForMids = new string[] { "A0:/" };
                    break;
                case MemoryType.LOGGER:
                case MemoryType.SNAPSHOT:
                    PathsForMids = new string[] { "A0:/", "A1:/", "A2:/", "A3:/" };
                    break;
                case MemoryType.TREE:
                    PathsForMids = new string[] { "B0:/", "B1:/", "B2:/", "B3:/" };
                    break;
                // Other types give null. Callers index the array only in the TREE, SETTINGS and
                // LOGGER branches, where it is set.
                default:
                    break;
            }

            return PathsForMids;
        }
    }
    #endregion

    /// <summary>
    /// Reports the firmware version recorded in the SDS identity, not one read from the device. It
    /// returns it only if the identity exists and the detector, given code 58, confirms that the
    /// device with that serial number, connection and version is connected; otherwise it returns
    /// null.
    /// </summary>
    class MIC10k1USBFirmwareVersionRetriever : IFirmwareVersionRetriever
    {
        protected SDSDeviceID m_SDSDeviceID;

        public MIC10k1USBFirmwareVersionRetriever(Telbetor.Common.FileSystem.SDS.SDSDeviceID sdsDeviceID)
        {
            m_SDSDeviceID = sdsDeviceID;
        }

        public string RetrieveFirmwareVersion()
        {
            if ((m_SDSDeviceID != null) && (SDSDeviceDetector.IsSDSDeviceConnected(58,
                                                                   m_SDSDeviceID.SerialNumber,
                                                                   m_SDSDeviceID.Connection,
                                                                   m_SDSDeviceID.SoftwareVersion)))
            {
                return m_SDSDeviceID.SoftwareVersion;
            }
            
            return null;
        }
    }

    /// <summary>
    /// Uses the same connection check as the firmware retriever. It returns the identity's serial
    /// number, or null when the identity is missing or the device is not found.
    /// </summary>
    class MIC10k1USBSerialNumberRetriever : ISerialNumberRetreiver
    {
        protected SDSDeviceID m_SDSDeviceID;

        public MIC10k1USBSerialNumberRetriever(Telbetor.Common.FileSystem.SDS.SDSDeviceID sdsDeviceID)
        {
            m_SDSDeviceID = sdsDeviceID;
        }

        public string RetrieveSerialNumber()
        {
            SDSDeviceID sdsID = m_SDSDeviceID;
            if ((sdsID != null) && (SDSDeviceDetector.IsSDSDeviceConnected(58,
                                                                   m_SDSDeviceID.SerialNumber,
                                                                   m_SDSDeviceID.Connection,
                                                                   m_SDSDeviceID.SoftwareVersion)))
            {
                return sdsID.SerialNumber;
            }

            return null;
        }
    }
}
