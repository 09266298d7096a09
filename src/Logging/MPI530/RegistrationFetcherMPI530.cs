using System;
using Telbetor.Logging.ResultsXmlModel;
using System.Collections.Generic;
using Telbetor.Common.FileSystem;
using Telbetor.Memory;
using static Telbetor.Common.Progress;

namespace Telbetor.Logging.MPI530
{
    /// <summary>
    /// Class fetches data about all registrations and single registration
    /// </summary>
    internal class RegistrationFetcherMPI530 : IRegistrationFetcher, IDataFetcher
    {
        /// <summary>
        /// List of registered data paths list
        /// </summary>
        private string[] m_Paths;
        /// <summary>
        /// Data file providing keys provider
        /// </summary>
        private IFile m_File;
        /// <summary>
        /// Transfers progress steps
        /// </summary>
        private ProgressCallback m_ProgressUpdater;

        /// <summary>
        /// Constructor of the fetcher of registrations
        /// </summary>
        /// <param name="paths">list of registered data paths</param>
        public RegistrationFetcherMPI530(string[] paths, IFile file, ProgressCallback progressUpdater)
        {
            // save name registration list
            m_Paths = paths;
            // The same file and progress callback go to both archive readers, the REGM listing and
            // the MEAS reader.
            m_File = file;
            m_ProgressUpdater = progressUpdater;
        }

        /// <summary>
        /// Gets meta data of all measurements stored in memory
        /// </summary>
        /// <returns>
        /// Structure of all measurements or NULL
        /// </returns>
        public ResultsLoggerMemory FetchLoggerMemory()
        {
            // Calls the archive reader again on every call and caches nothing here.
            // FetchRegistration also calls this, so fetching one registration reads the full
            // listing first.
            return ArchiveReaderREGM.GetLoggerMemoryXmlModel(this.m_Paths, this.m_File, this.m_ProgressUpdater);
        }

        /// <summary>
        /// Gets snapshot or all results for a particular measurement stored in memory
        /// </summary>
        /// <param name="registrationNumber">
        /// Index of measurement obtained from FetchLoggerMemo
        /// </param>
        /// <returns>
        /// Structure of all results for the measurement or NULL 
        /// </returns>
        public ResultsRegistration FetchRegistration(int registrationNumber, int recordNumberFrom, int recordNumberTo)
        {
            //temporary path saved from
            string[] measPaths = null;

            // get all memory logger logger
            ResultsLoggerMemory memory = FetchLoggerMemory();

            // Stays null when the listing could not be read, has no registrations, or the index is
            // at or past its length. Callers must handle a null result.
            ResultsRegistration registration = null;

            // registrationNumber is a zero-based index into the array returned by
            // FetchLoggerMemory.
            if (memory != null && memory.ResultsRegistrations != null 
                && memory.ResultsRegistrations.Length > registrationNumber)
            {
                // Only the paths of the chosen registration, taken from the listing, are passed on
                // to the MEAS reader together with the record range.
                measPaths = memory.ResultsRegistrations[registrationNumber].Paths;
                registration =
                    ArchiveReaderMEAS.GetResultsRegistrationXmlModel(
                        measPaths, this.m_File, this.m_ProgressUpdater, registrationNumber, recordNumberFrom, recordNumberTo);
            }

            return registration;
        }
    }
}
