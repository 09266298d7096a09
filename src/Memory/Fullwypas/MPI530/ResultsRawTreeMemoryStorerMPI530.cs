/*
 * Stores one client's results in the raw tree memory. The constructor builds an
 * ArchiveReaderStorerRaw from the meter model, an MPI530SOSStringConverter for the given software
 * version, the path, the raw access, the tree root and the MEAS block decoder. StoreResultsClient
 * accepts only client names that ClientPathValidator can parse and ignores other names without
 * error. For an accepted name, it removes the root child at the client's number and then delegates
 * the storing.
 */
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using static Telbetor.Common.Progress;
using Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory;
using Telbetor.Memory.ResultsXmlModel;
using Telbetor.Memory.Tree;
using Telbetor.Memory.Tree.ResultsXmlModel;
using Telbetor.Settings.Fullwypas.MPI530;
using System;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    /// <summary>
    /// Klasa umożliwiająca zarząad wynikami w pliku RESULTS.FWECZ
    /// </summary>
    internal class ResultsRawTreeMemoryStorerMPI530 : IResultsTreeMemoryStorer
    {
        public ResultsRawTreeMemoryStorerMPI530(MeterModel meterModel, string softwareVersion, string path, IRaw raw, RawTreeMemoryRootElement rawTreeRoot, ProgressCallback progressUpdater)
        {
            m_SoftwareVersion = softwareVersion;
            m_Path = path;
            m_Raw = raw;
            m_RawTreeRoot = rawTreeRoot;
            m_ProgressUpdater = progressUpdater;
            MPI530SOSStringConverter sosStringConverter = new MPI530SOSStringConverter(m_SoftwareVersion);
            // m_ArchiveReaderMEAS is set by its field initializer, which runs before this
            // constructor body, so it is not null when passed here.
            m_ArchiveReaderStorerRaw = new ArchiveReaderStorerRaw(meterModel, sosStringConverter, softwareVersion, path, raw, rawTreeRoot, m_ArchiveReaderMEAS);
        }

        public void StoreResultsClient(ResultsClient client, string clientName)
        {
            int clientNumber = 0;
            if (ClientPathValidator.ValidateClientPath(clientName, out clientNumber))
            {
                client.Number = clientNumber;

                // Usuniecie klienta wczesniejszego o tym samym numerze jesli byl
                m_RawTreeRoot.DeleteClient(m_RawTreeRoot.TreeRootElement, m_RawTreeRoot.TreeRootElement.m_ChildrenList[ (int)clientNumber ]);

                // When storing fails, the deletion above has already taken effect.
                if (false == m_ArchiveReaderStorerRaw.StoreResultsClient(client, m_ProgressUpdater))
                {
                    throw new FetchException(ErrorID.FILEERROR);
                }
            }
        }

        private ArchiveReaderStorerRaw m_ArchiveReaderStorerRaw;
        private ArchiveReaderRawMEAS m_ArchiveReaderMEAS = new ArchiveReaderRawMEAS();

        private string m_SoftwareVersion;
        private string m_Path;
        private IRaw m_Raw;
        private RawTreeMemoryRootElement m_RawTreeRoot;
        private ProgressCallback m_ProgressUpdater;
    }
}
