/*
 * Implements ISnapshotFetcher for the MPI530 by handing the stored paths, file access and progress
 * callback to ArchiveReaderREGS and ArchiveReaderMEAS. FetchSnapshotMemory reads the whole
 * snapshot list. FetchSnapshot reads that list again on each call and loads one entry through the
 * paths stored in it.
 */
using Telbetor.Common.FileSystem;
using Telbetor.Logging.ResultsXmlModel;
using static Telbetor.Common.Progress;

namespace Telbetor.Logging.MPI530
{
    class SnapshotFetcherMPI530 : ISnapshotFetcher
    {
        private string[] m_Paths;
        private IFile m_File;
        private ProgressCallback m_ProgressUpdater;

        public SnapshotFetcherMPI530(string[] paths, IFile file, ProgressCallback progressUpdater)
        {

            m_Paths = paths;
            m_File = file;
            m_ProgressUpdater = progressUpdater;
        }

        public ResultsXmlModel.ResultsSnapshotMemory FetchSnapshotMemory()
        {
            ResultsXmlModel.ResultsSnapshotMemory snapshotMemory = ArchiveReaderREGS.GetSnapshotMemoryXmlModel(m_Paths, m_File, m_ProgressUpdater);
            return snapshotMemory;
        }

        public ResultsSnapshot FetchSnapshot(int snapshotNumber)
        {
            ResultsSnapshot snapshot = null;

            // The list is read again on every call, so each snapshot request also runs the
            // progress callback over the full snapshot memory.
            ResultsXmlModel.ResultsSnapshotMemory mem = FetchSnapshotMemory();

            // Null is returned when the memory or its snapshot array is missing, or when
            // snapshotNumber is not below the count.
            if (mem != null && mem.ResultsSnapshots != null && mem.ResultsSnapshots.Length > snapshotNumber)
            {
                string[] paths = mem.ResultsSnapshots[snapshotNumber].Paths;
                // The same index is passed on together with the paths the list stored for that
                // snapshot.
                snapshot = ArchiveReaderMEAS.GetResultsSnapshotXmlModel(paths, m_File, snapshotNumber);
            }

            return snapshot;
        }
    }
}
