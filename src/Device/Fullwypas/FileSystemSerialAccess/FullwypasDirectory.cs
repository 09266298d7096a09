/*
 * Maps directory operations onto serial commands sent to the device. Creation is passed straight
 * to the command object. A listing is built by calling ListDirectory once with the path, then
 * again with null until it returns null. Existence is judged from that listing. RootDirectory is
 * only stored and read back; no other member here uses it.
 */
using System.Collections.Generic;
using Telbetor.Common.FileSystem;

namespace Telbetor.Device.Fullwypas.FileSystemSerialAccess {
    class FullwypasDirectory : IDirectory {

        protected SerialAccessCommand m_Command;

        protected string m_RootDirectory;

        public FullwypasDirectory(SerialAccessCommand command) {
            m_Command = command;
        }

        #region IDirectory Members

        /// <inheritdoc/>
        public bool CreateDirectory(string path) {
            return m_Command.CreateDir(path);
        }

        /// <inheritdoc/>
        public bool Exists(string path) {
            return null != GetFileSystemEntries(path);
        }

        /// <inheritdoc/>
        public Entry[] GetFileSystemEntries(string path) {
            List<Entry> entryList = new List<Entry>();

            // Only the first call names the path; each later call passes null, and the loop stops
            // at the first null entry.
            Entry entry = m_Command.ListDirectory(path);

            while (null != entry) {
                entryList.Add(entry);
                entry = m_Command.ListDirectory(null);
            }

            if (entryList.Count > 0) {
                return entryList.ToArray();
            }
            
            // An empty listing gives null rather than an empty array, so Exists reports false for
            // a directory that lists no entries.
            return null;
        }

        /// <inheritdoc/>
        public string RootDirectory {
            get {
                return m_RootDirectory;
            }
            set {
                m_RootDirectory = value;
            }
        }

        #endregion
    }

}
