/*
 * Reads and writes a metadata file that lists an archive's top-level measurement objects, and
 * passes each object's content to ArchiveReaderMOBJ. GetResultsObjectsXmlModel loads paths[0] +
 * ".metadata" and checks that its header type is MUSR. It then reads a ushort count and one fixed
 * 96-byte record per object, which GetResultsObjectXmlModel decodes. StoreResultsObjects builds
 * the same layout in reverse, getting each record from StoreResultsObject, and writes the metadata
 * file last. Both directions use the static sosStringConverter for names.
 */
using System;
using System.IO;
using Telbetor.Common;
using ProgressCallback = Telbetor.Common.Progress.ProgressCallback;
using Telbetor.Common.Fullwypas.ArchiveSystem;
using Telbetor.Common.FileSystem;
using Telbetor.Common.Fullwypas.CharacterConversion;
using Telbetor.Memory.Tree.ResultsXmlModel;

namespace Telbetor.Memory.Fullwypas.ArchiveReadersTreeMemory
{
	class ArchiveReaderMUSR
    {
        /// <summary>
        /// Byte layout of the metadata file: a 16-byte header, a 2-byte object count, then one
        /// record per object (16 path + three 2-byte counts + 74 name = 96 bytes).
        /// </summary>
        private const int DataSizeHeader = 16;
        private const int DataSizeObjectsCount = 2;
        private const int DataSizeObject = 96;
        private const int DataSizeObjectPath = 16;
        public const int MaxLengthObjectName = 64;
        private const int DataSizeObjectName = 74;
        private const int DataOffsetHeader = 0;
        private const int DataOffsetObjectsCount = 16;
        private const int DataOffsetFirstObject = 18;

        /// <summary>
        /// Both reading and storing dereference this converter for the 74-byte name field, so it
        /// must be assigned before either runs.
        /// </summary>
        public static SOSStringConverter sosStringConverter;
        
        /// <summary>
        /// Static, so the value last assigned goes into the header of every archive stored
        /// afterwards.
        /// </summary>
        public static string meterDescription = null;

        public static ResultsObject[] GetResultsObjectsXmlModel(string softwareVersion, string[] paths, IFile file, ProgressCallback progressUpdater, IArchiveReader archiveReader)
        {
          byte[] data = null;
          string dataPath = paths[0] + ".metadata";

          try
          {
            data = file.ReadAllBytes(dataPath);
          }
          catch (Exception)
          {
            return null;
          }

          // Stays null when the header type is not MUSR or the count is zero, so callers get null
          // rather than an empty array in those cases.
          ResultsObject[] measurementObjects = null;

          MemoryStream stream = new MemoryStream(data);
          BinaryReader reader = new BinaryReader(stream);
          ArchiveHeader header = new ArchiveHeader(reader.ReadBytes(DataSizeHeader));
          if (header.Type == ArchiveType.MUSR)
          {
            ushort objectsCount = reader.ReadUInt16();

            if (objectsCount > 0)
            {
              Progress progress = new Progress("MUSR->GetObjects : " + paths[0], progressUpdater);

              ProgressElement[] progressElements = new ProgressElement[objectsCount];
              for (int i = 0; i < objectsCount; i++)
              {
                progressElements[i] = new ProgressElement(0, 99);
                progress.AddProgressElement(progressElements[i]);
              }

              measurementObjects = new ResultsObject[objectsCount];
              // Records are read in file order, 96 bytes per iteration; any other size would shift
              // every later record.
              for (int i = 0; i < objectsCount; i++)
              {
                measurementObjects[i] = GetResultsObjectXmlModel(
                  softwareVersion,
                  reader.ReadBytes(DataSizeObject), paths, file,
                  new ProgressCallback(progressElements[i].Update), archiveReader);
              }
            }
          }
          reader.Close();
          return measurementObjects;
        }

        public static void StoreResultsObjects(string softwareVersion, ResultsObject[] measurementObjects, string[] paths, IFile file, IDirectory directory, ProgressCallback progressUpdater)
        {
            // An empty array writes nothing, not even the metadata file.
            if (measurementObjects.Length > 0)
            {
                Progress progress = new Progress("MUSR->StoreResultsObjects : " + paths[0], progressUpdater);

                ProgressElement[] progressElements = new ProgressElement[measurementObjects.Length];
                ProgressElement metaProgressElement = new ProgressElement(0, 99);
                progress.AddProgressElement(metaProgressElement);

                for (int i = 0; i < measurementObjects.Length; i++)
                {
                    progressElements[i] = new ProgressElement(0, 99);
                    progress.AddProgressElement(progressElements[i]);
                }

                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);
                ArchiveHeader header = new ArchiveHeader(ArchiveType.MUSR, 1, 0, meterDescription);
                writer.Write(header.GetBytes());
                writer.Write((ushort)measurementObjects.Length);

                try
                {
                  for (int i = 0; i < measurementObjects.Length; i++)
                  {
                    // Directory names are zero-padded to three digits: i = 7 gives "Object_007";
                    // PadLeft never truncates, so i = 1234 gives "Object_1234".
                    string objectPath = "Object_" + i.ToString().PadLeft(3, '0');
                    string[] objectPaths = new string[paths.Length];
                    for (int j = 0; j < paths.Length; j++)
                    {
                      objectPaths[j] = paths[j] + objectPath + file.DirectoryPathSeparator;
                    }
                      writer.Write(StoreResultsObject(softwareVersion, measurementObjects[i], objectPaths, objectPath, file, directory, new ProgressCallback(progressElements[i].Update)));
                    }
                    // The metadata is written only after every object has been stored, so an
                    // exception in the loop leaves it unwritten.
                    string dataPath = paths[0] + ".metadata";
                    file.WriteBytes(dataPath, stream.ToArray(), 0, new ProgressCallback(metaProgressElement.Update));
                }
                catch (Exception)
                {
                  throw;
                }
            }
        }

        /// <summary>
        /// Fields are read in the order StoreResultsObject writes them: the ASCII path with
        /// trailing NULs trimmed, three ushort counts, then the name.
        /// </summary>
        protected static ResultsObject GetResultsObjectXmlModel(string softwareVersion, byte[] data, string[] paths, IFile file, ProgressCallback progressUpdater, IArchiveReader archiveReader)
        {
            MemoryStream stream = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(stream);

            string path = new string(System.Text.Encoding.ASCII.GetChars(reader.ReadBytes(DataSizeObjectPath))).TrimEnd('\0');

            ushort subObjectsCount = reader.ReadUInt16();
            ushort pointsCount = reader.ReadUInt16();
            ushort pointsCountForWholeSubTree = reader.ReadUInt16();
            string name = sosStringConverter.ToString(reader.ReadBytes(DataSizeObjectName));
            reader.Close();

            // The stored path is relative, so it is appended to every base path to give the
            // object's directory under each root.
            string[] objectPaths = new string[paths.Length];
            for (int i = 0; i < paths.Length; i++)
            {
              objectPaths[i] = paths[i] + path + file.DirectoryPathSeparator;
            }

            ResultsObject measurementObject;
            // ArchiveReaderMOBJ is only called when the record reports some content; an all-zero
            // record becomes an empty ResultsObject and reports progress 100 at once.
            if (subObjectsCount > 0 || pointsCount > 0 || pointsCountForWholeSubTree > 0)
            {
                Progress progress = new Progress("MUSR->GetObject : " + paths[0], progressUpdater);

                ProgressElement metaProgressElement = new ProgressElement(0, 99);
                ProgressElement dataProgressElement = new ProgressElement(0, 99);
                progress.AddProgressElement(metaProgressElement);
                progress.AddProgressElement(dataProgressElement);

                measurementObject = ArchiveReaderMOBJ.GetResultsObjectXmlModel(softwareVersion, objectPaths, file, path,
                  new ProgressCallback(metaProgressElement.Update),
                  new ProgressCallback(dataProgressElement.Update),
                  archiveReader);
            }
            else
            {
                progressUpdater(100);
                measurementObject = new ResultsObject();
            }
            
            // The record's Name and Path replace whatever the loaded object carries; a null from
            // ArchiveReaderMOBJ is returned unchanged.
            if (measurementObject != null)
            {
              measurementObject.Name = name;
              measurementObject.Path = path;
            }
            return measurementObject;
        }

        /// <summary>
        /// Has ArchiveReaderMOBJ store the object's data under paths, but returns only the 96-byte
        /// record for the caller to append.
        /// </summary>
        protected static byte[] StoreResultsObject(string softwareVersion, ResultsObject measurementObject, string[] paths, string objectPath, IFile file, IDirectory directory, ProgressCallback progressUpdater)
        {
          MemoryStream stream = new MemoryStream();
          BinaryWriter writer = new BinaryWriter(stream);

          // Exactly 16 bytes are written: "Object_000" is padded with NULs to 16 characters, and a
          // longer path would be cut at 16.
          writer.Write(System.Text.Encoding.ASCII.GetBytes(objectPath.PadRight(DataSizeObjectPath, '\0')), 0, DataSizeObjectPath);
          // The reader reads three ushorts here, so each of these counts must serialize as 2 bytes
          // to keep the record at 96 bytes.
          writer.Write(measurementObject.SubObjectsCount);
          writer.Write(measurementObject.PointsCount);
          writer.Write(measurementObject.PointsCountForWholeSubTree);
          // The name is requested as DataSizeObjectName bytes to fill the 74-byte field that the
          // reader consumes.
          writer.Write(sosStringConverter.GetSOSStringBytes(measurementObject.Name, DataSizeObjectName));

          Progress progress = new Progress("MUSR->GetObject : " + paths[0], progressUpdater);

          ProgressElement metaProgressElement = new ProgressElement(0, 99);
          ProgressElement dataProgressElement = new ProgressElement(0, 99);
          progress.AddProgressElement(metaProgressElement);
          progress.AddProgressElement(dataProgressElement);

          ArchiveReaderMOBJ.StoreResultsObject(softwareVersion, measurementObject, paths, file, directory,
            new ProgressCallback(metaProgressElement.Update),
            new ProgressCallback(dataProgressElement.Update));

          return stream.ToArray();
      }
    }
}
