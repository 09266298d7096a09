/*
 * Turns result models fetched from a meter into calls on FetcherXmlDocument. Each public method
 * asks the device factory for the fetcher matching one MemoryType (SNAPSHOT, LOGGER or TREE),
 * casts it to that fetcher's interface, fetches a model and walks it depth first. Every parent's
 * Add call therefore reaches the document before those of its children. The list methods emit
 * headers only, while the Results methods emit the full content of one snapshot, registration or
 * client. Every path ends in GenerateResultsSet.
 */
using System;
using Telbetor.Logging;
using Telbetor.Logging.ResultsXmlModel;
using Telbetor.Memory;
using Telbetor.Memory.Tree;
using Telbetor.Memory.Tree.ResultsXmlModel;

namespace Telbetor.Memory.ResultsXmlModel
{
    /// <summary>
    /// Holds no state: every member is static and all output goes into the document passed in.
    /// </summary>
    internal class ResultsXmlGenerator
    {
        /// <summary>
        /// Writes each snapshot with the fetcher's Number plus one and adds only its first result
        /// set. A null memory or snapshot list produces no output.
        /// </summary>
        public static void GenerateSnapshotsList(DeviceID deviceID, FetcherXmlDocument xmlDocument, Device.IDeviceFactory deviceFactory)
        {
            var snapshotFetcher = (ISnapshotFetcher)deviceFactory.GetDataFetcher(MemoryType.SNAPSHOT);
            ResultsSnapshotMemory memory = snapshotFetcher.FetchSnapshotMemory();

            if (memory != null && memory.ResultsSnapshots != null)
            {
                foreach (var snapshot in memory.ResultsSnapshots)
                {
                    xmlDocument.AddSnapshot(snapshot.Number + 1);

                    if (snapshot.ResultSets != null && snapshot.ResultSets[0] != null)
                    {
                        GenerateResultsSet(snapshot.ResultSets[0], xmlDocument);
                    }
                }
            }
        }

        /// <summary>
        /// Converts the 1-based registrationNumber back to the fetcher's index: registrationNumber
        /// 3 requests FetchSnapshot(2), and a snapshot with Number 2 is written as 3. Unlike the
        /// list, every result set is emitted.
        /// </summary>
        public static void GenerateSnapshotResults(string path, int registrationNumber, int recordNumberFrom, int recordNumberTo, DeviceID deviceID, FetcherXmlDocument xmlDocument, Device.IDeviceFactory deviceFactory)
        {
            var snapshotFetcher = (ISnapshotFetcher)deviceFactory.GetDataFetcher(MemoryType.SNAPSHOT);
            ResultsSnapshot snapshot = snapshotFetcher.FetchSnapshot(registrationNumber - 1);

            if (snapshot != null)
            {
                xmlDocument.AddSnapshot(snapshot.Number + 1);

                if (snapshot.ResultSets != null)
                {
                    foreach (ResultsSet resultsSet in snapshot.ResultSets)
                    {
                        GenerateResultsSet(resultsSet, xmlDocument);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one header per registration, with its shifted number and RecordsCount, plus a
        /// comment marking it as header only. Result sets and records come from
        /// GenerateRegistrationResults.
        /// </summary>
        public static void GenerateRegistrationsList(DeviceID deviceID, FetcherXmlDocument xmlDocument, Device.IDeviceFactory deviceFactory)
        {
            var registrationFetcher = (IRegistrationFetcher)deviceFactory.GetDataFetcher(MemoryType.LOGGER);
            ResultsLoggerMemory memory = registrationFetcher.FetchLoggerMemory();

            if (memory != null && memory.ResultsRegistrations != null)
            {
                foreach (var registration in memory.ResultsRegistrations)
                {
                    xmlDocument.AddRegistration(registration.Number + 1, registration.RecordsCount);
                    xmlDocument.AddRegistrationComment("Registration header only");
                }
            }
        }

        /// <summary>
        /// Only registrationNumber is shifted down by one; recordNumberFrom and recordNumberTo
        /// reach the fetcher unchanged. The registration's own result sets are written before its
        /// records.
        /// </summary>
        public static void GenerateRegistrationResults(string path, int registrationNumber, int recordNumberFrom, int recordNumberTo, DeviceID deviceID, FetcherXmlDocument xmlDocument, Device.IDeviceFactory deviceFactory)
        {
            var registrationFetcher = (IRegistrationFetcher)deviceFactory.GetDataFetcher(MemoryType.LOGGER);
            ResultsRegistration registration = registrationFetcher.FetchRegistration(registrationNumber - 1, recordNumberFrom, recordNumberTo);

            if (registration != null)
            {
                xmlDocument.AddRegistration(registration.Number + 1, registration.RecordsCount);

                if (registration.ResultSets != null)
                {
                    foreach (ResultsSet resultsSet in registration.ResultSets)
                    {
                        GenerateResultsSet(resultsSet, xmlDocument);
                    }
                }

                if (registration.Records != null)
                {
                    foreach (ResultsRecord record in registration.Records)
                    {
                        GenerateRegistrationRecord(record, xmlDocument);
                    }
                }
            }
        }

        /// <summary>
        /// Record numbers are written as they come, without the plus-one shift used for snapshots
        /// and registrations. A record's result sets follow its record element.
        /// </summary>
        protected static void GenerateRegistrationRecord(ResultsRecord record, FetcherXmlDocument xmlDocument)
        {
            xmlDocument.AddRecord(record.Number);

            if (record.ResultsSets != null)
            {
                foreach (ResultsSet resultsSet in record.ResultsSets)
                {
                    GenerateResultsSet(resultsSet, xmlDocument);
                }
            }
        }

        /// <summary>
        /// Lists client headers only and never descends into measurement objects, so every client
        /// gets the "Empty client!" comment.
        /// </summary>
        public static void GenerateTreeRoot(DeviceID deviceID, FetcherXmlDocument xmlDocument, Device.IDeviceFactory deviceFactory)
        {
            var treeFetcher = (IResultsTreeMemoryFetcher)deviceFactory.GetDataFetcher(MemoryType.TREE);
            ResultsTreeMemory memory = treeFetcher.FetchResultsTreeMemory();

            if (memory != null && memory.ResultsClients != null)
            {
                foreach (var root in memory.ResultsClients)
                {
                    xmlDocument.AddClient(root.Number, root.Name, root.Description, root.Address, root.City, root.ZipCode);
                    xmlDocument.AddClientComment("Empty client!");
                }
            }
        }

        /// <summary>
        /// Writes the client addressed by path and then each measurement object. A null object list
        /// gets the "Empty client!" comment, while an empty non-null list yields neither objects
        /// nor comment.
        /// </summary>
        public static void GenerateClientResults(string path, DeviceID deviceID, FetcherXmlDocument xmlDocument, Device.IDeviceFactory deviceFactory)
        {
            var treeFetcher = (IResultsTreeMemoryFetcher)deviceFactory.GetDataFetcher(MemoryType.TREE);
            ResultsClient client = treeFetcher.FetchResultsClient(path);

            xmlDocument.AddClient(client.Number, client.Name, client.Description, client.Address, client.City, client.ZipCode);

            if (client.MeasurementObjects != null)
            {
                foreach (var measurementObject in client.MeasurementObjects)
                {
                    GenerateMeasurementObjectResults(measurementObject, xmlDocument);
                }
            }
            else
            {
                xmlDocument.AddClientComment("Empty client!");
            }
        }

        protected static void GenerateMeasurementObjectResults(ResultsMeasurementObject measurementObject, FetcherXmlDocument xmlDocument)
        {
            // Only the first entry of Paths is written as the object's path.
            xmlDocument.AddMeasurementObject(measurementObject.Paths[0], measurementObject.Description);

            if (measurementObject.MeasurementPoints != null)
            {
                foreach (var measurementPoint in measurementObject.MeasurementPoints)
                {
                    GenerateMeasurementPointResults(measurementPoint, xmlDocument);
                }
            }

            if (measurementObject.SubObjects != null)
            {
                // Every direct sub-object is written at level 0 because this value never changes
                // in the loop. Each deeper nesting adds one, so a sub-object of a sub-object is
                // written at level 1.
                int measurementSubObjectLevel = 0;

                foreach (var measurementSubObject in measurementObject.SubObjects)
                {
                    GenerateMeasurementSubObjectResults(measurementSubObjectLevel, measurementSubObject, xmlDocument);
                }
            }

            // The marker appears only when both lists are null; non-null empty lists produce no
            // marker.
            if (measurementObject.MeasurementPoints == null && measurementObject.SubObjects == null)
            {
                xmlDocument.AddMeasurementObjectComment("Empty object!");
            }
        }

        protected static void GenerateMeasurementSubObjectResults(int measurementSubObjectLevel, ResultsMeasurementObject measurementObject, FetcherXmlDocument xmlDocument)
        {
            xmlDocument.AddMeasurementSubObject(measurementSubObjectLevel, measurementObject.Paths[0], measurementObject.Description);

            if (measurementObject.MeasurementPoints != null)
            {
                foreach (var measurementPoint in measurementObject.MeasurementPoints)
                {
                    GenerateMeasurementPointResults(measurementPoint, xmlDocument);
                }
            }

            if (measurementObject.SubObjects != null)
            {
                foreach (var measurementSubObject in measurementObject.SubObjects)
                {
                    // Recursion depth follows the tree depth, and each child is written one level
                    // below its parent.
                    GenerateMeasurementSubObjectResults(measurementSubObjectLevel + 1, measurementSubObject, xmlDocument);
                }
            }

            if (measurementObject.MeasurementPoints == null && measurementObject.SubObjects == null)
            {
                xmlDocument.AddMeasurementSubObjectComment("Empty subobject!");
            }
        }

        protected static void GenerateMeasurementPointResults(ResultsMeasurementPoint measurementPoint, FetcherXmlDocument xmlDocument)
        {
            xmlDocument.AddMeasurementPoint(measurementPoint.Path, measurementPoint.Description);

            if (measurementPoint.ResultSets != null)
            {
                foreach (ResultsSet resultsSet in measurementPoint.ResultSets)
                {
                    // Null entries are skipped here, whereas the snapshot, registration and record
                    // walkers pass every entry on.
                    if (resultsSet != null)
                    {
                        GenerateResultsSet(resultsSet, xmlDocument);
                    }
                }
            }
            else
            {
                // Only a null ResultSets list gets this marker; an empty list writes the point
                // with nothing under it.
                xmlDocument.AddMeasurementPointComment("Empty point!");
            }
        }

        /// <summary>
        /// Writes the set's name, then its results grouped by kind in a fixed order: logical,
        /// numeric (each followed by its flags), time and waveform. A null group is skipped.
        /// </summary>
        protected static void GenerateResultsSet(ResultsSet resultsSet, FetcherXmlDocument xmlDocument)
        {
            // Every set, result and flag name is wrapped in TextWithSubscripts before reaching the
            // document.
            xmlDocument.AddResultSet(new TextWithSubscripts(resultsSet.Name));

            if (resultsSet.LogicalResults != null)
            {
                foreach (var logicalResult in resultsSet.LogicalResults)
                {
                    GenerateLogicalResult(logicalResult, xmlDocument);
                }
            }

            if (resultsSet.NumericResults != null)
            {
                foreach (var numericResult in resultsSet.NumericResults)
                {
                    GenerateNumericResult(numericResult, xmlDocument);
                }
            }

            if (resultsSet.TimeResults != null)
            {
                foreach (var timeResult in resultsSet.TimeResults)
                {
                    GenerateTimeResult(timeResult, xmlDocument);
                }
            }

            if (resultsSet.WaveformResults != null)
            {
                foreach (var waveformResult in resultsSet.WaveformResults)
                {
                    GenerateWaveformResult(waveformResult, xmlDocument);
                }
            }
        }

        protected static void GenerateLogicalResult(LogicalResult logicalResult, FetcherXmlDocument xmlDocument)
        {
            xmlDocument.AddLogicalResult(new TextWithSubscripts(logicalResult.Name), logicalResult.Value, logicalResult.TrueValue, logicalResult.FalseValue, logicalResult.NilValue, logicalResult.ID);
        }

        protected static void GenerateNumericResult(NumericResult numericResult, FetcherXmlDocument xmlDocument)
        {
            xmlDocument.AddNumericResult(new TextWithSubscripts(numericResult.Name), numericResult.BaseValue, numericResult.BaseUnit, numericResult.Value, numericResult.Unit, numericResult.BaseUnitMultiplicity, numericResult.ID);

            // Flags are LogicalResult values but go through AddNumericResultFlag straight after
            // their numeric result. Each flag therefore follows the numeric result that holds it,
            // rather than standing with the set's logical results.
            if (numericResult.Flags != null)
            {
                foreach (var flag in numericResult.Flags)
                {
                    GenerateNumericResultFlag(flag, xmlDocument);
                }
            }
        }

        protected static void GenerateNumericResultFlag(LogicalResult flag, FetcherXmlDocument xmlDocument )
        {
            xmlDocument.AddNumericResultFlag(new TextWithSubscripts(flag.Name), flag.Value, flag.TrueValue, flag.FalseValue, flag.NilValue, flag.ID);
        }

        /// <summary>
        /// Time results go out in a single call with name, value, unit and ID.
        /// </summary>
        protected static void GenerateTimeResult(TimeResult timeResult, FetcherXmlDocument xmlDocument)
        {
            xmlDocument.AddTimeResult(new TextWithSubscripts(timeResult.Name), timeResult.Value, timeResult.Unit, timeResult.ID);
        }

        /// <summary>
        /// The whole sample collection is handed over in one call together with its unit and ID.
        /// </summary>
        protected static void GenerateWaveformResult(WaveformResult waveformResult, FetcherXmlDocument xmlDocument)
        {
            xmlDocument.AddWaveformResult(new TextWithSubscripts(waveformResult.Name), waveformResult.WaveformSamples, waveformResult.Unit, waveformResult.ID);
        }
    }
}
