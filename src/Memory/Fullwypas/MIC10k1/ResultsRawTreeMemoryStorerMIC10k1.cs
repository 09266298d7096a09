/*
 * Stores one client's results in the raw tree memory. It validates the client path to get an index
 * into the root's children, prunes that client's subtree and writes the tree back through the
 * shared RawTreeMemoryRootElement. ArchiveReaderStorerRaw then writes the new results.
 */
using System;
using Telbetor.Memory;
using Telbetor.Memory.Tree;
using Telbetor.Memory.Tree.ResultsXmlModel;
using Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Settings.Fullwypas.MIC10k1;

namespace Telbetor.Memory.Fullwypas.MIC10k1
{
    /// <summary>
    /// Записываем результаты на страницы памяти в виде древовидной структуры
    /// </summary>
    internal class ResultsRawTreeMemoryStorerMIC10k1 : IResultsTreeMemoryStorer, IDataStorer
    {
        private ArchiveReaderStorerRaw m_ArchiveReaderStorerRaw = null;
        private string m_SoftwareVersion = null;

        private RawTreeMemoryRootElement m_RawTreeRoot = null;

        private Progress.ProgressCallback m_ProgressUpdater = null;

        public ResultsRawTreeMemoryStorerMIC10k1(
            MeterModel meterModel, 
            string     softwareVersion,            
            string     discPath, 
            IRaw       raw, 
            RawTreeMemoryRootElement rawTreeRoot,             
            Progress.ProgressCallback progressUpdater
            )
        {
            m_SoftwareVersion = softwareVersion;
            m_RawTreeRoot = rawTreeRoot;
            m_ProgressUpdater = progressUpdater;
            MIC10k1SOSStringConverter sosoStringConverter = new MIC10k1SOSStringConverter();
            // The storer is given the same RawTreeMemoryRootElement that StoreResultsClient
            // prunes, so both work on one tree and one page map.
            m_ArchiveReaderStorerRaw = new ArchiveReaderStorerRaw(meterModel, sosoStringConverter, softwareVersion, discPath, raw, rawTreeRoot, null);
        }

        public void StoreResultsClient(ResultsClient client, String clientName)
        {
            int idx = 0;
            // An invalid client path returns without any change or error.
            if (!ClientPathValidator.ValidateClientPath(clientName, out idx)) 
                return;

            client.Number = idx;
            // idx must be a valid index into the root's children, or the list indexer throws. The
            // pruned tree is written before storing starts.
            m_RawTreeRoot.DeleteClient(m_RawTreeRoot.TreeRootElement, m_RawTreeRoot.TreeRootElement.m_ChildrenList[idx]);
            // A false result from the storer becomes a FetchException with FILEERROR.
            if (!m_ArchiveReaderStorerRaw.StoreResultsClient(client, m_ProgressUpdater)) throw new FetchException(ErrorID.FILEERROR);
            
        }
    }
}
