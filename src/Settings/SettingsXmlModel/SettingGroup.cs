using System.Collections.Generic;

namespace Telbetor.Settings.SettingsXmlModel
{
    /// <summary>
    /// A named, ordered group of items read from the settings XML.
    /// </summary>
    /// <typeparam name="T">Type of the items.</typeparam>
    internal class SettingGroup<T>
    {
        #region Fields
        private string m_Name;
        private List<T> m_Items = new List<T>();
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an empty group.
        /// </summary>
        /// <param name="name">Name of the group.</param>
        public SettingGroup(string name)
        {
            m_Name = name;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds an item to the group.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(T item)
        {
            m_Items.Add(item);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Name of the group.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Items of the group, in the file's order.
        /// </summary>
        public T[] Items
        {
            get { return m_Items.ToArray(); }
        }
        #endregion
    }
}
