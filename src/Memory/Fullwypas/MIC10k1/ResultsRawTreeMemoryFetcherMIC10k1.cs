/*
 * Reads MIC10k1 measurement results from raw archive data into result tree models. The constructor
 * connects a MEAS reader and a MIC10k1 string converter to an ArchiveReaderStorerRaw, and both
 * fetch methods delegate to that storer. FetchResultsTreeMemory returns the whole tree.
 * FetchResultsClient builds that tree again and then loads the measurement objects of one client
 * into it.
 */
using System;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Logging.Fullwypas.ArchiveBagel;
using Telbetor.Memory.Common;
using Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory;
using Telbetor.Memory.Tree;
using Telbetor.Memory.Tree.ResultsXmlModel;
using Telbetor.Settings.Fullwypas.MIC10k1;

namespace Telbetor.Memory.Fullwypas.MIC10k1
{
    internal class ResultsRawTreeMemoryFetcherMIC10k1 : IResultsTreeMemoryFetcher, IDataFetcher
    {
        private string m_SoftwareVersion = string.Empty;
        private ArchiveReaderStorerRaw m_ArchiveReaderStorerRaw;
        private ArchiveReaderRawMEAS m_ArchiveReaderRawMEAS;
        private string m_DiskPath;
        private IRaw m_Raw;
        private RawTreeMemoryRootElement m_RawTreeRoot;
        /// <summary>
        /// The callback given at construction; progress updates from the fetch methods are reported
        /// through it.
        /// </summary>
        private Progress.ProgressCallback m_ProgressUpdater;

        public ResultsRawTreeMemoryFetcherMIC10k1(MeterModel meterModel, string softwareVersion, string discPath, IRaw raw, RawTreeMemoryRootElement rawTreeRoot, RegistrationFetcher registrationFetcher, Progress.ProgressCallback progressUpdater)
        {
            m_SoftwareVersion = softwareVersion;
            m_DiskPath = discPath;
            m_Raw = raw;
            m_RawTreeRoot = rawTreeRoot;
            m_ProgressUpdater = progressUpdater;
            // The MEAS reader is created before the storer because the storer takes it as an
            // argument. registrationFetcher reaches only this reader, and meterModel reaches only
            // the storer.
            m_ArchiveReaderRawMEAS = new ArchiveReaderRawMEAS(registrationFetcher);
            MIC10k1SOSStringConverter mic10K1SOSStringConverter = new MIC10k1SOSStringConverter();
            m_ArchiveReaderStorerRaw = new ArchiveReaderStorerRaw(meterModel, mic10K1SOSStringConverter, softwareVersion, discPath, raw, rawTreeRoot, m_ArchiveReaderRawMEAS);
        }        

        public ResultsTreeMemory FetchResultsTreeMemory()
        {
            ResultsTreeMemory tree = m_ArchiveReaderStorerRaw.GetResultsTreeMemoryXmlModel(m_ProgressUpdater);
            return tree;
        }

        /// <summary>
        /// Returns null when the path fails validation or its index is not below the number of
        /// clients in the built tree. The same index picks both the client in that tree and the raw
        /// child node whose objects are loaded, so the two lists must share their order.
        /// </summary>
        public ResultsClient FetchResultsClient(string clientPath)
        {
            ResultsClient resClient = null;
            int clientID = 0;
            if (ClientPathValidator.ValidateClientPath(clientPath, out clientID))
            {
                Progress progress = new Progress("TreeFetcher->GetTreeMemory : " + clientPath, m_ProgressUpdater);

                // Two progress elements, each spanning 0 to 99: the first follows the tree build,
                // the second follows loading this client's objects.
                ProgressElement clientsProgressPattern = new ProgressElement(0, 99);
                ProgressElement currentClientProgressPattern = new ProgressElement(0, 99);

                progress.AddProgressElement(clientsProgressPattern);
                progress.AddProgressElement(currentClientProgressPattern);

                ResultsTreeMemory resTree = m_ArchiveReaderStorerRaw.GetResultsTreeMemoryXmlModel(clientsProgressPattern.Update);

                if (resTree != null && resTree.ResultsClients != null && resTree.ResultsClients.Length > clientID)
                {
                    resClient = resTree.ResultsClients[clientID];
                    // A client with no objects is returned as found, without reading the raw child
                    // node.
                    if (resClient.ObjectsCount > 0)
                    {
                        ResultsObject[] arrResObjects = null;
                        arrResObjects = m_ArchiveReaderStorerRaw.GetResultsObjectsXmlModel(m_RawTreeRoot.TreeRootElement.m_ChildrenList[clientID], currentClientProgressPattern.Update);
                        if (arrResObjects != null)
                        {
                            foreach (ResultsObject resObj in arrResObjects)
                            {
                                resClient.AddMeasurementObject(resObj);
                            }
                        }
                    }
                }
            }
            return resClient;
        }
    }
}
