using System;
using Telbetor.Settings.SettingsXmlModel;

namespace Telbetor.Settings.PAT80X.Manual
{
    /// <summary>
    /// Converts the manual-test settings read from the settings XML to the PAT-80x settings tree.
    /// </summary>
    internal class SettingXmlModelToPAT80XManualConverter
    {
        /// <summary>
        /// Converts a class of one setting set per test (the manual tests, or one autotest sequence).
        /// </summary>
        /// <param name="manualSettingClass">The setting class.</param>
        /// <returns>The node of the tests with their settings.</returns>
        /// <exception cref="FetchException">A test or setting is unknown, missing or has a value the meter does not have.</exception>
        public static ITreeNode Convert(SettingClass manualSettingClass)
        {
            return new TreeNode(Array.ConvertAll(manualSettingClass.Items,
                test => PAT80XSettings.ToNode(test, PAT80XSettings.GetTestSettings(test.Name))), manualSettingClass.Name);
        }
    }
}
