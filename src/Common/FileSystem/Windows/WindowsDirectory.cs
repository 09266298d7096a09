using System.Collections.Generic;
using System.IO;

namespace Telbetor.Common.FileSystem.Windows
{
    /// <summary>
    /// Folders of a local disk (a meter's memory copied to a folder, or a meter seen as a drive).
    /// </summary>
    internal class WindowsDirectory : IDirectory
    {
        protected string m_RootDirectory;

        #region IDirectory Members

        /// <inheritdoc/>
        public bool CreateDirectory(string path)
        {
            return Directory.CreateDirectory(path).Exists;
        }

        /// <inheritdoc/>
        public bool Exists(string path)
        {
            return Directory.Exists(path);
        }

        /// <summary>
        /// Lists the folders, then the files, in the folder; each entry holds its name within the folder.
        /// </summary>
        public Entry[] GetFileSystemEntries(string path)
        {
            List<Entry> entryList = new List<Entry>();
            DirectoryInfo directory = new DirectoryInfo(path);
            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                entryList.Add(new Entry(subDirectory.Name, EntryType.Directory, (Permission)0));
            }
            foreach (FileInfo file in directory.GetFiles())
            {
                Entry entry = new Entry(file.Name, EntryType.FILE, (Permission)0);
                entry.Empty = file.Length == 0;
                entryList.Add(entry);
            }
            return entryList.ToArray();
        }

        /// <inheritdoc/>
        public string RootDirectory
        {
            get { return m_RootDirectory; }
            set { m_RootDirectory = value; }
        }

        #endregion
    }
}
