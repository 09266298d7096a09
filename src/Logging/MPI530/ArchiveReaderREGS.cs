using System.IO;
using Telbetor.Logging.ResultsXmlModel;
using Telbetor.Memory.Fullwypas.MPI530;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Common.Fullwypas.ArchiveSystem;
using static Telbetor.Common.Progress;
using System.Text;

namespace Telbetor.Logging.MPI530
{
    internal class ArchiveReaderREGS
    {
        /// <summary>
        /// Entry size: 16-byte name + 4 separator bytes + 32-byte description = 52, the layout
        /// decoded in GetResultsSnapshotXmlModel.
        /// </summary>
        protected const int DataSizeSnapshot = 52;

        /// <summary>
        /// Reads the list of snapshots from the archive ".regs" in the first partition (paths[0]),
        /// beside the list of registrations (".regm"):
        /// a 16-byte archive header of type <see cref="ArchiveType.ArchiveREGS"/>, a u16 count, then count entries of 52 bytes
        /// (SOS16 name of the snapshot's MEAS file, 4 separator bytes, SOS32 description).
        /// The MEAS file of a snapshot has that name at the root of the partitions.
        /// </summary>
        /// <param name="paths">Paths of the partitions, each ending with a separator.</param>
        /// <param name="file">Files of the meter's memory.</param>
        /// <param name="progressUpdater">Progress of the reading.</param>
        /// <returns>The snapshots; null when there is no list.</returns>
        public static ResultsSnapshotMemory GetSnapshotMemoryXmlModel(string[] paths, IFile file, ProgressCallback progressUpdater)
        {
            // The list lives only in the first partition, so paths must hold at least one element;
            // without a list the result is null and no progress is reported.
            byte[][] entries = ArchiveReaderREGM.GetListEntries(paths[0] + ".regs", ArchiveType.ArchiveREGS, DataSizeSnapshot, file);
            if (entries == null)
            {
                return null;
            }

            ResultsSnapshotMemory resultsSnapshotMemory = new ResultsSnapshotMemory();
            ProgressElement progressSnapshots = new ProgressElement(0, entries.Length, progressUpdater);
            for (int snapshotNumber = 0; snapshotNumber < entries.Length; snapshotNumber++)
            {
                resultsSnapshotMemory.AddResultsSnapshot(GetResultsSnapshotXmlModel(entries[snapshotNumber], paths, file, snapshotNumber));
                // Progress counts finished snapshots, so it reaches entries.Length after the last
                // one.
                progressSnapshots.Update(snapshotNumber + 1);
            }

            return resultsSnapshotMemory;
        }

        /// <summary>
        /// Decodes one 52-byte list entry and reads the snapshot it names; snapshotNumber is the
        /// entry's position in the list.
        /// </summary>
        protected static ResultsSnapshot GetResultsSnapshotXmlModel(byte[] data, string[] paths, IFile file, int snapshotNumber)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms, Encoding.ASCII);
            string snapshotName = SOSStringConverter.ToString(br.ReadBytes(16));
            // Skips the 4 separator bytes; with ASCII each char is one byte, so the description
            // starts at offset 20.
            br.ReadChars(4);
            string snapshotDescription = SOSStringConverter.ToString(br.ReadBytes(32));
            br.Close();
            // The same MEAS file name is looked up in every partition, so each path must already
            // end with a separator.
            string[] measurementPaths = new string[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                measurementPaths[i] = paths[i] + snapshotName;
            }
            ResultsSnapshot rs = ArchiveReaderMEAS.GetResultsSnapshotXmlModel(measurementPaths, file, snapshotNumber);
            // The description is kept only when the MEAS file could be read; otherwise null is
            // passed on to AddResultsSnapshot.
            if (rs != null)
            {
                rs.Description = snapshotDescription;
            }
            return rs;
        }
    }
}
