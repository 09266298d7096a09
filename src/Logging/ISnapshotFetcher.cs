/*
 * Extends the data fetcher contract with reads of the snapshot memory and of one numbered
 * snapshot.
 */
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Logging
{
    internal interface ISnapshotFetcher : IDataFetcher
    {
        ResultsSnapshotMemory FetchSnapshotMemory();
        ResultsSnapshot FetchSnapshot(int snapshotNumber);
    }
}
