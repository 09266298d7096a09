using Telbetor.Settings.SettingsXmlModel;

namespace Telbetor.Settings.PAT80X.PrinterConfig
{
    /// <summary>
    /// Converts the printer configuration read from the settings XML to the PAT-80x settings tree.
    /// </summary>
    internal class SettingXmlModelToPAT80XPrinterConfigConverter
    {
        /// <summary>
        /// Converts the printer configuration.
        /// </summary>
        /// <param name="printerSettingSet">The printer configuration set.</param>
        /// <returns>The printer configuration node.</returns>
        /// <exception cref="FetchException">A setting is missing or has a value the meter does not have.</exception>
        public static ITreeNode Convert(SettingSet printerSettingSet)
        {
            return PAT80XSettings.ToNode(printerSettingSet, PAT80XSettings.PrinterConfig);
        }
    }
}
