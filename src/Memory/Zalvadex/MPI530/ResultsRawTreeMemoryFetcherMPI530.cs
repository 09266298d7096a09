/*
 * Reads measurement results for one meter model from a raw archive and returns them as the XML
 * results model. The constructor builds one ArchiveReaderStorerRaw from the model, a
 * MPI530SOSStringConverter built from the software version, the disk path, the raw source, the raw
 * tree root and a MEAS archive reader. Both fetch methods go through that reader.
 * FetchResultsClient turns a client path into an index, reads the whole tree and picks the client
 * at that index. It then fills that client with objects read from the raw tree child at the same
 * index.
 */
using System;
using Telbetor.Common.FileSystem;

using Telbetor.Memory.Tree;
using Telbetor.Memory.Tree.ResultsXmlModel;

using Telbetor.Common;

namespace Telbetor.Memory.Zalvadex.MPI530
{
    class ResultsRawTreeMemoryFetcherMPI530 : IResultsTreeMemoryFetcher, IDataFetcher
    {

        #region ---------------------- ArchiveReaderStorer

        /// <summary>
        /// Built once in the constructor and used by both fetch methods for all archive reading.
        /// </summary>
        private ArchiveReaderStorerRaw m_ArchiveReaderStorerRaw;

        #endregion

        private string m_DiskPath;

        private IRaw m_Raw;

        private RawTreeMemoryRootElement m_RawTreeRoot;

        private Progress.ProgressCallback m_ProgressUpdater;

        #region -------------------- Архив напрямую

        /// <summary>
        /// Field initializers run before the constructor body, so this reader already exists when
        /// it is passed to ArchiveReaderStorerRaw.
        /// </summary>
        private ArchiveReaderRawMEAS m_ArchiveReaderMEAS = new ArchiveReaderRawMEAS();

        private string m_SoftwareVersion = String.Empty;

        #endregion

        public ResultsRawTreeMemoryFetcherMPI530(MeterModel meterModel,  string softwareVersion, string discPath, IRaw raw
            , RawTreeMemoryRootElement rawTreeRoot, Progress.ProgressCallback progressUpdater)
        {
            m_SoftwareVersion = softwareVersion;

            m_DiskPath = discPath;
            m_Raw = raw;

            m_RawTreeRoot = rawTreeRoot;

            m_ProgressUpdater = progressUpdater;

            MPI530SOSStringConverter converter = new MPI530SOSStringConverter(softwareVersion);
            m_ArchiveReaderStorerRaw = new ArchiveReaderStorerRaw(meterModel, converter, m_SoftwareVersion, m_DiskPath, m_Raw, m_RawTreeRoot, m_ArchiveReaderMEAS);
        }

        #region IResultsTreeMemoryFetcher

        /// <summary>
        /// Passes the caller's progress callback straight through and returns the reader's model
        /// without further checks.
        /// </summary>
        public Telbetor.Memory.Tree.ResultsXmlModel.ResultsTreeMemory FetchResultsTreeMemory()
        {
            ResultsTreeMemory resultsTreeMemory = m_ArchiveReaderStorerRaw.GetResultsTreeMemoryXmlModel(m_ProgressUpdater);

            return resultsTreeMemory; 
        }

        /// <summary>
        /// Returns null if the path fails validation, the tree or its client list is null, or the
        /// index is past the list's end. Objects are added only when ObjectsCount is above zero.
        /// </summary>
        public Telbetor.Memory.Tree.ResultsXmlModel.ResultsClient FetchResultsClient(String clientPath)
        {
            ResultsClient resultsClient = null;

            int iClientIndex = 0;

            if (ClientPathValidator.ValidateClientPath(clientPath, out iClientIndex) == true)
            {
                Progress currentProgress = new Progress("TreeFetcher->GetTreeMemory : " + clientPath, m_ProgressUpdater);

                // Each sub-step, reading the tree and then the client's objects, reports through
                // its own element on a 0 to 99 scale.
                ProgressElement progressUpdaterTreeMemory = new ProgressElement(0, 99);
                ProgressElement progressUpdaterClient = new ProgressElement(0, 99);

                currentProgress.AddProgressElement(progressUpdaterTreeMemory);
                currentProgress.AddProgressElement(progressUpdaterClient);

                // The whole tree is read again on every call; only the entry at the client index
                // is kept.
                ResultsTreeMemory resultsTreeMemory = m_ArchiveReaderStorerRaw.GetResultsTreeMemoryXmlModel(progressUpdaterTreeMemory.Update);

                // The index must be below Length: index 2 with two clients fails here and null is
                // returned.
                if ((resultsTreeMemory != null) && (resultsTreeMemory.ResultsClients != null)
                    && (resultsTreeMemory.ResultsClients.Length > iClientIndex))
                {
                    resultsClient = resultsTreeMemory.ResultsClients[iClientIndex];

                    if (resultsClient.ObjectsCount > 0)
                    {
                        ResultsObject[] resultsObjects = null;

                        // Uses the same index in the raw tree's child list, so those children must
                        // be in the same order as ResultsClients.
                        resultsObjects = m_ArchiveReaderStorerRaw.GetResultsObjectsXmlModel(m_RawTreeRoot.TreeRootElement.m_ChildrenList[iClientIndex]
                            , progressUpdaterClient.Update);

                        // When no objects come back, the client is still returned, just without
                        // added objects.
                        if (null != resultsObjects)
                        {
                            foreach (ResultsObject resultsObject in resultsObjects)
                            {
                                resultsClient.AddMeasurementObject(resultsObject);
                            }
                        }
                    }
                }
            }

            return resultsClient; 
        }

        #endregion
    }
}
