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
 /// Reader for MEMD archive format.
 /// </summary>
 internal class ArchiveReaderMEMD
 {
  /* description                                              offset           size
   * ___________________________________________________________________________________
   * header                                                          0              16
   * clients count [1..10]                                          16               1
   * 
   * client path [e.g. /465555]                   17+295*number_of_client            16
   * measurement objects count                                +16                    2
   * measurement points count                                 +18                    2
   * client name [null terminated ANSI string]               +20                   74
   * client city [null terminated ANSI string]               +94                   38
   * client zip code [null terminated ANSI string]          +132                   15           
   * client address [null terminated ANSI string]           +147                   74
   * client description [null terminated ANSI string]        +221                   74
   * sum                                                              (16+1) + [0 - 295 * 10 = 2950]               
   */
  private const int DataSizeHeader = 16;
  /// <summary>
  /// Each client block is 16+2+2+74+38+15+74+74 = 295 bytes.
  /// </summary>
  private const int DataSizeClientsCount = 1;
  private const int DataSizeClient = 295;
  private const int DataSizeClientPath = 16;
  public const int MaxLengthClientName = 64;
  private const int DataSizeClientName = 74;
  public const int MaxLengthClientCity = 32;
  private const int DataSizeClientCity = 38;
  public const int MaxLengthClientZipCode = 12;
  private const int DataSizeClientZipCode = 15;
  public const int MaxLengthClientAddress = 64;
  private const int DataSizeClientAddress = 74;
  public const int MaxLengthClientDescription = 64;
  private const int DataSizeClientDescription = 74;
  private const int DataOffsetHeader = 0;
  private const int DataOffsetClientsCount = 16;
  /// <summary>
  /// Client n starts at 17 + 295 * n. For example, client 2 starts at 607.
  /// </summary>
  private const int DataOffsetFirstClient = 16 + 1;

  /// <summary>
  /// object used for string conversion. It handles Polish locale and stuff
  /// conversion rules: TelbetorRules
  /// </summary>
  public static SOSStringConverter sosStringConverter;

  /// <summary>
  /// This method reads client list from a given archive MEMD file. Then it creates a subtree.
  /// </summary>
  /// <param name="softwareVersion">version of the software used to format the archive. The version format is very important.</param>
  /// <param name="path">full path to the archive folder (without dot metadata extension) [e.g. c:/Telbetor/Archives/2013_11_11.00.00.461423/] </param>
  /// <param name="file"></param>
  /// <param name="progressUpdater"></param>
  /// <returns></returns>
  public static ResultsTreeMemory GetResultsTreeMemoryXmlModel(string softwareVersion, string[] paths, IFile file, Progress.ProgressCallback progressUpdater)
  {
   // paths[0] must exist; only it is read.
   var progress = new Progress("MEMD->GetTreeMemory : " + paths[0], progressUpdater);
   var pElementFile = new ProgressElement(0, 99); // this progress element is important for whole progress
   var pElementCreateModel = new ProgressElement(0, 99);
   progress.AddProgressElement(pElementFile);
   progress.AddProgressElement(pElementCreateModel);

   byte[] data = null;
   var filePath = paths[0] + ".metadata";  
   try
   {
    data = file.ReadAllBytes(filePath, pElementFile.Update);
   }
   catch (Exception) // don't care what exception
   {
    // A read failure gives null, not an empty tree.
    return null; // Read error
   }

   ResultsTreeMemory result = new ResultsTreeMemory();

   MemoryStream ms = new MemoryStream(data);
   BinaryReader br = new BinaryReader(ms);

   ArchiveHeader header = new ArchiveHeader(br.ReadBytes(DataSizeHeader));
   // With any other header type the result has no clients.
   if (header.Type == ArchiveType.ArchiveMEMD)
   {
    byte clientsCount = br.ReadByte();  // 1 byte -> value from 0 to 10
    // With zero clients the range is 0 to -1, but Update is never called.
    var pClients = new ProgressElement(0, clientsCount - 1);
    for (int i = 0; i < clientsCount; i++) // when number of clients == 0 , nothing happens
    {
     // The block index becomes Number, which StoreResultsClient uses to find the block's offset.
     result.AddResultsClient(GetResultsClientStub(softwareVersion, br.ReadBytes(DataSizeClient), i));

     pClients.Update(i);
     pElementCreateModel.Update(pClients.CurrentProgress);
    }
   }

   br.Close();
   return result;
  }

  /// <summary>
  /// Whenever we modify a clients data in a tree, we might want to store the data to an archive file.
  /// This wethod modifies a meatadata archive data so that it includes new client data. This metod expectes store method to be used after delete
  /// and it expects delete method to be performed on the same file system object with the same paths as store method.
  /// </summary>
  /// <param name="softwareVersion">version of the software used to format the archive. The version format is very important.</param>
  /// <param name="path">full path to the archive folder (without dot metadata extension) [e.g. c:/Telbetor/Archives/2013_11_11.00.00.461423/] </param>
  /// <param name="file"></param>
  /// <param name="progressUpdater"></param>
  public static void StoreResultsClient(string softwareVersion, ResultsClient client, string[] paths, IFile file, IDirectory directory, Progress.ProgressCallback progressUpdater)
  {
   // Deletes the client's directories first, then overwrites its 295-byte block in place, then
   // stores its objects anew. Any earlier data for the client is gone before the new data is
   // written.
   var progress = new Progress(progressUpdater);
   var pMetadataDelRead = new ProgressElement(0, 99); // this progress element is important for whole progress
   var pMetadataDelWrite = new ProgressElement(0, 99);
   var pMetadataWrite = new ProgressElement(0, 99);
   progress.AddProgressElement(pMetadataDelRead);
   progress.AddProgressElement(pMetadataDelWrite);
   progress.AddProgressElement(pMetadataWrite);

   DeleteResultsClient(client, paths, file, directory, pMetadataDelRead.Update);

   // metadata for an separate client
   using (MemoryStream mStream = new MemoryStream())
   {
    BinaryWriter bWriter = new BinaryWriter(mStream);
    // Padded with zeros to 16 bytes. Longer paths are cut to 16 bytes in the record.
    bWriter.Write(System.Text.Encoding.ASCII.GetBytes(client.Path.PadRight(DataSizeClientPath, '\0').ToCharArray()), 0, DataSizeClientPath);
    bWriter.Write(client.ObjectsCount);
    bWriter.Write(client.PointsCount);
    // The block stays 295 bytes only if each call returns exactly the field size given.
    bWriter.Write(sosStringConverter.GetSOSStringBytes(client.Name, DataSizeClientName));
    bWriter.Write(sosStringConverter.GetSOSStringBytes(client.City, DataSizeClientCity));
    bWriter.Write(sosStringConverter.GetSOSStringBytes(client.ZipCode, DataSizeClientZipCode));
    bWriter.Write(sosStringConverter.GetSOSStringBytes(client.Address, DataSizeClientAddress));
    bWriter.Write(sosStringConverter.GetSOSStringBytes(client.Description, DataSizeClientDescription));

    var filePath = paths[0] + ".metadata";
    // For example, Number 3 writes at 17 + 295 * 3 = 902.
    UInt32 offset = (UInt32)(DataOffsetFirstClient + DataSizeClient * client.Number);
    try
    {
     directory.CreateDirectory(paths[0] + client.Path);
     byte[] buffer = mStream.ToArray();
     file.WriteBytes(filePath, buffer, offset, pMetadataWrite.Update);
    }
    catch (Exception)
    {
     throw;
    }
    bWriter.Close();
   }

   // Objects go under the same per-path client directory that DeleteResultsClient removes.
   if (client.MeasurementObjects != null && client.MeasurementObjects.Length > 0)
   {
    var pathsList = new string[paths.Length];
    for (int i = 0; i < paths.Length; i++)
    {
     pathsList[i] = paths[i] + client.Path + file.DirectoryPathSeparator;
    }

    ArchiveReaderMUSR.StoreResultsObjects(softwareVersion, client.MeasurementObjects, pathsList, file, directory, progressUpdater);                   
   }
  }

  /// <summary>
  /// Recursively deletes the client's directory in every path, with one progress element per path.
  /// </summary>
  public static void DeleteResultsClient(ResultsClient client, string[] paths, IFile file, IDirectory directory, Progress.ProgressCallback progressUpdater)
  {
   var progress = new Progress(progressUpdater);
   var pElements = new ProgressElement[paths.Length]; // this progress element is important for whole progress
   {
    for (int i = 0; i < paths.Length; i++)
    {
     pElements[i] = new ProgressElement(0, 99);
     progress.AddProgressElement(pElements[i]);
    }
   }

   for (int i = 0; i < paths.Length; i++)
   {
    directory.DeleteDirectory(paths[i] + client.Path + file.DirectoryPathSeparator, 
                              true, pElements[i].Update);
   }
  }

  /// <summary>
  /// reads data from archive buffer check document: TelbetorSystemDocuments/Architektura/ArchitekturaArchiwumPomiarowWyników
  /// </summary>
  /// <param name="data">byte structure as in the archive file</param>
  /// <param name="clientNumber">Client sequence number</param>
  /// <returns></returns>
  protected static ResultsClient GetResultsClientStub(string softwareVersion, byte[] data, int clientNumber)
  {
   ResultsClient resultsClient = null;
   MemoryStream ms = new MemoryStream(data);
   BinaryReader br = new BinaryReader(ms);
   // Strips the zero padding written by StoreResultsClient.
   string path = new string(System.Text.Encoding.ASCII.GetChars(br.ReadBytes(DataSizeClientPath)));
   path = path.TrimEnd(new char[] { '\0' });
   // BinaryReader reads these two counts little-endian.
   UInt16 numberOfObjects = br.ReadUInt16();
   UInt16 numberOfPoints = br.ReadUInt16();

   resultsClient = new ResultsClient(sosStringConverter.ToString(br.ReadBytes(DataSizeClientName)));
   resultsClient.Number = clientNumber;
   resultsClient.ObjectsCount = numberOfObjects;
   resultsClient.PointsCount = numberOfPoints;
   resultsClient.City = sosStringConverter.ToString(br.ReadBytes(DataSizeClientCity));
   resultsClient.ZipCode = sosStringConverter.ToString(br.ReadBytes(DataSizeClientZipCode));
   resultsClient.Address = sosStringConverter.ToString(br.ReadBytes(DataSizeClientAddress));
   resultsClient.Description = sosStringConverter.ToString(br.ReadBytes(DataSizeClientDescription));

   br.Close();
   return resultsClient;
  }
 }
}
