/*
 * Stores one client's results in the tree memory. The constructor only keeps the software version,
 * the paths, the file and directory access and the progress callback. StoreResultsClient passes
 * all of them, with the numbered client, to the static ArchiveReaderMEMD.StoreResultsClient.
 */
using System;
using Telbetor.Common; 
using Telbetor.Memory.ResultsXmlModel;
using Telbetor.Memory.Tree;
using Telbetor.Memory.Tree.ResultsXmlModel;
using Telbetor.Memory.Fullwypas.ArchiveReadersTreeMemory;
using Telbetor.Common.FileSystem;
using static Telbetor.Common.Progress;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    /// <summary>
    /// Klasa umożliwiająca zarząad wynikami w pliku RESULTS.MEMD
    /// </summary>
    internal class ResultsTreeMemoryStorerMPI530 : IResultsTreeMemoryStorer
    {
        public ResultsTreeMemoryStorerMPI530(string softwareVersion, string[] paths, IFile file, IDirectory directory, ProgressCallback progressUpdater)
        {
            m_SoftwareVersion = softwareVersion;
            m_Paths = paths;
            m_File = file;
            m_Directory = directory;
            m_ProgressUpdater = progressUpdater;
        }

        public void StoreResultsClient(ResultsClient client, string clientName)
        {
            int clientNumber = 0;
            // The number is taken from the last character of the name, so "Customer_007" gives 7.
            // Names that do not contain "Customer_00", or that do not end in a digit, are skipped
            // without error.
            if (ClientPathValidator.ValidateClientPath(clientName, out clientNumber))
            {
                client.Number = clientNumber;
                ArchiveReaderMEMD.StoreResultsClient(m_SoftwareVersion, client, m_Paths, m_File, m_Directory, m_ProgressUpdater);
            }
        }

        private string m_SoftwareVersion;
        private string[] m_Paths;
        private IFile m_File;
        private IDirectory m_Directory;
        private ProgressCallback m_ProgressUpdater;
    }
}
