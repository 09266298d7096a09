using System;
using System.IO;
using System.Linq;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Common.Fullwypas.ArchiveSystem;
using Telbetor.Common.Fullwypas.CharacterConversion;
using Telbetor.Memory.Tree.ResultsXmlModel;

namespace Telbetor.Memory.Fullwypas.ArchiveReadersTreeMemory
{
 /// <summary>
 /// This readee reads archives of MOBJ format. Two functions are exported:
 /// reading metadata and a cacade of reading subbojects
 /// </summary>
 internal class ArchiveReaderMOBJ
 { 
  /* MOBJ description                                         offset          size
   * _______________________________________________________________________________
   * header                                                           0            16
   * path of the MPOI archive [e.g. /460001.point]                  16            16
   * number of sub objects [0-16]                                    32             2
   * 
   * path of the subobject [/460001/subobject_01]            34+60*number            16
   * number of subobjects                                             +16             2
   * number of measurement points                                     +18             2
   * number of measurement points with whole subtree                  +20             2
   * name [null terminated ANSI string]                               +22            38 
   * 
   * sum                                                                            34            960+34=994
   */

  /// <summary>
  /// MOBJ constants
  /// </summary>
  private const int DataSizeHeader = 16;
  /// <summary>
  /// Each subobject record is 16+2+2+2+38 = 60 bytes.
  /// </summary>
  private const int DataSizePointMetadataPath = 16;
  private const int DataSizeSubObjectsCount = 2;
  private const int DataSizeSubObject = 60;
  public const int DataSizeSubObjectPath = 16;
  public const int MaxLengthSubObjectName = 32;
  private const int DataSizeSubObjectName = 38;
  private const int DataOffsetHeader = 0;
  private const int DataOffsetPointMetadataPath = 16;
  private const int DataOffsetSubObjectsCount = 32;
  /// <summary>
  /// Record n starts at 34 + 60 * n. For example, record 2 starts at 154, and 16 records end at
  /// 994.
  /// </summary>
  private const int DataOffsetFirstSubObject = 34;

  /// <summary>
  /// object used for string conversion. It handles Polish locale and stuff
  /// conversion rules: TelbetorRules
  /// </summary>
  public static SOSStringConverter sosStringConverter;

  /// <summary>
  /// Description of the meter. It is used for metadata: to cahck if the given archive is compatible with current device.
  /// Not used for now.
  /// </summary>
  public static string meterDescription;
    

  /// <summary>
  /// Gets measurement data structure for MOBJ format archive
  /// </summary>
  /// <param name="softwareVersion">version of the software used to format the archive. The version format is very important.</param>
  /// <param name="path">there are two archives for measurement object: metadata and points. Point is on top directory level. Path to the top directory
  /// is givem in the variable 'path'</param>
  /// <param name="file">File operations</param>
  /// <param name="objectPath">path of the specific MOBJ archive [id.e. /460001]</param>
  /// <param name="pointsProgressUpdater">Updater of progress. In a module that reads measurement points, part of the whole progress.</param>
  /// <param name="subObjectsProgressUpdater">Updater of progress. In the whole progress of the measurement object - sub objects</param>
  /// <returns>Returns measurement point data in XML structure. Constructed from archived metadata.</returns>
  public static ResultsObject GetResultsObjectXmlModel(string softwareVersion,
                                                       string[] paths, 
                                                       IFile file,
                                                       string objectPath, 
                                                       Progress.ProgressCallback pointsProgressUpdater, 
                                                       Progress.ProgressCallback subObjectsProgressUpdater,
                                                       IArchiveReader archiveReader)
  {
   // A read failure gives null. With a non-MOBJ header, the object carries only its Path, and
   // neither progress callback is called.
   byte[] data = null;
   var filePath = paths[0] + ".metadata";

   try
   {
    data = file.ReadAllBytes(filePath);
   }
   catch (Exception) // don't care what exception
   {
    return null; // Read error
   }
   
   var measurementObject = new ResultsObject();
   measurementObject.Path = objectPath;

   ResultsPoint[] measurementPoints = null;
   MemoryStream ms = new MemoryStream(data);
   BinaryReader br = new BinaryReader(ms);
   ArchiveHeader header = new ArchiveHeader(br.ReadBytes(DataSizeHeader));
   
   if (header.Type == ArchiveType.ArchiveMOBJ)
   {
    // Read so the stream moves to the count at offset 32.
    string pointsArchivePath = new string(System.Text.Encoding.ASCII.GetChars(br.ReadBytes(16)));
     pointsArchivePath = pointsArchivePath.TrimEnd(new char[] { '\0' });

    UInt16 numberOfSubObjects = br.ReadUInt16();

    measurementPoints = ArchiveReaderMPOI.GetMeasurementPointsXmlModel(softwareVersion, paths, file, pointsProgressUpdater, archiveReader);
    if (measurementPoints != null && measurementPoints.Length > 0)
    {
     foreach (var point in measurementPoints)
     {
      measurementObject.AddPoint(point);
     }
    }
    else
    {
     // Reports completion so the overall progress still reaches its end when there are no points.
     pointsProgressUpdater(100);
    }

    if (numberOfSubObjects > 0)
    {
     // all sub objects constitute one archive to be read, so the should be handled with one progress element together
     Progress pSubObjects = new Progress("MOBJ->GetObject : " + paths[0],
                                         subObjectsProgressUpdater);
     var pElements = new ProgressElement[numberOfSubObjects]; // this progress element is important for whole progress
     {
      for (int i = 0; i < numberOfSubObjects; i++)
      {
       pElements[i] = new ProgressElement(0, 99);
       pSubObjects.AddProgressElement(pElements[i]);
      }
     }
     for (int i = 0; i < numberOfSubObjects; i++)
     {
      // Records are read one after another, each 60 bytes. Each one is followed into its own
      // subdirectory.
      measurementObject.AddSubObject(GetSubObjectXmlModel(softwareVersion,
                                     br.ReadBytes(DataSizeSubObject), paths, file, pElements[i].Update, archiveReader));
     }
    }
    else
    {
     subObjectsProgressUpdater(100);
    }
   }
   br.Close(); 
   return measurementObject;
  }


  /// <summary>
  /// Store whole measurement object. All measurements and subobjects are stored (recursively).
  /// </summary>
  /// <param name="softwareVersion"></param>
  /// <param name="object"></param>
  /// <param name="path"></param>
  /// <param name="file"></param>
  /// <param name="directory"></param>
  /// <param name="pointsProgressUpdater"></param>
  /// <param name="subObjectsProgressUpdater"></param>
  public static void StoreResultsObject(string softwareVersion, ResultsObject measurementObject, string[] paths,
                                        IFile file, IDirectory directory, Progress.ProgressCallback pointsProgressUpdater, 
                                        Progress.ProgressCallback subObjectsProgressUpdater)
  {
   // The metadata file is written last, after the points and every subobject. Anything thrown
   // before that leaves it unwritten.
   MemoryStream mStream = new MemoryStream();
   BinaryWriter bWriter = new BinaryWriter(mStream);

   // metadata
   var archHeader = new ArchiveHeader(ArchiveType.ArchiveMOBJ, 1, 0, meterDescription);
   bWriter.Write(archHeader.GetBytes());

   string metadataFilePath = ".point";
   bWriter.Write(System.Text.Encoding.ASCII.GetBytes(metadataFilePath.PadRight(16, '\0').ToCharArray()), 0, 16);
   // The reader takes this many 60-byte records, so it has to match the records appended below.
   bWriter.Write(measurementObject.SubObjectsCount);

   try
   {
    directory.CreateDirectory(paths[0]); // create target path folder
    ArchiveReaderMPOI.StoreMeasurementPoints(softwareVersion, measurementObject.Points, paths, file, pointsProgressUpdater);

    var subObjects = measurementObject.SubObjects;
    Progress pSubObjects = new Progress("MOBJ->StoreResultsObject : " + paths[0], subObjectsProgressUpdater);
    var pElement = new ProgressElement(0, 99); // this progress element is important for whole progress
    pSubObjects.AddProgressElement(pElement);
    if (subObjects != null && subObjects.Length > 0)
    {     
     // all sub objects constitute one archive to be read, 
     // so the should be handled with one progress element together
     var pElements = new ProgressElement[subObjects.Length];
     {
      for (int i = 0; i < subObjects.Length; i++)
      {
       pElements[i] = new ProgressElement(0, 99);
       pSubObjects.AddProgressElement(pElements[i]);
      }
     }
     for (int i = 0; i < subObjects.Length; i++)
     {
      // For example, i = 7 gives "Subobject_007", 13 characters, which fits the 16-byte path
      // field.
      var subObjectPath = "Subobject_" + i.ToString().PadLeft(3, '0');

      bWriter.Write(StoreSubObject(softwareVersion, subObjects[i], paths, subObjectPath, file, directory, pElements[i].Update));
     }
    }
    else
    {
     subObjectsProgressUpdater(100);
    }

    // write metadata separate archive
    var metadataPath = paths[0] + ".metadata";
    // The metadata is written from offset 0, as one file per object.
    file.WriteBytes(metadataPath, mStream.ToArray(), 0, pElement.Update);
   }
   catch (Exception)
   {
    bWriter.Close();
    throw;
   }
   bWriter.Close();
  }

  // helper methods

  protected static ResultsObject GetSubObjectXmlModel(string softwareVersion, byte[] data,
                                string[] paths, IFile file, Progress.ProgressCallback progressUpdater,
                                IArchiveReader archiveReader)
  {
   // Parses one 60-byte record and reads that subobject's own archive from its subdirectory.
   MemoryStream ms = new MemoryStream(data);
   BinaryReader br = new BinaryReader(ms);

   // first 16 bytes of MOBJ archive format - path of the subobject
   string path = new string(System.Text.Encoding.ASCII.GetChars(br.ReadBytes(16)));
   path = path.TrimEnd(new char[] { '\0' });

   UInt16 subObjectsCount = br.ReadUInt16();
   UInt16 pointsCount = br.ReadUInt16();
   UInt16 pointsCountForWholeSubTree = br.ReadUInt16();
   var name = sosStringConverter.ToString(br.ReadBytes(DataSizeSubObjectName));
   br.Close();

   // let's pass it to the respective reader MOBJ
   var pathsList = new string[paths.Length];
   for (int i = 0; i < paths.Length; i++)
   {
    // Same directory layout as StoreSubObject: parent path plus the record path plus the
    // separator.
    pathsList[i] = paths[i] + path + file.DirectoryPathSeparator;
   }

   ResultsObject subObject = null;
   // A record reporting no content gets an empty object without reading its directory. Progress is
   // still reported as complete.
   if (pointsCount > 0 || subObjectsCount > 0 || pointsCountForWholeSubTree > 0)
   {
    var progress = new Progress("MOBJ->GetSubObject : " + paths[0], progressUpdater);
    {
     var pPoints = new ProgressElement(0, 99); // this progress element is important for whole progress
     var pSubObjects = new ProgressElement(0, 99);
     progress.AddProgressElement(pPoints);
     progress.AddProgressElement(pSubObjects);

     subObject = GetResultsObjectXmlModel(softwareVersion, pathsList, file, path, pPoints.Update, pSubObjects.Update, archiveReader);
    }
   }
   else
   {
    progressUpdater(100);
    subObject = new ResultsObject();
   }
   if (subObject != null)
   {
    subObject.Name = name;
    subObject.Path = path;
   }

   return subObject;
  }

  /// <summary>
  /// Returns the 60-byte record for the parent's metadata, and stores the whole subtree under
  /// paths[i] + subObjectPath + separator.
  /// </summary>
  protected static byte[] StoreSubObject(string softwareVersion, ResultsObject subObject, string[] paths, string subObjectPath,
                                         IFile file, IDirectory directory, Progress.ProgressCallback progressUpdater)
  {
   MemoryStream mStream = new MemoryStream();
   BinaryWriter bWriter = new BinaryWriter(mStream);

   // MOBJ metadata.
   bWriter.Write(System.Text.Encoding.ASCII.GetBytes(subObjectPath.PadRight(DataSizeSubObjectPath, '\0').ToCharArray()), 0, DataSizeSubObjectPath);
   // The reader takes these three counts as UInt16 in this order.
   bWriter.Write(subObject.SubObjectsCount);
   bWriter.Write(subObject.PointsCount);
   bWriter.Write(subObject.PointsCountForWholeSubTree);
   bWriter.Write(sosStringConverter.GetSOSStringBytes(subObject.Name, DataSizeSubObjectName));

   // archives for sub objects

   // this will be an absolute path for function StoreResultsObject
   var pathsList = new string[paths.Length];
   for (int i = 0; i < paths.Length; i++)
   {
    pathsList[i] = paths[i] + subObjectPath + file.DirectoryPathSeparator;
   }

   var progress = new Progress("MOBJ->StoreSubObject : " + paths[0], progressUpdater);
   var pPoints = new ProgressElement(0, 99); // this progress element is important for whole progress
   var pSubObjects = new ProgressElement(0, 99);
   progress.AddProgressElement(pPoints);
   progress.AddProgressElement(pSubObjects);

   StoreResultsObject(softwareVersion, subObject, pathsList, file, directory,
                      pPoints.Update, pSubObjects.Update);

   // The record is taken after the recursive store; that store writes through its own stream, not
   // this one.
   var output = mStream.ToArray();
   bWriter.Close();
   return output;
  }
 }
}
