/*
 * Builds a measurement-object tree from ".metadata" files. Each file holds a 16-byte header, a
 * 16-byte name, a UInt16 count of sub-objects, and then one 54-byte record for each sub-object.
 * The public method attaches the measurement points returned by ArchiveReaderMPOI and turns each
 * record into a sub-object through GetMeasurementSubObjectXmlModel. That method extends the paths
 * with the sub-object's name and calls the public method again, so the two methods recurse down
 * the folder tree.
 */
using System;
using System.IO;
using System.Text;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using static Telbetor.Common.Progress;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    class ArchiveReaderMOBJ
    {
        public static Tree.ResultsXmlModel.ResultsMeasurementObject GetResultsMeasurementObjectXmlModel(string[] paths, IFile file, ProgressCallback progressUpdater)
        {
            byte[] data = null;
            // Only the first path locates the metadata file. For a sub-object, paths[0] ends with
            // a separator, so a parent "A/" with child "B" reads "A/B/.metadata".
            string path = paths[0] + ".metadata";

            try
            {
                // Any exception from the read, such as a missing file, makes the whole object
                // null.
                data = file.ReadAllBytes(path);
            }
            catch (Exception)
            {
                return null;
            }

            Tree.ResultsXmlModel.ResultsMeasurementObject mobj = new Tree.ResultsXmlModel.ResultsMeasurementObject();
            mobj.Paths = paths;
            Tree.ResultsXmlModel.ResultsMeasurementPoint[] measPoints = null;


            MemoryStream mem = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(mem, System.Text.Encoding.ASCII);

            // załadowanie nagłówka
            reader.ReadBytes(16);

            // nazwa
            string name = SOSStringConverter.ToString(reader.ReadBytes(16));
            // liczba podObiektów
            UInt16 suBobjCnt = reader.ReadUInt16();

            // wczytanie punktów pomiarowych
            measPoints = ArchiveReaderMPOI.GetMeasurementPointsXmlModel(paths, file, progressUpdater);

            if (measPoints != null && measPoints.Length > 0)
            {
                foreach (Tree.ResultsXmlModel.ResultsMeasurementPoint mp in measPoints)
                {
                    mobj.AddMeasurementPoint(mp);
                }
            }

            // wczytanie podObiektów
            if (suBobjCnt > 0)
            {
                for (int i = 0; i < suBobjCnt; i++)
                {
                    // The records start right after the 34 bytes already read. Each one is 54
                    // bytes: a 16-byte name, three UInt16 counts and a 32-byte description.
                    mobj.AddSubObject(GetMeasurementSubObjectXmlModel(reader.ReadBytes(54), paths, file));
                }
            }

            reader.Close();
            return mobj;
        }

        protected static Tree.ResultsXmlModel.ResultsMeasurementObject GetMeasurementSubObjectXmlModel(byte[] data, string[] paths, IFile file)
        {
            MemoryStream mem = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(mem, System.Text.Encoding.ASCII);

            string name = SOSStringConverter.ToString(reader.ReadBytes(16));
            ushort suBobjCnt = reader.ReadUInt16();
            ushort auBobjCnt = reader.ReadUInt16();
            ushort totalPointsCnt = reader.ReadUInt16();
            string description = SOSStringConverter.ToString(reader.ReadBytes(32));

            reader.Close();

            // generacja ścieżek 
            string[] newPaths = new string[paths.Length];

            // Each path gets the same name and separator, so a sub-object has as many paths as its
            // parent.
            for (int i = 0; i < paths.Length; i++)
            {
                newPaths[i] = paths[i] + name + file.DirectoryPathSeparator;
            }

            Tree.ResultsXmlModel.ResultsMeasurementObject subObj = null;


            // The sub-folder's files are read only when the record reports sub-objects or points.
            // Otherwise an empty object is made without any file access.
            if (suBobjCnt > 0 || auBobjCnt > 0 || totalPointsCnt > 0)
            {
                // The sub-object reports to a new progress element sized by its own point count,
                // and the parent's callback is not passed down.
                ProgressElement progressElement = new ProgressElement(0, totalPointsCnt);
                subObj = GetResultsMeasurementObjectXmlModel(newPaths, file, progressElement.Update);
           
            }
            else
            {
                subObj = new Tree.ResultsXmlModel.ResultsMeasurementObject();
            }

            // subObj is null when the sub-folder's metadata cannot be read. In that case the
            // description and paths are not set, and null is returned to the parent.
            if (subObj != null)
            {
                subObj.Description = description;
                subObj.Paths = newPaths;
            }

            return subObj;
        }
    }
}
