/*
 * Converts between a page-based raw memory image on the disc path and the results model of
 * clients, objects, sub-objects and measurement points. Reading starts at the root element's first
 * ten client slots and walks the shared EntryTreeElement tree downward. Each client, object and
 * sub-object description page is decoded into fixed-width SOS strings, and point pages are handed
 * to the archive reader to build result sets. Writing runs the other way: it allocates free pages
 * from the same root, writes each page after passing it through CRC16IBM.Add, builds new tree
 * elements, puts the client into its root slot and serializes and writes the whole tree. Nested
 * Progress and ProgressElement pairs give each level a share of the caller's progress callback.
 */
namespace Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using Telbetor.Common;
  using Telbetor.Common.FileSystem;
  using Telbetor.Common.Fullwypas.CharacterConversion;
  using Telbetor.Memory.Tree.ResultsXmlModel;
  using ProgressCallback = Telbetor.Common.Progress.ProgressCallback;
  using ResultsSet = Telbetor.Memory.ResultsXmlModel.ResultsSet;

  /// <summary>
  /// Holds the raw-memory collaborators for one disc path and performs the read and store
  /// operations on them. The root tree element is shared state that every read walks and every
  /// store mutates.
  /// </summary>
  internal class ArchiveReaderStorerRaw
  {
    /// <summary>
    /// Client description widths in bytes, in this order: name 74, city 38, zip code 15, address
    /// 74, description 74, giving 275 bytes in total. GetResultsClientStub and StoreResultsClient
    /// must read and write the fields in the same order and widths, or stored clients decode into
    /// shifted fields.
    /// </summary>
    private const int DataSizeClientName = 74;

    private const int DataSizeClientCity = 38;

    private const int DataSizeClientZipCode = 15;

    private const int DataSizeClientAddress = 74;

    private const int DataSizeClientDescription = 74;

    /// <summary>
    /// Width of a top-level object name on its description page; sub-objects use the 38-byte width
    /// below instead.
    /// </summary>
    private const int DataSizeObjectName = 74;

    // Size of SOS string.
    private const int DataSizeSubObjectName = 38;

    /// <summary>
    /// Selects the page layout StoreMeasurementPoints uses: two points per page, or four pages per
    /// point.
    /// </summary>
    private MeterModel m_MeterModel = null;

    private SOSStringConverter m_SOSStringConverter = null;

    private string m_SoftwareVersion = null;

    private string m_DiscPath = null;

    private IRaw m_Raw = null;

    /// <summary>
    /// Tree of entries shared by reads and writes; it also hands out free page numbers and writes
    /// the serialized entries back.
    /// </summary>
    private RawTreeMemoryRootElement m_RawTreeRoot = null;

    /// <summary>
    /// Converts a point's raw data bytes into result sets while points are being read.
    /// </summary>
    private IArchiveReaderRawResultsSetGetter m_ArchiveReader = null;

    public ArchiveReaderStorerRaw(MeterModel meterModel, SOSStringConverter sosStringConverter, string softwareVersion, string discPath, IRaw raw, RawTreeMemoryRootElement rawTreeRoot, IArchiveReaderRawResultsSetGetter archiveReader)
    {
      m_MeterModel = meterModel;
      m_SOSStringConverter = sosStringConverter;
      m_SoftwareVersion = softwareVersion;
      m_DiscPath = discPath;
      m_Raw = raw;
      m_RawTreeRoot = rawTreeRoot;
      m_ArchiveReader = archiveReader;
    }

    /// <summary>
    /// Gets the results tree memory xml model.
    /// </summary>
    /// <param name="progressUpdater">The progress updater.</param>
    /// <returns></returns>
    public ResultsTreeMemory GetResultsTreeMemoryXmlModel(ProgressCallback progressUpdater)
    {
      // The top-level element spans 0..99, and the client loop reports into it through a second
      // element spanning 0..9.
      Progress resultsTreeMemoryReadProgress = new Progress("MEMD->GetTreeMemory : " + m_DiscPath, progressUpdater);
      ProgressElement memoryDeviceReaderProgress = new ProgressElement(0, 99);
      resultsTreeMemoryReadProgress.AddProgressElement(memoryDeviceReaderProgress);
      ResultsTreeMemory outputResults = new ResultsTreeMemory();
      ProgressElement localClientsReadProgress = new ProgressElement(0, 9);
      // Exactly ten client slots are read, so the root must have at least ten children. Slot index
      // i becomes the client number, so slot 3 yields client 3.
      for (int i = 0; i < 10; i++)
      {
        outputResults.AddResultsClient(GetResultsClientStub(m_RawTreeRoot.TreeRootElement.m_ChildrenList[i], i));
        localClientsReadProgress.Update(i);
        memoryDeviceReaderProgress.Update(localClientsReadProgress.CurrentProgress);
      }

      return outputResults;
    }

    /// <summary>
    /// Gets the results client stub.
    /// </summary>
    /// <param name="clientEntry">The client element.</param>
    /// <param name="clientNumber">The client index.</param>
    /// <returns></returns>
    protected ResultsClient GetResultsClientStub(EntryTreeElement clientEntry, int clientNumber)
    {
      ResultsClient client = null;
      UInt16 objectCount = 0;
      UInt16 pointCount = 0;
      // The count includes clientEntry itself. A client with two child objects and no sub-objects
      // gives objectCount 3.
      EntryTreeElement.CountObjectsAndPoints(clientEntry, ref objectCount, ref pointCount);
      byte[] data;
      SPageIdxDescription clientDescription = default(SPageIdxDescription);
      try
      {
        // A failed read or conversion is swallowed here and leaves clientDescription at its
        // default value.
        data = m_Raw.ReadPage(m_DiscPath, clientEntry.m_Entry.Page());
        clientDescription = StructConverter.BytesToStruct<SPageIdxDescription>(data);
      }
      catch (Exception)
      {
      }

      // Fields are read back to back from the description array. The first 74 bytes are the name,
      // then 38 city, 15 zip code, 74 address and 74 description.
      MemoryStream ms = new MemoryStream(clientDescription.idxDescription.description);
      BinaryReader br = new BinaryReader(ms);
      client = new ResultsClient(m_SOSStringConverter.ToString(br.ReadBytes(DataSizeClientName)));
      client.Number = clientNumber;
      client.ObjectsCount = objectCount;
      client.PointsCount = pointCount;
      client.City = m_SOSStringConverter.ToString(br.ReadBytes(DataSizeClientCity));
      client.ZipCode = m_SOSStringConverter.ToString(br.ReadBytes(DataSizeClientZipCode));
      client.Address = m_SOSStringConverter.ToString(br.ReadBytes(DataSizeClientAddress));
      client.Description = m_SOSStringConverter.ToString(br.ReadBytes(DataSizeClientDescription));

      return client;
    }

    /// <summary>
    /// Stores the results client.
    /// </summary>
    /// <param name="client">The client.</param>
    /// <param name="progressUpdater">The progress updater.</param>
    /// <returns></returns>
    public bool StoreResultsClient(ResultsClient client, ProgressCallback progressUpdater)
    {
      // One element spanning 0..99 receives all progress from storing this client's objects.
      Progress storeResultsClientProgress = new Progress(progressUpdater);
      ProgressElement clientWritingProgress = new ProgressElement(0, 99);
      storeResultsClientProgress.AddProgressElement(clientWritingProgress);

      // Packs the five client fields at their fixed widths into one 275-byte buffer, matching the
      // read order in GetResultsClientStub.
      MemoryStream descriptionStream = new MemoryStream();
      BinaryWriter descriptionWriter = new BinaryWriter(descriptionStream);
      descriptionWriter.Write(m_SOSStringConverter.GetSOSStringBytes(client.Name, DataSizeClientName));
      descriptionWriter.Write(m_SOSStringConverter.GetSOSStringBytes(client.City, DataSizeClientCity));
      descriptionWriter.Write(m_SOSStringConverter.GetSOSStringBytes(client.ZipCode, DataSizeClientZipCode));
      descriptionWriter.Write(m_SOSStringConverter.GetSOSStringBytes(client.Address, DataSizeClientAddress));
      descriptionWriter.Write(m_SOSStringConverter.GetSOSStringBytes(client.Description, DataSizeClientDescription));

      SPageIdxDescription clientDescriptionPage = SPageIdxDescription.CreateInitializedInstance();
      // The buffer is copied into the start of a freshly initialized description page; the rest of
      // the page keeps its initialized contents.
      Array.Copy(descriptionStream.ToArray(), clientDescriptionPage.idxDescription.description, descriptionStream.Length);

      UInt16 objectPageNumber;
      // Returns false before anything is written if the root has no free page left.
      if (!m_RawTreeRoot.GetFreePage(out objectPageNumber))
      {
        return false;
      }

      clientDescriptionPage.idxDescription.usDescribedPageNumber = objectPageNumber;
      // usSize records 275, the packed length. Length is read before the writer is closed because
      // closing the BinaryWriter also closes the MemoryStream, after which Length would throw.
      clientDescriptionPage.idxDescription.usSize = (UInt16)descriptionStream.Length;
      descriptionWriter.Close();
      try
      {
        // A write failure is reported as false; the tree is not modified in that case.
        m_Raw.WritePage(m_DiscPath, objectPageNumber, CRC16IBM.Add(StructConverter.StructToBytes(clientDescriptionPage)));
      }
      catch (Exception)
      {
        return false;
      }

      // The last-child flag is set only for client number 9, the final one of the ten root slots.
      // The children flag is always true because every stored client gets at least one object.
      Entry objectEntry = Entry.CreateObject(objectPageNumber, client.Number == 9, true);
      EntryTreeElement objectElement = new EntryTreeElement(objectEntry, new List<Entry>());
      EntryTreeElement[] storedObjects;
      // With no objects, a single default object named "Object" is stored, so the client slot
      // never ends up without children.
      if (client.MeasurementObjects != null && client.MeasurementObjects.Length > 0)
      {
        storedObjects = StoreResultsObjects(client.MeasurementObjects, clientWritingProgress.Update);
      }
      else
      {
        ResultsObject measurementObject = new ResultsObject();
        measurementObject.Name = "Object";
        storedObjects = StoreResultsObjects(new ResultsObject[] { measurementObject }, clientWritingProgress.Update);
      }

      // StoreResultsObjects returns null when any object store throws. That is reported as false,
      // and the root slot is left unchanged.
      if (storedObjects == null)
      {
        return false;
      }

      objectElement.m_ChildrenList = new List<EntryTreeElement>(storedObjects);

      // Replaces whatever element was in the client's root slot, so client.Number must be 0..9.
      m_RawTreeRoot.TreeRootElement.m_ChildrenList[client.Number] = objectElement;

      Queue<Entry> entries = new Queue<Entry>();
      // The whole tree is serialized into the queue, not only this client, and WriteEntries
      // decides the final result.
      m_RawTreeRoot.ValidateAndSerialize(entries, m_RawTreeRoot.TreeRootElement, false);
      if (m_RawTreeRoot.WriteEntries(entries))
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Gets the results objects xml model.
    /// </summary>
    /// <param name="clientElement">The client element.</param>
    /// <param name="progressUpdater">The progress updater.</param>
    /// <returns></returns>
    public ResultsObject[] GetResultsObjectsXmlModel(EntryTreeElement clientElement, ProgressCallback progressUpdater)
    {
      // Each direct child of the client element is one object, and each one gets its own 0..99
      // progress element.
      UInt16 objectCount = (UInt16)clientElement.m_ChildrenList.Count;
      ResultsObject[] resultsObjectsXmlModel = new ResultsObject[objectCount];
      if (objectCount > 0)
      {
        Progress localObjectsReadProgress = new Progress("MUSR->GetObjects : localObjectsReadProgress", progressUpdater);
        ProgressElement[] objectElementReadProgress = new ProgressElement[objectCount];
        for (int i = 0; i < objectCount; i++)
        {
          objectElementReadProgress[i] = new ProgressElement(0, 99);
          localObjectsReadProgress.AddProgressElement(objectElementReadProgress[i]);
        }

        for (int i = 0; i < objectCount; i++)
        {
          byte[] data;
          SPageIdxDescription objectDescription = default(SPageIdxDescription);
          EntryTreeElement objectElement = clientElement.m_ChildrenList[i];
          try
          {
            // As with clients, a failed read leaves objectDescription at its default value.
            data = m_Raw.ReadPage(m_DiscPath, objectElement.m_Entry.Page());
            objectDescription = StructConverter.BytesToStruct<SPageIdxDescription>(data);
          }
          catch (Exception)
          {
          }

          MemoryStream ms = new MemoryStream(objectDescription.idxDescription.description);
          BinaryReader br = new BinaryReader(ms);
          // Only the first 74 bytes of an object's description are its name.
          string name = m_SOSStringConverter.ToString(br.ReadBytes(DataSizeObjectName));
          // Paths come from the position in the list, zero-padded to three digits: index 7 gives
          // "Object_007" and index 12 gives "Object_012".
          string path = "Object_" + i.ToString().PadLeft(3, '0');
          br.Close();

          // objectsCount and pointsCount cover the direct children and point entries only.
          // subPointsCount, from the recursive count, also includes points below sub-objects.
          ushort objectsCount = (ushort)objectElement.m_ChildrenList.Count;
          ushort pointsCount = (ushort)objectElement.m_PointsList.Count;
          ushort subObjectsCount = 0;
          ushort subPointsCount = 0;
          EntryTreeElement.CountObjectsAndPoints(objectElement, ref subObjectsCount, ref subPointsCount);
          // Objects with children or points are parsed fully, with their progress split between
          // points and sub-objects. Empty ones become a bare ResultsObject and report 100 straight
          // away.
          if (objectsCount > 0 || pointsCount > 0 || subPointsCount > 0)
          {
            Progress objectReadProgress = new Progress("MUSR->GetObject : objectReadProgress", objectElementReadProgress[i].Update);
            ProgressElement pointsReadProgress = new ProgressElement(0, 99);
            ProgressElement subObjectsReadProgress = new ProgressElement(0, 99);
            objectReadProgress.AddProgressElement(pointsReadProgress);
            objectReadProgress.AddProgressElement(subObjectsReadProgress);
            resultsObjectsXmlModel[i] = GetResultsObjectXmlModel(objectElement, pointsReadProgress.Update, subObjectsReadProgress.Update);
          }
          else
          {
            objectElementReadProgress[i].Update(100);
            resultsObjectsXmlModel[i] = new ResultsObject();
          }

          // Name and path come from this level's description and index, and they overwrite
          // anything the recursive parse set.
          if (resultsObjectsXmlModel[i] != null)
          {
            resultsObjectsXmlModel[i].Name = name;
            resultsObjectsXmlModel[i].Path = path;
          }
        }
      }

      return resultsObjectsXmlModel;
    }

    /// <summary>
    /// Stores the results objects.
    /// </summary>
    /// <param name="measurementObjects">The measurement objects.</param>
    /// <param name="progressUpdater">The progress updater.</param>
    /// <returns></returns>
    public EntryTreeElement[] StoreResultsObjects(ResultsObject[] measurementObjects, ProgressCallback progressUpdater)
    {
      // The result array has one slot per input object in input order. An empty input returns an
      // empty array without creating progress.
      EntryTreeElement[] objectElements = new EntryTreeElement[measurementObjects.Length];
      if (measurementObjects.Length > 0)
      {
        Progress localObjectsWriteProgress = new Progress("MUSR->StoreResultsObjects : localObjectsWriteProgress", progressUpdater);
        ProgressElement[] clientObjectWriteProgress = new ProgressElement[measurementObjects.Length];
        for (int i = 0; i < measurementObjects.Length; i++)
        {
          clientObjectWriteProgress[i] = new ProgressElement(0, 99);
          localObjectsWriteProgress.AddProgressElement(clientObjectWriteProgress[i]);
        }

        // Any exception from any object abandons the whole batch and returns null. Pages written
        // for earlier objects are not released.
        try
        {
          for (int i = 0; i < measurementObjects.Length; i++)
          {
            Progress objectWriteProgress = new Progress("MUSR->StoreResultsObjects : objectWriteProgress", clientObjectWriteProgress[i].Update);
            ProgressElement pointsWriteProgress = new ProgressElement(0, 99);
            ProgressElement subObjectsWriteProgress = new ProgressElement(0, 99);
            objectWriteProgress.AddProgressElement(pointsWriteProgress);
            objectWriteProgress.AddProgressElement(subObjectsWriteProgress);
            // Top-level object names are encoded at 74 bytes. Only the final object in the array
            // is flagged as the last child.
            objectElements[i] = StoreResultsObject(measurementObjects[i], m_SOSStringConverter.GetSOSStringBytes(measurementObjects[i].Name, DataSizeObjectName), i == measurementObjects.Length - 1, pointsWriteProgress.Update, subObjectsWriteProgress.Update);
          }
        }
        catch (Exception)
        {
          return null;
        }
      }

      return objectElements;
    }

    /// <summary>
    /// Gets the results object.
    /// </summary>
    /// <param name="objectElement">The object element.</param>
    /// <returns></returns>
    public ResultsObject GetResultsObjectXmlModel(EntryTreeElement objectElement, ProgressCallback pointsProgressUpdater, ProgressCallback subObjectsProgressUpdater)
    {
      // Recursive reader for one object. It reads its point entries first, then each child element
      // as a sub-object, and calls itself for every child.
      UInt16 subobjectCount = (UInt16)objectElement.m_ChildrenList.Count;
      // Points found directly on this object are added to it; when there are none, the points half
      // of the progress is reported complete.
      ResultsPoint[] points = GetMeasurementPointsXmlModel(objectElement.m_PointsList.ToArray(), pointsProgressUpdater);

      ResultsObject measurementObject = new ResultsObject();
      if (points != null && points.Length > 0)
      {
        foreach (ResultsPoint point in points)
        {
          measurementObject.AddPoint(point);
        }
      }
      else
      {
        pointsProgressUpdater(100);
      }

      if (subobjectCount > 0)
      {
        Progress subObjectsProgress = new Progress("MOBJ->GetObject : subObjectsProgress", subObjectsProgressUpdater);
        ProgressElement[] subObjectsReadProgress = new ProgressElement[subobjectCount];
        for (int i = 0; i < subobjectCount; i++)
        {
          subObjectsReadProgress[i] = new ProgressElement(0, 99);
          subObjectsProgress.AddProgressElement(subObjectsReadProgress[i]);
        }

        for (int i = 0; i < subobjectCount; i++)
        {
          byte[] data;
          SPageIdxDescription subObjectDescription = default(SPageIdxDescription);
          EntryTreeElement subObjectElement = objectElement.m_ChildrenList[i];
          try
          {
            // Sub-object description pages are read like object pages; a failure leaves the struct
            // at its default value.
            data = m_Raw.ReadPage(m_DiscPath, objectElement.m_ChildrenList[i].m_Entry.Page());
            subObjectDescription = StructConverter.BytesToStruct<SPageIdxDescription>(data);
          }
          catch (Exception)
          {
          }

          MemoryStream ms = new MemoryStream(subObjectDescription.idxDescription.description);
          BinaryReader br = new BinaryReader(ms);
          // Sub-object names take 38 bytes, matching the width StoreResultsObject uses when
          // storing children.
          string measurementObjectName = m_SOSStringConverter.ToString(br.ReadBytes(DataSizeSubObjectName));
          string measurementObjectPath = "Subobject_" + i.ToString().PadLeft(3, '0');
          br.Close();

          ushort objectsCount = 0;
          ushort pointsCount = 0;
          ResultsObject subMeasurementObject = null;
          // subobjectCount is above zero inside this loop, so every sub-object takes the recursive
          // branch.
          if (subobjectCount > 0 || objectsCount > 0 || pointsCount > 0)
          {
            Progress readProgress = new Progress("MOBJ->GetSubObject : readProgress", subObjectsReadProgress[i].Update);
            ProgressElement localObjectsReadProgress = new ProgressElement(0, 99);
            ProgressElement pointsReadProgress = new ProgressElement(0, 99);
            readProgress.AddProgressElement(localObjectsReadProgress);
            readProgress.AddProgressElement(pointsReadProgress);
            // Each recursion level creates its own nested Progress, so deeper levels report into a
            // shrinking share of the top-level range.
            subMeasurementObject = GetResultsObjectXmlModel(subObjectElement, localObjectsReadProgress.Update, pointsReadProgress.Update);
          }
          else
          {
            subObjectsReadProgress[i].Update(100);
            subMeasurementObject = new ResultsObject();
          }

          if (subMeasurementObject != null)
          {
            subMeasurementObject.Name = measurementObjectName;
            subMeasurementObject.Path = measurementObjectPath;
          }

          // Sub-objects are added in child-list order, which matches the order their
          // "Subobject_NNN" paths are numbered in.
          measurementObject.AddSubObject(subMeasurementObject);
        }
      }
      else
      {
        // Without children, the sub-object half of the progress is completed directly.
        subObjectsProgressUpdater(100);
      }

      return measurementObject;
    }

    /// <summary>
    /// Stores the results object.
    /// </summary>
    /// <param name="measurementObject">The measurement object.</param>
    /// <param name="objectName">Name of the object.</param>
    /// <param name="lastChild">if set to <c>true</c> [last child].</param>
    /// <returns></returns>
    public EntryTreeElement StoreResultsObject(ResultsObject measurementObject, byte[] objectName, bool lastChild, ProgressCallback pointsProgressUpdater, ProgressCallback subObjectsProgressUpdater)
    {
      EntryTreeElement element = null;
      try
      {
        // Writes the object's description page first. Only the name bytes are placed on it, and
        // usSize records their length, 74 for objects or 38 for sub-objects.
        SPageIdxDescription objectDescriptionPage = SPageIdxDescription.CreateInitializedInstance();
        // objectName must not be longer than the page's description array, or Array.Copy throws.
        Array.Copy(objectName, objectDescriptionPage.idxDescription.description, objectName.Length);

        UInt16 objectPageNumber;
        // Running out of pages throws FetchException; StoreResultsObjects turns that into a null
        // result.
        if (!m_RawTreeRoot.GetFreePage(out objectPageNumber))
        {
          throw new FetchException(ErrorID.FILEERROR);
        }

        objectDescriptionPage.idxDescription.usDescribedPageNumber = objectPageNumber;
        objectDescriptionPage.idxDescription.usSize = (ushort)objectName.Length;
        m_Raw.WritePage(m_DiscPath, objectPageNumber, CRC16IBM.Add(StructConverter.StructToBytes(objectDescriptionPage)));

        // The entry's children flag is true only when the model object reports sub-objects.
        Entry objectEntry = Entry.CreateObject(objectPageNumber, lastChild, measurementObject.SubObjectsCount > 0);

        Entry[] resultsObjectEntriesWithPoints = null;
        // Point entries returned by StoreMeasurementPoints become this element's point list.
        // Without points, the list is empty and the points half of progress is completed.
        if (measurementObject.Points != null && measurementObject.Points.Length > 0)
        {
          resultsObjectEntriesWithPoints = StoreMeasurementPoints(measurementObject.Points, pointsProgressUpdater);
        }
        else
        {
          pointsProgressUpdater(100);
        }

        if (resultsObjectEntriesWithPoints != null)
        {
          element = new EntryTreeElement(objectEntry, new List<Entry>(resultsObjectEntriesWithPoints));
        }
        else
        {
          element = new EntryTreeElement(objectEntry, new List<Entry>());
        }

        var subObjects = measurementObject.SubObjects;
        // The sub-object Progress is created in both branches, but it only gets elements when
        // there are children to store.
        Progress subObjectsProgress = new Progress("MOBJ->StoreResultsObject : subObjectsProgress", subObjectsProgressUpdater);
        if (subObjects != null && subObjects.Length > 0)
        {
          ProgressElement[] subObjectsWriteProgress = new ProgressElement[subObjects.Length];
          for (int i = 0; i < subObjects.Length; i++)
          {
            subObjectsWriteProgress[i] = new ProgressElement(0, 99);
            subObjectsProgress.AddProgressElement(subObjectsWriteProgress[i]);
          }

          // Children are stored depth first, each with a 38-byte name, and only the final child in
          // the array is flagged as last.
          element.m_ChildrenList = new List<EntryTreeElement>();
          for (int i = 0; i < subObjects.Length; i++)
          {
            Progress writeProgress = new Progress("MOBJ->StoreSubObject : writeProgress", subObjectsWriteProgress[i].Update);
            ProgressElement localObjectsWriteProgress = new ProgressElement(0, 99);
            ProgressElement pointsWriteProgress = new ProgressElement(0, 99);
            writeProgress.AddProgressElement(localObjectsWriteProgress);
            writeProgress.AddProgressElement(pointsWriteProgress);
            element.m_ChildrenList.Add(StoreResultsObject(subObjects[i], m_SOSStringConverter.GetSOSStringBytes(subObjects[i].Name, DataSizeSubObjectName), i == subObjects.Length - 1, localObjectsWriteProgress.Update, pointsWriteProgress.Update));
          }
        }
        else
        {
          subObjectsProgressUpdater(100);
        }
      }
      catch (Exception)
      {
        throw;
      }

      return element;
    }

    /// <summary>
    /// Delegate used for reading results set XML model from archive.
    /// </summary>
    /// <param name="label">The label.</param>
    /// <param name="data">The data.</param>
    private delegate void SPointToResultsPointDelegate(byte[] label, byte[] data);

    /// <summary>
    /// Gets the measurement points xml model.
    /// </summary>
    /// <param name="pointEntries">The point entries.</param>
    /// <param name="progressUpdate">The progress update.</param>
    /// <returns></returns>
    public ResultsPoint[] GetMeasurementPointsXmlModel(Entry[] pointEntries, ProgressCallback progressUpdate)
    {
      // Reads point pages in entry order and rebuilds points from them. Two-point pages yield up
      // to two points each; four-page points are joined from consecutive part pages.
      List<ResultsPoint> pointsList = new List<ResultsPoint>();

      // Total expected points from all entries, used as the upper bound of the page progress
      // element.
      UInt16 pointCount = 0;

      foreach (var pointEntry in pointEntries)
      {
        pointCount += pointEntry.PointCount();
      }

      if (pointCount > 0)
      {
        Progress pointsProgress = new Progress("MPOI->GetPoints : pointsReadProgress", progressUpdate);
        ProgressElement pageProgress = new ProgressElement(0, pointCount);
        pointsProgress.AddProgressElement(pageProgress);

        // pointIndex counts only the points added so far. It sets the "point_NNN.arch" path number
        // and drives progress.
        int pointIndex = 0;

        // Holds the part pages of a four-page point across loop iterations. Parts must arrive in
        // order 0, 1, 2, 3; part 0 starts a fresh buffer.
        U4PagesPoint fourPageMemory = new U4PagesPoint();
        // Builds one point from a label and a data block. The point is kept only when the archive
        // reader returns result sets, so rejected data does not use up a path number: after two
        // kept points the next is "point_002.arch".
        SPointToResultsPointDelegate delegateSPointToResultsPoint = (label, data) =>
          {
            // Tworze punkt
            ResultsPoint measurementPoint = new ResultsPoint();

            // Nazwa punktu to pole tekstowe.
            measurementPoint.Name = m_SOSStringConverter.ToString(label);

            // Punkt w korzeniu.
            measurementPoint.Path = "point_" + pointIndex.ToString().PadLeft(3, '0') + ".arch";

            // Na podstawie danych z archiwum tworzę listę zestawów pomiarowych
            ResultsSet[] resultsSets = m_ArchiveReader.GetResultsSetsXmlModel(data, m_DiscPath, m_Raw);
            if (resultsSets != null)
            {
              // Wrzucam wszystkie zestawy do punktu.
              foreach (ResultsSet resultsSet in resultsSets)
              {
                measurementPoint.AddResultSet(resultsSet);
              }

              // Dodaję nowy punkt do listy.
              pointsList.Add(measurementPoint);

              // Przechodzimy do następnego punktu.
              pointIndex++;
            }
          };

        foreach (var pointEntry in pointEntries)
        {
          // Reading page.
          byte[] data = null;
          try
          {
            // Any read failure becomes FetchException and stops the whole point read.
            data = m_Raw.ReadPage(m_DiscPath, pointEntry.PointDetails.Page);
          }
          catch (Exception)
          {
            throw new FetchException(ErrorID.FILEERROR);
          }

          /// \ATT_Archive Jeżeli CRC się zgadza, to dopiero działam.
          if (CRC16IBM.Check(data))
          {
            //// Obsługiwane typy stron.
            PageID pageId = (PageID)BitConverter.ToUInt16(data, data.Length - 4);
            switch ((PageID)pageId)
            {
                // Type of PageID: 8. 2 results in this page, connected with 2 points.
              case PageID.TwoPoints:
                {
                  // Dostaję się do danych pomiaru.
                  var twoPointsPage = StructConverter.BytesToStruct<SPage2Points>(data);

                  // Each slot of a two-point page is converted only when the entry's matching
                  // First or Second flag is false.
                  var detailsOfPoint = pointEntry.PointDetails;
                  if (!detailsOfPoint.First)
                  {
                    delegateSPointToResultsPoint(twoPointsPage.pointFirst.pucLabel, twoPointsPage.pointFirst.pucData);
                  }

                  pageProgress.Update(pointIndex + 1);

                  detailsOfPoint = pointEntry.PointDetails;
                  if (!detailsOfPoint.Second)
                  {
                    delegateSPointToResultsPoint(twoPointsPage.pointSecond.pucLabel, twoPointsPage.pointSecond.pucData);
                  }

                  pageProgress.Update(pointIndex + 1);
                  continue;
                }
              // Type of PageID: 9. First page of results, connected with 1 point.
              case PageID.PointPart0:
                {// Dostaję się do danych pomiaru i opisu punktu.
                  // Only part 0 carries the label; parts 1 to 3 contribute data only.
                  fourPageMemory = new U4PagesPoint();
                  fourPageMemory.m_page0 = StructConverter.BytesToStruct<SPagePointFirstPart>(data);
                  continue;
                }
              // Type of PageID: 10. Second page of results, connected with 1 point.
              case PageID.PointPart1:
                {
                  fourPageMemory.m_page1 = StructConverter.BytesToStruct<SPagePointNextPart>(data);
                  continue;
                }
              // Type of PageID: 11. Third page of results, connected with 1 point.
              case PageID.PointPart2:
                {
                  fourPageMemory.m_page2 = StructConverter.BytesToStruct<SPagePointNextPart>(data);
                  continue;
                }
              // Type of PageID: 12. Fourth page of results, connected with 1 point.
              case PageID.PointPart3:
                {
                  // The fourth part completes the point. The data of parts 0, 1, 2 and 3 is joined
                  // in that order into one block for the archive reader.
                  fourPageMemory.m_page3 = StructConverter.BytesToStruct<SPagePointLastPart>(data);
                  List<byte> joinedDataList = new List<byte>();

                  // Dostaję się do danych pomiaru.
                  joinedDataList.AddRange(fourPageMemory.m_page0.pucData);
                  joinedDataList.AddRange(fourPageMemory.m_page1.pucData);
                  joinedDataList.AddRange(fourPageMemory.m_page2.pucData);
                  joinedDataList.AddRange(fourPageMemory.m_page3.pucData);

                  delegateSPointToResultsPoint(fourPageMemory.m_page0.pucLabel, joinedDataList.ToArray());

                  pageProgress.Update(pointIndex + 1);
                  continue;
                }
              // Pages of any other type are skipped without producing a point.
              default:
                {
                  continue;
                }
            }
          }
          else
          {
            // A page whose CRC check fails aborts the read with FetchException, discarding points
            // already collected.
            throw new FetchException(ErrorID.FILEERROR);
          }
        }
      }
      else
      {
        // With no expected points, nothing is read, progress is completed and an empty array is
        // returned.
        progressUpdate(100);
      }

      return pointsList.ToArray();
    }

    /// <summary>
    /// Stores the measurement points.
    /// </summary>
    /// <param name="measurementPoints">The measurement points.</param>
    /// <returns></returns>
    public Entry[] StoreMeasurementPoints(ResultsPoint[] measurementPoints, ProgressCallback progressUpdate)
    {
      // A null array is treated the same as an empty one: progress is completed and an empty entry
      // array is returned.
      UInt16 pointCount = 0;
      if (measurementPoints != null)
      {
        pointCount = (UInt16)measurementPoints.Length;
      }

      List<Entry> entriesList = new List<Entry>();
      if (pointCount > 0)
      {
        Progress pointsProgress = new Progress("MPOI->StoreMeasurementPoints : pointsWriteProgress", progressUpdate);
        ProgressElement pageProgress = new ProgressElement(0, pointCount);
        pointsProgress.AddProgressElement(pageProgress);

        try
        {
          // i is advanced inside the switch, by up to two per page in the two-point layout and by
          // one per point in the four-page layout.
          for (int i = 0; i < pointCount;)
          {
            UInt16 pageNumber;
            if (!m_RawTreeRoot.GetFreePage(out pageNumber))
            {
              throw new FetchException(ErrorID.FILEERROR);
            }

            PageID pageID = PageID.Free;

            // MPI530 uses two-point pages, and MIC5050 and MIC10k1 use four-page points. Any other
            // model leaves pageID at Free and hits the default branch.
            switch (m_MeterModel)
            {
              case MeterModel.MPI530:
                {
                  pageID = PageID.TwoPoints;
                }
                break;
              case MeterModel.MIC5050:
              case MeterModel.MIC10k1:
                {
                  pageID = PageID.PointPart0;
                }
                break;
            }

            // Every page starts with a FirstOnly entry; the two-point branch may upgrade it to
            // Both.
            entriesList.Add(Entry.CreatePoint(pageNumber, Entry.PointParts.FirstOnly));

            switch (pageID)
            {
              case PageID.TwoPoints:
                {
                  // Adding first label
                  SPage2Points twoResultsMemory = SPage2Points.CreateInitializedInstance();
                  // Point labels are encoded at 38 bytes; no data is written here, only labels on
                  // initialized pages.
                  byte[] label = m_SOSStringConverter.GetSOSStringBytes(measurementPoints[i].Name, 38);
                  Array.Copy(label, twoResultsMemory.pointFirst.pucLabel, label.Length);
                  i++;

                  // Adding second label if exists.
                  if (i < pointCount)
                  {
                    label = m_SOSStringConverter.GetSOSStringBytes(measurementPoints[i].Name, 38);
                    Array.Copy(label, twoResultsMemory.pointSecond.pucLabel, label.Length);
                    // Each two-point page adds exactly one entry, so entry i/2 belongs to the page
                    // holding points i-1 and i. For three points: page A holds points 0 and 1 and
                    // its entry 0 becomes Both, page B holds point 2 and keeps FirstOnly, giving
                    // two entries.
                    entriesList[i / 2] = Entry.CreatePoint(pageNumber, Entry.PointParts.Both);
                    i++;
                  }

                  // Writing page
                  m_Raw.WritePage(m_DiscPath, pageNumber, CRC16IBM.Add(StructConverter.StructToBytes(twoResultsMemory)));

                  pageProgress.Update(pointCount);
                } break;
              case PageID.PointPart0:
                {
                  // The four-page layout uses four separately allocated pages per point. They
                  // produce one FirstOnly entry followed by three None entries, in part order 0 to
                  // 3.
                  U4PagesPoint fourResultsMemory = U4PagesPoint.CreateInitializedInstance();

                  // Adding first label
                  byte[] label = m_SOSStringConverter.GetSOSStringBytes(measurementPoints[i].Name, 38);
                  Array.Copy(label, fourResultsMemory.m_page0.pucLabel, label.Length);

                  // Writing page
                  m_Raw.WritePage(m_DiscPath, pageNumber, CRC16IBM.Add(StructConverter.StructToBytes(fourResultsMemory.m_page0)));

                  // Page: 2
                  if (!m_RawTreeRoot.GetFreePage(out pageNumber))
                  {
                    throw new FetchException(ErrorID.FILEERROR);
                  }

                  entriesList.Add(Entry.CreatePoint(pageNumber, Entry.PointParts.None));

                  // Writing page
                  m_Raw.WritePage(m_DiscPath, pageNumber, CRC16IBM.Add(StructConverter.StructToBytes(fourResultsMemory.m_page1)));

                  // Page: 3
                  if (!m_RawTreeRoot.GetFreePage(out pageNumber))
                  {
                    throw new FetchException(ErrorID.FILEERROR);
                  }

                  entriesList.Add(Entry.CreatePoint(pageNumber, Entry.PointParts.None));

                  // Writing page
                  m_Raw.WritePage(m_DiscPath, pageNumber, CRC16IBM.Add(StructConverter.StructToBytes(fourResultsMemory.m_page2)));

                  // Page: 4
                  if (!m_RawTreeRoot.GetFreePage(out pageNumber))
                  {
                    throw new FetchException(ErrorID.FILEERROR);
                  }

                  entriesList.Add(Entry.CreatePoint(pageNumber, Entry.PointParts.None));

                  // Writing page
                  m_Raw.WritePage(m_DiscPath, pageNumber, CRC16IBM.Add(StructConverter.StructToBytes(fourResultsMemory.m_page3)));

                  i++;

                  pageProgress.Update(pointCount);
                } break;
              // Unsupported meter models end the store with null instead of an entry array.
              default:
                {
                  return null;
                }
            }
          }
        }
        catch (Exception)
        {
          throw;
        }
      }
      else
      {
        progressUpdate(100);
      }

      return entriesList.ToArray();
    }
  }

  /// <summary>
  /// Node of the in-memory entry tree. It holds its own entry, child nodes (objects or sub-objects)
  /// and the point entries stored directly under it.
  /// </summary>
  internal class EntryTreeElement
  {
    // Wszystkie dane potrzebne do tworzenia nowego pośrednika.
    public Entry m_Entry;

    // Lista kolejnych elementów.
    public List<EntryTreeElement> m_ChildrenList = new List<EntryTreeElement>();

    // Lista nazw punktów pomiarowych zawartych w pojedynczym obiekcie pomiarowysm.
    public List<Entry> m_PointsList = new List<Entry>();

    /// <summary>
    /// Initializes a new instance of the <see cref="EntryTreeElement"/> class.
    /// </summary>
    /// <param name="entry">The entry.</param>
    /// <param name="pointsList">The points list.</param>
    public EntryTreeElement(Entry entry, List<Entry> pointsList)
    {
      // The points are copied into this node's own list, so later changes to the caller's list do
      // not affect it.
      m_Entry = entry;
      m_PointsList.AddRange(pointsList.ToArray());
    }

    /// <summary>
    /// Counts the objects and points.
    /// </summary>
    /// <param name="entryTreeElement">The entry tree element.</param>
    /// <param name="objectsCount">The objects count.</param>
    /// <param name="pointsCount">The points count.</param>
    public static void CountObjectsAndPoints(EntryTreeElement entryTreeElement, ref ushort objectsCount, ref ushort pointsCount)
    {
      // Null elements are ignored. Every other node adds one to objectsCount for itself, plus the
      // PointCount of each of its point entries.
      if (entryTreeElement != null)
      {
        objectsCount++;
        foreach (Entry entry in entryTreeElement.m_PointsList)
        {
          pointsCount += entry.PointCount();
        }

        // Recurses depth first through all descendants. A client with one object holding two
        // sub-objects adds 4 to objectsCount.
        if (entryTreeElement.m_ChildrenList != null)
        {
          foreach (EntryTreeElement element in entryTreeElement.m_ChildrenList)
          {
            CountObjectsAndPoints(element, ref objectsCount, ref pointsCount);
          }
        }
      }
    }
  }
}
