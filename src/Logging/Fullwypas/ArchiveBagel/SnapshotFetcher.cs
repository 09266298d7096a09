/*
 * Fetches snapshot memory and single snapshot models from an archive, returning null whenever the
 * archive reports no snapshots. The constructor stores the archive, the reader and a progress
 * callback.
 */
using Telbetor.Common;
using static Telbetor.Common.Progress;
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Logging.Fullwypas.ArchiveBagel
{
    internal class SnapshotFetcher : ISnapshotFetcher, IDataFetcher
    {
        private Bagel m_Bagel;
        private IArchiveReaderMEAS m_ArchiveReaderMEAS;
        private ProgressCallback m_ProgressUpdater;

        public SnapshotFetcher(Bagel bagel, IArchiveReaderMEAS archiveReaderMEAS, ProgressCallback progressUpdater)
        {
            m_Bagel = bagel;
            m_ArchiveReaderMEAS = archiveReaderMEAS;
            m_ProgressUpdater = progressUpdater;
        }

        public ResultsSnapshotMemory FetchSnapshotMemory()
        {
            if (m_Bagel.SnapshotsCount > 0)
            {
                return ArchiveReaderBagel.GetSnapshotMemoryXmlModel(m_Bagel, m_ArchiveReaderMEAS, m_ProgressUpdater);
            }
            return null;
        }

        public ResultsSnapshot FetchSnapshot(int snapshotNumber)
        {
            ResultsSnapshot resultsSnapshot = null;
            // The number must also be below the count: with 3 snapshots, numbers 0 to 2 are read
            // and 3 returns null.
            if (m_Bagel.SnapshotsCount > 0 && snapshotNumber < m_Bagel.SnapshotsCount)
            {
                // Unlike the memory fetch, no progress callback is passed for a single snapshot.
                resultsSnapshot = m_ArchiveReaderMEAS.GetResultsSnapshotXmlModel(m_Bagel, snapshotNumber);
            }
            return resultsSnapshot;
        }

        public int SnapshotsCount
        {
            // Read from the archive on every call, so it follows any change to the archive.
            get { return m_Bagel.SnapshotsCount; }
        }
    }
}
