namespace Telbetor.Settings.SettingsXmlModel
{
    /// <summary>
    /// A named set of sequences read from the settings XML ("settingSequenceSet" element);
    /// each sequence is a setting class holding its steps as setting sets.
    /// </summary>
    internal class SettingSequenceSet : SettingGroup<SettingClass>
    {
        /// <summary>
        /// Creates an empty sequence set.
        /// </summary>
        /// <param name="name">Name of the set.</param>
        public SettingSequenceSet(string name)
            : base(name)
        {
        }
    }
}
