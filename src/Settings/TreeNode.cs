namespace Telbetor.Settings
{
    /// <summary>
    /// A named group of settings nodes.
    /// </summary>
    internal class TreeNode : ITreeNode
    {
        #region Fields
        private ITreeNode[] m_Children;
        private string m_Name;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a group of the given nodes.
        /// </summary>
        /// <param name="children">Child nodes, in the meter's order.</param>
        /// <param name="name">Name of the group.</param>
        public TreeNode(ITreeNode[] children, string name)
        {
            m_Children = children;
            m_Name = name;
        }
        #endregion

        #region ITreeNode Members
        /// <summary>
        /// Name of the group.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Child nodes of the group.
        /// </summary>
        public ITreeNode[] Children
        {
            get { return m_Children; }
        }
        #endregion
    }
}
