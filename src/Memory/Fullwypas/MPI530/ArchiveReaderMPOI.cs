/*
 * Reads a binary measurement-point archive file and turns it into result model objects.
 * GetMeasurementPointsXmlModel loads the file named by the first path plus ".point", skips a fixed
 * header, reads a point count and then reads one fixed-size record per point.
 * GetMeasurementPointXmlModel decodes each record, appends the point's own path to every base
 * path, and asks ArchiveReaderMEAS for the point's result sets.
 */
using System;
using System.IO;
using Telbetor.Memory.Tree.ResultsXmlModel;
using Telbetor.Memory.ResultsXmlModel;
using static Telbetor.Common.Progress;
using Telbetor.Common.FileSystem;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    class ArchiveReaderMPOI
    {
        protected enum DataSize
        {
            HEADER = 16,
            BODY = 49
        }

        public static ResultsMeasurementPoint[] GetMeasurementPointsXmlModel(string[] paths, IFile file, ProgressCallback progressUpdate)
        {
            byte[] data = null;
            string fullPath = paths[0] + ".point";
            try
            {
                // Any read failure, such as a missing file, makes the whole method return null
                // instead of throwing.
                data = file.ReadAllBytes(fullPath);
            }
            catch (Exception)
            {
                return null;
            }
            ResultsMeasurementPoint[] resultsMPOI = null;
            MemoryStream stream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.ASCII);
            byte[] header = reader.ReadBytes((int)ArchiveReaderMPOI.DataSize.HEADER);
            // The 16-bit point count follows the 16-byte header. With a count of 0 the method
            // returns null; for example, an 18-byte file whose count is zero yields no points.
            UInt16 mpCount = reader.ReadUInt16();
            if (mpCount > 0)
            {
                resultsMPOI = new ResultsMeasurementPoint[mpCount];
                for (int i = 0; i < mpCount; i++)
                {
                    byte[] measurementPointData = reader.ReadBytes((int)ArchiveReaderMPOI.DataSize.BODY);
                    resultsMPOI[i] = ArchiveReaderMPOI.GetMeasurementPointXmlModel(measurementPointData, paths, file);
                    // Progress is reported with the zero-based index of the point just read.
                    progressUpdate(i);
                }
            }

            reader.Close();
            return resultsMPOI;
        }

        protected static ResultsMeasurementPoint GetMeasurementPointXmlModel(byte[] data, string[] paths, IFile file)
        {
            ResultsMeasurementPoint resultsMPOI = null;
            MemoryStream stream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(stream, System.Text.Encoding.ASCII);

            resultsMPOI = new ResultsMeasurementPoint();
            // Record layout is 16 bytes of path, one flag byte and 32 bytes of description, 49
            // bytes in all.
            resultsMPOI.Path = SOSStringConverter.ToString(reader.ReadBytes(16));
            byte flag = reader.ReadByte();
            resultsMPOI.Description = SOSStringConverter.ToString(reader.ReadBytes(32));

            reader.Close();
            string[] currentPaths = new string[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
                currentPaths[i] = paths[i] + resultsMPOI.Path;
            }
            // A zero flag means no result sets are read for this point. A nonzero flag is passed
            // on to ArchiveReaderMEAS as is.
            if (flag > 0)
            {
                ResultsSet[] resultsSets = ArchiveReaderMEAS.GetResultsSetsXmlModel(flag, currentPaths, file);
                foreach (ResultsSet resultsSet in resultsSets)
                {
                    resultsMPOI.AddResultSet(resultsSet);
                }
            }

            return resultsMPOI;
        }
    }
}
