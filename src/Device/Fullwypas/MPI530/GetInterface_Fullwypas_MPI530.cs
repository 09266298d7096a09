/*
 * Holds the MPI530 minimum firmware version and the serial-port factory that builds MPI530
 * fetchers, storers and retrievers. The constructor refuses a known version below the minimum.
 * Fetchers and storers are chosen by memory type and, for tree memory, by firmware version.
 * Versions above "1.08" use raw dataflash page access with a root element; older ones use file and
 * directory access over the four B partitions. Logger and snapshot fetchers share one Bagel, read
 * from "A0:/" on first use.
 */
using System;
using Telbetor.Common;
using static Telbetor.Common.Progress;
using Telbetor.Common.FileSystem;
using Telbetor.Common.FileSystem.SDS;
using Telbetor.Common.FileSystem.FileSystemSerialAccess;

namespace Telbetor.Device.Fullwypas.MPI530
{
    class MPI530Constraints
    {
        /// <summary>
        /// Compared as text with String.Compare, so "1.06" is below the minimum and "1.07" or
        /// "1.10" are not.
        /// </summary>
        public const string     MinimalFirmwareVersion = "1.07";
    }

    #region MPI530 - SERIAL PORT FACTORY

    class MPI530SerialFactory : FullwypasDeviceFactory, IDeviceFactory
    {
        protected DeviceID m_DeviceID;
        
        protected FullwypasRawDOSBlockAccess                                                m_RawArea;
        protected FullwypasRawDataFlashPageAccess                                           m_TreeRawArea;
        protected Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement     m_RawTreeRoot;
        protected Logging.Fullwypas.ArchiveBagel.Bagel                                      m_Bagel;
        protected IDirectory                                                                m_Directory;

        protected IDataFetcher                                                              m_DataFetcher;
        protected IDataStorer                                                               m_DataStorer;

        protected ProgressCallback                                                          m_ProgressCallback;

        public MPI530SerialFactory(DeviceID deviceID, ISerialPort serialPort, Query.SimpleQueryDelegate query, QueryWithCallback.QueryDelegateWithCallback queryWithCallback, ProgressCallback progressCallback)
            : base(20, serialPort, query, queryWithCallback, 18)
        {
            // A null deviceID skips the check, and so does an empty version, so the check applies
            // only when a version is known. For example, "1.05" throws FetchException with
            // FIRMWAREUPGRADEREQUIRED before any access object is built.
            if( deviceID != null )
            {
                if ((deviceID.SoftwareVersion != string.Empty) && string.Compare(deviceID.SoftwareVersion, MPI530Constraints.MinimalFirmwareVersion) < 0)
                {
                    throw new FetchException(ErrorID.FIRMWAREUPGRADEREQUIRED);
                }
            }

            m_DeviceID = deviceID;

            m_SerialPath = "A0:/Serial/Serial.arch";

            // The directory, raw block and raw page access objects all wrap the inherited
            // m_SerialAccessCommand. The directory and m_File serve the file-based tree access
            // used by older firmware.
            m_Directory = new Telbetor.Common.FileSystem.FileSystemSerialAccess.FullwypasDirectory(m_SerialAccessCommand);
            m_RawArea = new FullwypasRawDOSBlockAccess(m_SerialAccessCommand);
            m_TreeRawArea = new FullwypasRawDataFlashPageAccess(m_SerialAccessCommand);

            m_ProgressCallback = progressCallback;
        }

        #region IDEVICE FACTORY INTERFACE

        /// <summary>
        /// LOGGER gives a RegistrationFetcher and SNAPSHOT gives a SnapshotFetcher, both over the
        /// shared Bagel. TREE depends on the firmware version, SETTINGS reads "A0:/", and other
        /// types return null.
        /// </summary>
        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            string[] paths = GetPartitionsPaths(memoryType);
            if (memoryType == MemoryType.LOGGER)
            {
                if (m_DataFetcher == null || !(m_DataFetcher is Logging.Fullwypas.ArchiveBagel.RegistrationFetcher))
                {
                    // Only the first logger partition is passed on, so the Bagel is read from
                    // "A0:/".
                    string[] pathsOfMids = new string[] { paths[0] };
                    m_DataFetcher = new Logging.Fullwypas.ArchiveBagel.RegistrationFetcher(GetBagel(pathsOfMids, memoryType),
                                                                                           new Logging.Fullwypas.MPI530.ArchiveReaderMEAS(),
                                                                                           m_ProgressCallback);
                }

                return m_DataFetcher;
            }
            else if (memoryType == MemoryType.SNAPSHOT)
            {
                // Switching between LOGGER and SNAPSHOT rebuilds the fetcher but keeps the cached
                // Bagel.
                if (m_DataFetcher == null || !(m_DataFetcher is Logging.Fullwypas.ArchiveBagel.SnapshotFetcher))
                {
                    string[] pathsOfMids = new string[] { paths[0] };
                    m_DataFetcher = new Logging.Fullwypas.ArchiveBagel.SnapshotFetcher(GetBagel(pathsOfMids, memoryType),
                                                                                       new Logging.Fullwypas.MPI530.ArchiveReaderMEAS(),
                                                                                       m_ProgressCallback);
                }

                return m_DataFetcher;
            }
            else if (memoryType == MemoryType.TREE)
            {
                // Compared as text: "1.09" and "1.10" take the raw path, and "1.08" and older take
                // the file path. A null m_DeviceID also takes the file path, with an empty
                // version.
                if (m_DeviceID != null && m_DeviceID.SoftwareVersion.CompareTo("1.08") > 0)
                {
                    // A new root element is read on every call and handed only to this fetcher.
                    Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement RawTreeMemoryRootElement = new Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement(m_DeviceID.SoftwareVersion,
                                                                                                                                                                                              paths[0],
                                                                                                                                                                                              m_TreeRawArea,
                                                                                                                                                                                              m_ProgressCallback);
                    // Replaces whatever the slot held, including an earlier raw tree fetcher, so
                    // this branch never reuses the cache.
                    m_DataFetcher = new Memory.Fullwypas.MPI530.ResultsRawTreeMemoryFetcherMPI530((MeterModel)m_DeviceID.ID,
                                                                                                   m_DeviceID.SoftwareVersion,
                                                                                                   paths[0],
                                                                                                   m_TreeRawArea,
                                                                                                   RawTreeMemoryRootElement,
                                                                                                   m_ProgressCallback);
                }
                else
                {
                    if (m_DataFetcher == null || !(m_DataFetcher is Memory.Fullwypas.MPI530.ResultsTreeMemoryFetcherMPI530))
                    {
                        // Gets all four B partition paths together with m_File and m_Directory,
                        // whereas the raw path uses only "B0:/".
                        m_DataFetcher = new Memory.Fullwypas.MPI530.ResultsTreeMemoryFetcherMPI530(m_DeviceID != null ? m_DeviceID.SoftwareVersion : string.Empty,
                                                                                                   paths,
                                                                                                   m_File,
                                                                                                   m_Directory,
                                                                                                   m_ProgressCallback);
                    }
                }

                return m_DataFetcher;
            }
            else if (memoryType == MemoryType.SETTINGS)
            {
                if (m_DataFetcher == null || !(m_DataFetcher is Settings.Fullwypas.MPI530.SettingFetcherMPI530))
                {
                    // Passes an empty version string when no device ID was given.
                    m_DataFetcher = new Settings.Fullwypas.MPI530.SettingFetcherMPI530(m_DeviceID != null ? m_DeviceID.SoftwareVersion : string.Empty,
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

        public IDataStorer GetDataStorer(MemoryType memoryType)
        {
            string[] paths = GetPartitionsPaths(memoryType);

            if (memoryType == MemoryType.TREE)
            {
                // Same version split as GetDataFetcher, so the fetcher and storer for one device
                // use the same tree format.
                if (m_DeviceID != null && m_DeviceID.SoftwareVersion.CompareTo("1.08") > 0)
                {
                    // A root element separate from the fetcher's, read fresh for each storer
                    // build.
                    Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement RawTreeMemoryRootElement = new Memory.Fullwypas.ArchiveReadersRawTreeMemory.RawTreeMemoryRootElement(m_DeviceID.SoftwareVersion,
                                                                                                                                                                                              paths[0],
                                                                                                                                                                                              m_TreeRawArea,
                                                                                                                                                                                              m_ProgressCallback);
                    m_DataStorer = new Memory.Fullwypas.MPI530.ResultsRawTreeMemoryStorerMPI530((MeterModel)m_DeviceID.ID,
                                                                                                 m_DeviceID.SoftwareVersion,
                                                                                                 paths[0],
                                                                                                 m_TreeRawArea,
                                                                                                 RawTreeMemoryRootElement,
                                                                                                 m_ProgressCallback);
                }
                else
                {
                    if (m_DataStorer == null || !(m_DataStorer is Memory.Fullwypas.MPI530.ResultsTreeMemoryStorerMPI530))
                    {
                        // Like the file-based fetcher, it works over all four B partitions through
                        // m_File and m_Directory.
                        m_DataStorer = new Memory.Fullwypas.MPI530.ResultsTreeMemoryStorerMPI530(m_DeviceID != null ? m_DeviceID.SoftwareVersion : string.Empty,
                                                                                                 paths,
                                                                                                 m_File,
                                                                                                 m_Directory,
                                                                                                 m_ProgressCallback);
                    }
                }

                return m_DataStorer;
            }
            else if (memoryType == MemoryType.SETTINGS)
            {
                // Rebuilt when the slot is empty or holds a tree storer.
                if (m_DataStorer == null || !(m_DataStorer is Settings.Fullwypas.MPI530.SettingStorerMPI530))
                {
                    m_DataStorer = new Settings.Fullwypas.MPI530.SettingStorerMPI530(m_DeviceID != null ? m_DeviceID.SoftwareVersion : string.Empty,
                                                                                     paths[0],
                                                                                     m_File,
                                                                                     m_ProgressCallback);
                }

                return m_DataStorer;
            }

            // LOGGER and SNAPSHOT have no storer and return null, as unknown types do.
            return null;
        }

        /// <summary>
        /// Created once with the inherited file access and "A0:/Serial/Serial.arch", then cached.
        /// </summary>
        public override ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            if (m_SerialNumberRetreiver == null)
            {
                m_SerialNumberRetreiver = new MPI530COMSerialNumberRetriever(m_File, m_SerialPath);
            }

            return m_SerialNumberRetreiver;
        }

        public override IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            if (m_FirmwareVersionRetriever == null)
            {
                // Built on first use. The command bytes 1 and 'V' get a CRC appended by Crc.Add,
                // and the reply format is taken from MeterParams.VersionReplyFormats at index
                // m_MeterID - 1.
                byte[] readFirmwareVersionCommand = new byte[] { 1, (byte)'V' };

                readFirmwareVersionCommand = Crc.Add(readFirmwareVersionCommand);

                // This retriever throws FIRMWAREUPGRADEREQUIRED when the device reports a version
                // below the minimum, so the version is checked even when the constructor received
                // none.
                m_FirmwareVersionRetriever = new MPI530COMFirmwareVersionRetriever(m_SerialPort,
                                                                                    m_Query,
                                                                                    readFirmwareVersionCommand,
                                                                                    m_FirmwareVersionReplyExpectedLength,
                                                                                    MeterParams.VersionReplyFormats[m_MeterID - 1]);
            }

            return m_FirmwareVersionRetriever;
        }

        #endregion

        /// <summary>
        /// On the first call it reads metadata from paths[0] through m_File and builds the Bagel on
        /// the raw block area. Later calls return the cached Bagel, whatever arguments are passed.
        /// </summary>
        protected Logging.Fullwypas.ArchiveBagel.Bagel GetBagel(string[] paths, MemoryType memoryType)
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
        /// Fixed drive letters: A for settings, logger and snapshot, and B for tree. Other types
        /// return null, and callers index the array only in branches where it is set.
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
                default:
                    break;
            }

            return PathsForMids;
        }
    }
    #endregion
}
