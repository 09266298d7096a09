namespace Telbetor.Settings.PAT80X
{
    /// <summary>
    /// Writes the settings of a PAT-800/805 into the settings XML.
    /// </summary>
    internal class SettingsXmlGeneratorPAT80X
    {
        /// <summary>
        /// Writes the settings tree into the document: the printer and meter configuration as setting sets,
        /// the manual tests as a setting class of one set per test, the autotest as a sequence set of one class per sequence.
        /// </summary>
        /// <param name="document">The settings document.</param>
        /// <param name="settings">The settings tree read from the meter; null means the meter's default settings.</param>
        public static void GenerateSettings_PAT80X(SettingXmlDocument document, ITreeNode settings)
        {
            if (settings == null)
            {
                settings = PAT80XSettings.ToTree(null);
            }
            ITreeNode[] groups = settings.Children;
            AddSettingSet(document, groups[0], PAT80XSettings.PrinterConfig);
            AddSettingSet(document, groups[1], PAT80XSettings.MeterConfig);
            document.AddSettingClass(groups[2].Name);
            AddTests(document, groups[2]);
            document.AddSettingSequenceSet(groups[3].Name);
            foreach (ITreeNode sequence in groups[3].Children)
            {
                document.AddSettingClass(sequence.Name);
                AddTests(document, sequence);
            }
        }

        /// <summary>
        /// Adds one setting set per test of the node.
        /// </summary>
        private static void AddTests(SettingXmlDocument document, ITreeNode tests)
        {
            foreach (ITreeNode test in tests.Children)
            {
                AddSettingSet(document, test, PAT80XSettings.GetTestSettings(test.Name));
            }
        }

        /// <summary>
        /// Adds a setting set of the node's values.
        /// </summary>
        private static void AddSettingSet(SettingXmlDocument document, ITreeNode node, PAT80XSetting[] settings)
        {
            document.AddSettingSet(node.Name);
            for (int i = 0; i < settings.Length; i++)
            {
                document.AddSetting(settings[i].Name, settings[i].ToText(((ValueNode)node.Children[i]).Value), settings[i].Unit);
            }
        }
    }
}
