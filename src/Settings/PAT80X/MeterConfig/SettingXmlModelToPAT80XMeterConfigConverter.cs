using Telbetor.Settings.SettingsXmlModel;

namespace Telbetor.Settings.PAT80X.MeterConfig
{
    /// <summary>
    /// Converts the meter configuration read from the settings XML to the PAT-80x settings tree.
    /// </summary>
    internal class SettingXmlModelToPAT80XMeterConfigConverter
    {
        /// <summary>
        /// Converts the meter configuration.
        /// </summary>
        /// <param name="meterSettingSet">The meter configuration set.</param>
        /// <returns>The meter configuration node.</returns>
        /// <exception cref="FetchException">A setting is missing or has a value the meter does not have.</exception>
        public static ITreeNode Convert(SettingSet meterSettingSet)
        {
            return PAT80XSettings.ToNode(meterSettingSet, PAT80XSettings.MeterConfig);
        }
    }
}
