using System.Collections.Generic;

namespace Telbetor.Settings.SettingsXmlModel
{
    /// <summary>
    /// A named set of settings read from the settings XML ("settingSet" element): each setting a name and a value.
    /// </summary>
    internal class SettingSet
    {
        #region Fields
        private string m_Name;
        private Dictionary<string, string> m_Settings = new Dictionary<string, string>();
        #endregion

        #region Constructors
        /// <summary>
        /// Creates an empty setting set.
        /// </summary>
        /// <param name="name">Name of the set.</param>
        public SettingSet(string name)
        {
            m_Name = name;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds a setting to the set.
        /// </summary>
        /// <param name="name">Setting name.</param>
        /// <param name="value">Setting value.</param>
        public void AddSetting(string name, string value)
        {
            m_Settings[name] = value;
        }

        /// <summary>
        /// Gives the value of a setting.
        /// </summary>
        /// <param name="name">Setting name.</param>
        /// <returns>The value, or null if the set has no such setting.</returns>
        public string GetSetting(string name)
        {
            string value;
            m_Settings.TryGetValue(name, out value);
            return value;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Name of the set.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }
        #endregion
    }
}
