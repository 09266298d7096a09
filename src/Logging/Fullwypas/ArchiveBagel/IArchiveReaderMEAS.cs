/*
 * Declares how a Bagel becomes XML result models: a registration, whole or limited to a record
 * range, with progress reporting, or a single snapshot.
 */
using static Telbetor.Common.Progress;
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Logging.Fullwypas.ArchiveBagel
{
    internal interface IArchiveReaderMEAS
    {
        ResultsRegistration GetResultsRegistrationXmlModel(Bagel bagel, ProgressCallback progressUpdater, int registrationNumber);

        ResultsRegistration GetResultsRegistrationXmlModel(Bagel bagel, ProgressCallback progressUpdater, int registrationNumber, int recordFrom, int recordTo);

        ResultsSnapshot GetResultsSnapshotXmlModel(Bagel bagel, int snapshotNumber);
    }
}
