using System.IO;
using Telbetor.Logging.ResultsXmlModel;
using Telbetor.Memory.Fullwypas.MPI530;
using Telbetor.Common.FileSystem;
using System.Text;

namespace Telbetor.Logging.MPI530
{
    internal class ArchiveReaderREGS
    {
        protected static ResultsSnapshot GetResultsSnapshotXmlModel(byte[] data, string[] paths, IFile file, int snapshotNumber)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms, Encoding.ASCII);
            string snapshotName = SOSStringConverter.ToString(br.ReadBytes(16));
            br.ReadChars(4);
            string snapshotDescription = SOSStringConverter.ToString(br.ReadBytes(32));
            br.Close();
            string[] measurementPaths = new string[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                measurementPaths[i] = paths[i] + snapshotName;
            }
            ResultsSnapshot rs = ArchiveReaderMEAS.GetResultsSnapshotXmlModel(measurementPaths, file, snapshotNumber);
            if (rs != null)
            {
                rs.Description = snapshotDescription;
            }
            return rs;
        }
    }
}
