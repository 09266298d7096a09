/*
 * Fetches logger memory and registration result models from an archive, but only when the archive
 * reports at least one log; otherwise each fetch returns null without touching the reader. The
 * constructor stores the archive, the reader and a progress callback, and every later fetch passes
 * them on to the reader.
 */
using Telbetor.Common;
using static Telbetor.Common.Progress;
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Logging.Fullwypas.ArchiveBagel
{
    internal class RegistrationFetcher : IRegistrationFetcher, IDataFetcher
    {
        private Bagel m_Bagel;
        private IArchiveReaderMEAS m_ArchiveReaderMEAS;
        private ProgressCallback m_ProgressUpdater;

        public RegistrationFetcher(Bagel bagel, IArchiveReaderMEAS archiveReaderMEAS, ProgressCallback progressUpdater)
        {
            m_Bagel = bagel;
            m_ArchiveReaderMEAS = archiveReaderMEAS;
            m_ProgressUpdater = progressUpdater;
        }

        public ResultsLoggerMemory FetchLoggerMemory()
        {
            // A count of zero or less skips the reader entirely, so callers must handle a null
            // result.
            if (m_Bagel.LoggsCount > 0)
            {
                return ArchiveReaderBagel.GetLoggerMemoryXmlModel(m_Bagel, m_ArchiveReaderMEAS, m_ProgressUpdater);
            }
            return null;
        }

        public ResultsRegistration FetchRegistration(int registrationNumber)
        {
            ResultsRegistration resultsRegistration = null;
            if (m_Bagel.LoggsCount > 0)
            {
                // The progress callback goes to the reader so it can report progress while
                // building the whole registration.
                resultsRegistration = m_ArchiveReaderMEAS.GetResultsRegistrationXmlModel(m_Bagel,  m_ProgressUpdater,
                    registrationNumber);
            }
            return resultsRegistration;
        }

        /// <summary>
        /// The record bounds are passed through unchanged; this method does no range or ordering
        /// check on them.
        /// </summary>
        public ResultsRegistration FetchRegistration(int registrationNumber, int recordNumberFrom, int recordNumberTo)
        {
            ResultsRegistration resultsRegistration = null;
            if (m_Bagel.LoggsCount > 0)
            {
                resultsRegistration = m_ArchiveReaderMEAS.GetResultsRegistrationXmlModel(m_Bagel,  m_ProgressUpdater,
                    registrationNumber, recordNumberFrom, recordNumberTo);
            }
            return resultsRegistration;
        }
    }
}
