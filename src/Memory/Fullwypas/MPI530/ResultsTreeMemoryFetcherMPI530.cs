/*
 * Reads the MPI530 results tree from archive files, given a set of root directory paths and a file
 * system. FetchResultsTreeMemory returns the whole tree parsed by ArchiveReaderMEMD and reports
 * progress straight to the caller's callback. FetchResultsClient parses the tree again and picks
 * one client by a number taken from its name. It then reads that client's measurement objects from
 * per-client subdirectories with ArchiveReaderMUSR. Progress for the two reads goes through two
 * separate elements that are combined under the caller's callback.
 */
using System;
using Telbetor.Common.FileSystem;
using Telbetor.Memory.Tree.ResultsXmlModel;
using Telbetor.Common;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    class ResultsTreeMemoryFetcherMPI530 : Telbetor.Memory.Tree.IResultsTreeMemoryFetcher, IDataFetcher
    {
        private string[] m_Paths;
        private IFile m_File;
        private Telbetor.Common.Progress.ProgressCallback m_ProgressUpdater;

        public ResultsTreeMemoryFetcherMPI530(string[] paths, IFile file, Telbetor.Common.Progress.ProgressCallback progressUpdater)
        {
            m_Paths = paths;
            m_File = file;
            m_ProgressUpdater = progressUpdater;
        }

        public ResultsTreeMemory FetchResultsTreeMemory()
        {
            ResultsTreeMemory treeMem;

            treeMem = ArchiveReaderMEMD.GetResultsTreeMemoryXmlModel(m_Paths, m_File , m_ProgressUpdater);

            return treeMem;
        }

        /// <summary>
        /// Returns null when the name fails validation, when the tree is null or has no clients, or
        /// when the index is past the end. A client whose ObjectsCount is 0 is returned without its
        /// objects being read.
        /// </summary>
        public ResultsClient FetchResultsClient(string clientName)
        {
            ResultsClient resClient = null;

            int clientNumber = 0;

            if (ValidateClientName(clientName, out clientNumber))
            {
                // Setting the progress calculator...
                Progress fullProgress = new Progress(m_ProgressUpdater);
                // Both elements are constructed with 0 and 99 and registered with fullProgress,
                // which wraps m_ProgressUpdater. The tree read reports through the first element
                // and the objects read through the second.
                ProgressElement firstPathProgress = new ProgressElement(0, 99);
                ProgressElement restPathProgress = new ProgressElement(0, 99);
                fullProgress.AddProgressElement(firstPathProgress);
                fullProgress.AddProgressElement(restPathProgress);

                ResultsTreeMemory treeMem = ArchiveReaderMEMD.GetResultsTreeMemoryXmlModel(
                    m_Paths, m_File , new Progress.ProgressCallback(firstPathProgress.Update));

                // The number from the name is used directly as the array index, so Customer_003
                // selects index 3, the fourth client. The length check stops an index past the
                // end.
                if (treeMem != null && treeMem.ResultsClients != null && treeMem.ResultsClients.Length > clientNumber)
                {
                    resClient = treeMem.ResultsClients[clientNumber];
                    if (resClient.ObjectsCount > 0)
                    {
                        // Each root gets the client name and the file system's separator appended,
                        // with nothing inserted between root and name. For example, root "A0:/"
                        // and client "Customer_001" give "A0:/Customer_001/" when the separator is
                        // '/'.
                        string[] paths = new string[m_Paths.Length];
                        for (int i = 0; i < m_Paths.Length; i++)
                        {
                            paths[i] = m_Paths[i] + clientName + m_File.DirectoryPathSeparator;
                        }

                        ResultsMeasurementObject[] resMeasurementObjects = null;
                        resMeasurementObjects = ArchiveReaderMUSR.GetResultsMeasurementObjectsXmlModel(
                            paths, m_File, new Progress.ProgressCallback(restPathProgress.Update));

                        if (resMeasurementObjects != null)
                        {
                            // The objects are added to the client taken from the tree, so the
                            // returned client holds both its tree data and its measurement
                            // objects.
                            foreach (ResultsMeasurementObject obj in resMeasurementObjects)
                            {
                                resClient.AddMeasurementObject(obj);
                            }
                        }
                    }
                }
            }
            return resClient;
        }

        /// <summary>
        /// Accepts only non-empty names that contain "Customer_00", and takes the number from the
        /// last character alone. So Customer_003 gives 3, while Customer_0012 gives 2. If the last
        /// character is not a digit, int.Parse throws, the method returns false, and clientNumber
        /// stays -1.
        /// </summary>
        protected bool ValidateClientName(string clientName, out int clientNumber)
        {
            clientNumber = -1;
            string strClientNumber;

            if (clientName != null 
                && clientName != string.Empty 
                && clientName.Contains("Customer_00"))
            {
                strClientNumber = clientName.Substring(clientName.Length - 1);

                try
                {
                    clientNumber = int.Parse(strClientNumber);
                    return true;
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return false;
        }
    }
}
