namespace Telbetor.Settings
{
    /// <summary>
    /// A node of a meter's settings tree, as the setting fetchers read it and the setting storers write it:
    /// a named group of settings, or one setting value (<see cref="ValueNode"/>).
    /// </summary>
    internal interface ITreeNode
    {
        /// <summary>
        /// Name of the node.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Child nodes, in the order the meter keeps them (empty for a value node).
        /// </summary>
        ITreeNode[] Children { get; }
    }
}
