/*
 * Reads a measurement archive's .bagel metadata from a file system and turns the archive's
 * registrations and snapshots into results models. GetBagelMetadata loads the raw metadata struct
 * that a Bagel is built from. The two model builders then walk a Bagel's log or snapshot count and
 * hand each index to an IArchiveReaderMEAS, which reads and decodes the pages. Progress is
 * reported through Progress and ProgressElement objects built on the caller's callback.
 */
using System;
using System.IO;

using Telbetor.Common;
using Telbetor.Logging.ResultsXmlModel;
using Telbetor.Common.Fullwypas.ArchiveSystem;
using Telbetor.Common.FileSystem;

namespace Telbetor.Logging.Fullwypas.ArchiveBagel
{
    /// <summary>
    /// Class reads Fullwypas archive files (btxts) and metadata in bagel format
    /// </summary>
    class ArchiveReaderBagel
    {
        /// <summary>
        /// Size of the ArchiveHeader block at the start of the .bagel file; the metadata struct
        /// bytes follow directly after it.
        /// </summary>
        const int m_DataSizeHeader = 16;

        /// <summary>
        /// Returns true and overwrites bagelMetadata only when the file is read and its header type
        /// is Metadata. If the read throws, or the header has any other type, it returns false and
        /// leaves bagelMetadata as passed in. For path p the file read is p.bagel.
        /// </summary>
        public static bool GetBagelMetadata(string path, IFile file, Telbetor.Common.Progress.ProgressCallback progressCallback, ref BagelMetadataRawStruct bagelMetadata)
        {
            bool isSuccess = false;
            byte[] fileContent = null;

            string fileName = path + ".bagel";

            try
            {
                fileContent = file.ReadAllBytes(fileName, progressCallback);
            }
            catch (System.Exception)
            {
                //possible exceptions types TimeoutException, DeviceException, FileNotFoundException
                return isSuccess;
            }
            MemoryStream ms = new MemoryStream(fileContent);
            BinaryReader reader = new BinaryReader(ms);
            ArchiveHeader archiveHeader = new ArchiveHeader(reader.ReadBytes(m_DataSizeHeader));

            if (archiveHeader.Type == ArchiveType.Metadata)
            {
                bagelMetadata = StructConverter.BytesToStruct<BagelMetadataRawStruct>(reader); ;
                isSuccess = true;
            }

            reader.Close();

            return isSuccess;
        }

        public static ResultsLoggerMemory GetLoggerMemoryXmlModel(Bagel bagel, IArchiveReaderMEAS archiveReaderMEAS, Telbetor.Common.Progress.ProgressCallback progressUpdater)
        {
            Telbetor.Common.Progress progress = new Telbetor.Common.Progress(progressUpdater);
            ProgressElement progressMeas = new ProgressElement(0, 99);
            progress.AddProgressElement(progressMeas);
            ResultsLoggerMemory resultsLoggerMemory = new ResultsLoggerMemory();
            // Each index from 0 to LoggsCount − 1 goes to the reader as its third argument, with
            // zeros for the last two. The inner element spans the log count, and its progress is
            // fed into the outer 0–99 element.
            if (bagel.LoggsCount > 0)
            {
                ProgressElement progressMeasLogg = new ProgressElement(0, bagel.LoggsCount);
                for (int registrationNumber = 0; registrationNumber < bagel.LoggsCount; registrationNumber++)
                {
                    resultsLoggerMemory.AddResultsRegistration(archiveReaderMEAS.GetResultsRegistrationXmlModel(bagel, progressUpdater, registrationNumber, 0, 0));
                    progressMeasLogg.Update(registrationNumber);
                    progressMeas.Update(progressMeasLogg.CurrentProgress);
                }
            }
            return resultsLoggerMemory;
        }

        public static ResultsSnapshotMemory GetSnapshotMemoryXmlModel(Bagel bagel, IArchiveReaderMEAS archiveReaderMEAS, Telbetor.Common.Progress.ProgressCallback progressUpdater)
        {
            Telbetor.Common.Progress progress = new Telbetor.Common.Progress(progressUpdater);
            ProgressElement progressMeasSnap = new ProgressElement(0, bagel.SnapshotsCount);
            progress.AddProgressElement(progressMeasSnap);
            ResultsSnapshotMemory resultsSnapshotMemory = new ResultsSnapshotMemory();
            // Each snapshot index goes to the reader in order. With the MIC-10k1 reader in this
            // document that call throws FetchException, which is not caught here.
            if (bagel.SnapshotsCount > 0)
            {
                for (int snapshotNumber = 0; snapshotNumber < bagel.SnapshotsCount; snapshotNumber++)
                {
                    resultsSnapshotMemory.AddResultsSnapshot(archiveReaderMEAS.GetResultsSnapshotXmlModel(bagel, snapshotNumber));
                    progressMeasSnap.Update(snapshotNumber);
                }
            }
            return resultsSnapshotMemory;
         }
    }
}
