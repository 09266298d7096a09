namespace Telbetor.Common.FileSystem
{
    /// <summary>
    /// A file or folder found in a folder listing.
    /// </summary>
    public class Entry
    {
        #region Fields

        private string m_Path;
        private EntryType m_Type;
        private Permission m_Permission;
        private bool m_Empty;

        #endregion

        /// <summary>
        /// Creates an entry of the given name, kind and permission.
        /// </summary>
        public Entry(string name, EntryType type, Permission permission)
        {
            m_Path = name;
            m_Type = type;
            m_Permission = permission;
        }

        #region Properties

        /// <summary>
        /// Name of the entry within its folder.
        /// </summary>
        public string Path
        {
            get { return m_Path; }
        }

        /// <summary>
        /// File or folder.
        /// </summary>
        public EntryType Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// Access rights of the entry.
        /// </summary>
        public Permission Permission
        {
            get { return m_Permission; }
        }

        /// <summary>
        /// True for a file that holds no data.
        /// </summary>
        public bool Empty
        {
            get { return m_Empty; }
            set { m_Empty = value; }
        }

        #endregion
    }
}
