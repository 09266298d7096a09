using System;
using Telbetor.Settings.PAT80X.Manual;
using Telbetor.Settings.SettingsXmlModel;

namespace Telbetor.Settings.PAT80X.AutoTest
{
    /// <summary>
    /// Converts the autotest sequences read from the settings XML to the PAT-80x settings tree.
    /// </summary>
    internal class SettingXmlModelToPAT80XAutoTestConverter
    {
        /// <summary>
        /// Converts the autotest sequences; each sequence is converted as the manual tests are.
        /// </summary>
        /// <param name="autotestSequenceSet">The sequence set.</param>
        /// <returns>The autotest node.</returns>
        /// <exception cref="FetchException">A test or setting is unknown, missing or has a value the meter does not have.</exception>
        public static ITreeNode Convert(SettingSequenceSet autotestSequenceSet)
        {
            return new TreeNode(Array.ConvertAll(autotestSequenceSet.Items, SettingXmlModelToPAT80XManualConverter.Convert),
                autotestSequenceSet.Name);
        }
    }
}
