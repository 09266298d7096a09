namespace Telbetor.Settings
{
    /// <summary>
    /// One setting of a meter's settings tree: its name and the code the meter keeps for its value.
    /// </summary>
    internal class ValueNode : ITreeNode
    {
        #region Fields
        private string m_Name;
        private ushort m_Value;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a setting value node.
        /// </summary>
        /// <param name="name">Name of the setting.</param>
        /// <param name="value">Code of the value, as the meter keeps it.</param>
        public ValueNode(string name, ushort value)
        {
            m_Name = name;
            m_Value = value;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Name of the setting.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// A value node has no children.
        /// </summary>
        public ITreeNode[] Children
        {
            get { return new ITreeNode[0]; }
        }

        /// <summary>
        /// Code of the value, as the meter keeps it.
        /// </summary>
        public ushort Value
        {
            get { return m_Value; }
        }
        #endregion
    }
}
