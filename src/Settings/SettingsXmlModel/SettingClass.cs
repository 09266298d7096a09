namespace Telbetor.Settings.SettingsXmlModel
{
    /// <summary>
    /// A named class of setting sets read from the settings XML ("settingClass" element), e.g. one set per test.
    /// </summary>
    internal class SettingClass : SettingGroup<SettingSet>
    {
        /// <summary>
        /// Creates an empty setting class.
        /// </summary>
        /// <param name="name">Name of the class.</param>
        public SettingClass(string name)
            : base(name)
        {
        }
    }
}
