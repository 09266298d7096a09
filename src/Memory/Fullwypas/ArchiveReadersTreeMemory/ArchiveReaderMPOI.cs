using System;
using System.IO;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Common.Fullwypas.ArchiveSystem;
using Telbetor.Common.Fullwypas.CharacterConversion;
using Telbetor.Memory;
using Telbetor.Memory.Tree.ResultsXmlModel;

namespace Telbetor.Memory.Fullwypas.ArchiveReadersTreeMemory
{
 /// <summary>
 /// This reader reads an MPOI archive format. This is a container of MUSR format archives.
 /// The container aggregates measurements according to the various kind of measurement points.
 /// </summary>
 internal class ArchiveReaderMPOI
 {
  /* MPOI description                                        offset           size
   * _______________________________________________________________________________
   * header                                                          0            16
   * number of measurement points [0-55]                            16             2
   *                                                   
   * path of the measurement data [e.g. /51255.pom]       18+55* number             16
   * number of stored values                                       +16             1
   * name [null terminated ANSI string]                            +17            38
   *                                                                                18+55* max
   * sum                                                                           18+55*55 = 3043
   *
   * 51255.com - [0-254] measurements of different parameters
   */
  private const int DataSizeHeader = 16;
  private const int DataSizePointsCount = 2;
  private const int DataSizeBody = 16 + 1 + 38;  // DataSizePath + number of stored values{1, 2, 3} + Name
  public const int DataSizePath = 16;
  public const int MaxLengthName = 32;
  private const int DataSizeName = 38;
  private const int DataOffsetHeader = 0;
  private const int DataOffsetPointsCount = 16;
  private const int DataOffsetFirstPoint = 16 + 2;
    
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
  /// Gets measurement point data structure for MPOI format archive
  /// </summary>
  /// <param name="softwareVersion">version of the software used to format the archive. The version format is very important.</param>
  /// <param name="path">this path mast not truncate parent MOBJ path. It's e.g. c:/Telbetor/Archives/2013_11_11.00.00.461423/460001.point. Reading the 
  /// archive meets MPOI specification</param>
  /// <param name="file">Returns measurements in XML structure which is part of the archve tree model</param>
  /// <param name="progressUpdate"></param>
  /// <param name="archiveReader"></param>
  /// <returns>Returns measurement point data in XML structure. Constructed from archived metadata.</returns>
  public static ResultsPoint[] GetMeasurementPointsXmlModel(string softwareVersion, string[] paths, IFile file,
                                                            Progress.ProgressCallback progressUpdate, 
                                                            IArchiveReader archiveReader)
  {
   byte[] data = null;
   // Only paths[0] locates the .point file; the other entries in paths are used only as prefixes
   // for each point's data.
   var filePath = paths[0] + ".point";  

   try
   {
    data = file.ReadAllBytes(filePath);
   }
   catch (Exception) // don't care what exception
   {
    // Any read failure yields null without calling progressUpdate. A wrong header type also gives
    // null, so a caller cannot tell the two apart.
    return null; // Read error
   }
   
   ResultsPoint[] measurementPoints = null;
   if (data != null)
   {
    MemoryStream ms = new MemoryStream(data);
    BinaryReader br = new BinaryReader(ms);
    ArchiveHeader header = new ArchiveHeader(br.ReadBytes(DataSizeHeader));

    // Any other archive type returns null with no progress callback.
    if (header.Type == ArchiveType.ArchiveMPOI)
    {
     // BinaryReader reads the count little-endian.
     UInt16 numberOfPoints = br.ReadUInt16();
     if (numberOfPoints > 0)
     {
      // don't need unused paints here
      measurementPoints = new ResultsPoint[numberOfPoints];
      var procPoints = new Progress("MPOI->GetPoints : " + paths[0], progressUpdate);
      // this progress element is important for whole progress
      var pElement = new ProgressElement(0, (int)numberOfPoints);
      procPoints.AddProgressElement(pElement);
      // Records are read back to back, so each must be exactly DataSizeBody bytes for the next one
      // to start in the right place.
      for (int i = 0; i < numberOfPoints; i++) // when numberOfPoints == 0, nothing happens
      {
       // read metadata
       measurementPoints[i] = GetPointXmlModel(softwareVersion, br.ReadBytes(DataSizeBody), paths, file, archiveReader);
       // Runs from 1 to numberOfPoints, so the element reaches its maximum after the last point.
       pElement.Update(i+1);
      }
     }
     else
     {
      // No progress element exists here, so completion is reported directly. The result stays
      // null, not an empty array.
      progressUpdate(100); //done
     }
    }
    br.Close();
   }
   else // no file
   {
    progressUpdate(100); //done
   }

   return measurementPoints;
  }

  /// <summary>
  /// Flushes the whole points
  /// </summary>
  /// <param name="softwareVersion"></param>
  /// <param name="measurementPoints"></param>
  /// <param name="paths"></param>
  /// <param name="file"></param>
  /// <param name="progressUpdate"></param>
  public static void StoreMeasurementPoints(string softwareVersion, ResultsPoint[] measurementPoints, string[] paths,
                                            IFile file, Progress.ProgressCallback progressUpdate)
  {
   // The whole file is built in memory and written in one call at the end, so nothing reaches the
   // file if serialising a point throws.
   MemoryStream mStream = new MemoryStream();
   BinaryWriter bWriter = new BinaryWriter(mStream);
   // Stamped as MPOI so that GetMeasurementPointsXmlModel accepts the file.
   var archHeader = new ArchiveHeader(ArchiveType.ArchiveMPOI, 1, 0, meterDescription);
   bWriter.Write(archHeader.GetBytes());

   ushort numberOfPoints = 0;
   if (measurementPoints != null)
   {
    // The cast keeps only the low 16 bits: 65537 points would be stored as 1, and only that many
    // records are written.
    numberOfPoints = (ushort)measurementPoints.Length;
   }
   bWriter.Write(numberOfPoints);

   var procPoints = new Progress("MPOI->StoreMeasurementPoints : " + paths[0], progressUpdate);
   // pElement tracks the final file write, and pSinglePoint tracks the records.
   var pElement = new ProgressElement(0, 99); // this progress element is important for whole progress
   procPoints.AddProgressElement(pElement);
   if (numberOfPoints > 0)
   {
    var pSinglePoint = new ProgressElement(0, (int)numberOfPoints);
    procPoints.AddProgressElement(pSinglePoint);
    for (int i = 0; i < numberOfPoints; i++)
    {
     bWriter.Write(StorePoint(softwareVersion, measurementPoints[i], paths, file));
     pSinglePoint.Update(i+1);
    }
   }
   else
   {
    progressUpdate(100);
   }

   try
   {
    // write data to separate file
    var filePath = paths[0] + ".point";
    file.WriteBytes(filePath, mStream.ToArray(), 0, pElement.Update);
   }
   catch (Exception)
   {
    // The writer is closed before the exception is rethrown unchanged.
    bWriter.Close();
    throw;
   }
   bWriter.Close();
  }
 
  // helper methods
  protected static ResultsPoint GetPointXmlModel(string softwareVersion, byte[] data, string[] paths,
                                       IFile file, IArchiveReader archiveReader)
  {
   ResultsPoint point = null;
   MemoryStream ms = new MemoryStream(data);
   BinaryReader br = new BinaryReader(ms);

   point = new ResultsPoint();     

   // Bytes above 127 decode as '?'. The trailing NULs that pad the fixed 16-byte field are
   // trimmed.
   string path = new string(System.Text.Encoding.ASCII.GetChars(br.ReadBytes(DataSizePath)));
   path = path.TrimEnd(new char[] { '\0' });
   point.Path = path;
   byte todo = br.ReadByte();
   todo = (byte)(~todo & 0xff); // when the MSUR archive data is stored to the file, bitfield Todo variable is inverted with IEC7 bit.          

   // sosStringConverter must be assigned before any read or store, or this throws
   // NullReferenceException.
   point.Name = sosStringConverter.ToString(br.ReadBytes(DataSizeName));

   br.Close();

   // let's pass it to the respective reader MUSR
   var pathsList = new string[paths.Length];
   for (int i = 0; i < paths.Length; i++)
   {
    // This is plain concatenation, so point.Path must carry its own leading separator.
    pathsList[i] = paths[i] + point.Path;
   }

   if (todo > 0) // don't read files whihc are plainly normatives
   {
    // Only reached with a nonzero inverted byte; a stored 0xFF reads as 0 and skips this call.
    var resultSets = archiveReader.GetResultsSetsXmlModel(todo, pathsList, file);

    foreach (var resultSet in resultSets)
    {
     point.AddResultSet(resultSet);
    }
   }
   return point;
  }

  protected static byte[] StorePoint(string softwareVersion, ResultsPoint point, string[] paths, IFile file)
  {
   MemoryStream mStream = new MemoryStream();
   BinaryWriter bWriter = new BinaryWriter(mStream);

   // Paths longer than 16 characters are cut to 16, and shorter ones are NUL-padded, which the
   // reader trims.
   bWriter.Write(System.Text.Encoding.ASCII.GetBytes(point.Path.PadRight(DataSizePath, '\0').ToCharArray()), 0, DataSizePath);
   byte todo = 0;
   // This is always 0 inverted, so 0xFF goes to disk. GetPointXmlModel turns it back into 0, so a
   // point stored here loads without result sets.
   todo = (byte)(~todo & 0xff); // when the MSUR archive data is stored to the file, bitfield Todo variable is inverted with IEC7 bit.   
   bWriter.Write(todo);
   // The name must fill exactly DataSizeName bytes so the record totals 55 bytes.
   bWriter.Write(sosStringConverter.GetSOSStringBytes(point.Name, DataSizeName));
   var output = mStream.ToArray();
   bWriter.Close();
   return output;
  }
 }
}
