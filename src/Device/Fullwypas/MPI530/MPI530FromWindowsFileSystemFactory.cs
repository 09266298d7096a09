/*
 * Builds data fetchers that read MPI-530 memory images stored as a directory tree on a Windows
 * file system. The configured root path is scanned for subdirectories, and each one is treated as
 * a partition. The sorted list of their paths is handed to a fetcher chosen by memory type. One
 * cached fetcher field is reused while repeated requests ask for the same memory type and is
 * replaced when the type changes. Serial number and firmware version retrieval both throw an
 * exception.
 */
namespace Telbetor.Device.Fullwypas.MPI530
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Common;
    using Telbetor.Common.FileSystem;
    using Telbetor.Common.FileSystem.Windows;
    using static Telbetor.Common.Progress;
    using Logging.MPI530;
    using Memory.Fullwypas.MPI530;

    /// <summary>
    /// Factory producing factory-flyweights for MPI-530.
    /// Serialization from Windows file system.
    /// </summary>
    internal class MPI530FromWindowsFileSystemFactory : IDeviceFactory
    {
        /// <summary>
        /// Root directory whose immediate subdirectories are read as partitions.
        /// </summary>
        protected string m_Path;
        /// <summary>
        /// Holds only the most recently created fetcher. Asking for another memory type replaces
        /// it, so a caller that kept the older reference keeps a separate instance.
        /// </summary>
        protected IDataFetcher m_DataFetcher;
        protected ProgressCallback m_ProgressUpdater;

        /// <summary>
        /// Initializes a new instance of the <see cref="MPI530FromWindowsFileSystemFactory"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="progressUpdater">The progress updater.</param>
        public MPI530FromWindowsFileSystemFactory(string path, ProgressCallback progressUpdater)
        {
            m_Path = path;
            m_ProgressUpdater = progressUpdater;
        }

        #region IDeviceFactory Members

        /// <summary>
        /// Gets data fetcher for reading various data from device.
        /// </summary>
        /// <param name="memoryType">Type of the memory.</param>
        /// <returns></returns>
        public IDataFetcher GetDataFetcher(MemoryType memoryType)
        {
            // The partition list is rebuilt on every call, even when the cached fetcher is
            // returned and the list goes unused.
            string[] partitionsPaths = GetPartitionsPaths(m_Path);
            if (memoryType == MemoryType.LOGGER)
            {
                // The type check makes the cache one entry deep: requesting LOGGER, then SNAPSHOT,
                // then LOGGER again creates three fetchers.
                if (m_DataFetcher == null || !(m_DataFetcher is RegistrationFetcherMPI530))
                {
                    m_DataFetcher = new RegistrationFetcherMPI530(partitionsPaths, new WindowsFile(), m_ProgressUpdater);
                }
                return m_DataFetcher;
            }
            else if (memoryType == MemoryType.SNAPSHOT)
            {
                if (m_DataFetcher == null || !(m_DataFetcher is SnapshotFetcherMPI530))
                {
                    m_DataFetcher = new SnapshotFetcherMPI530(partitionsPaths, new WindowsFile(), m_ProgressUpdater);
                }
                return m_DataFetcher;
            }
            else if (memoryType == MemoryType.TREE)
            {
                if (m_DataFetcher == null || !(m_DataFetcher is ResultsTreeMemoryFetcherMPI530))
                {
                    m_DataFetcher = new ResultsTreeMemoryFetcherMPI530(partitionsPaths, new WindowsFile(), m_ProgressUpdater);
                }
                return m_DataFetcher;
            }
            // Any other memory type yields null and leaves the cached fetcher unchanged.
            return null;
        }

        /// <summary>
        /// Gets retreiver of serial number of device.
        /// </summary>
        /// <returns></returns>
        public ISerialNumberRetreiver GetSerialNumberRetriever()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        public IFirmwareVersionRetriever GetFirmwareVersionRetriever()
        {
            throw new System.Exception("The method or operation is not implemented.");
        }

        #endregion

        /// <summary>
        /// Lists the entries directly under the root path, keeps only directories and returns their
        /// full paths with a trailing separator. The list is sorted with the default string
        /// comparison, so partition order does not depend on the order in which entries are
        /// enumerated.
        /// </summary>
        protected virtual string[] GetPartitionsPaths(string rootPath)
        {
            WindowsDirectory d = new WindowsDirectory();
            d.RootDirectory = m_Path;
            Entry[] entries = d.GetFileSystemEntries(m_Path);
            List<string> lst = new List<string>();
            foreach (Entry entry in entries)
            {
                if (entry.Type == EntryType.Directory)
                {
                    // For example, with root "C:\dump" and an entry path "P1", Path.Combine plus
                    // the separator gives "C:\dump\P1\". If an entry path is absolute,
                    // Path.Combine returns it unchanged.
                    lst.Add(Path.Combine(m_Path, entry.Path) + Path.DirectorySeparatorChar);
                }
            }
            lst.Sort();
            return lst.ToArray();
        }
    }
}
