/*
 * Loads a settings XML file and sorts the root's direct child elements into the four PAT-800/805
 * groups by element name: the printer and meter settingSets, the manual settingClass and the
 * autotest settingSequenceSet. Each group is built with the element's "name" attribute, and the
 * setting elements beneath it as name/value pairs. Once the walk is done, every group must have
 * been found; otherwise the file is rejected with FetchException(FILEERROR).
 */
using System.Xml;
using Telbetor.Settings.SettingsXmlModel;

namespace Telbetor.Settings.PAT80X
{
    /// <summary>
    /// Reads the settings of a PAT-800/805 from the settings XML.
    /// </summary>
    internal class SettingsXmlParserPAT80X
    {
        /// <summary>
        /// Reads the four settings groups from a settings XML file.
        /// </summary>
        /// <param name="xmlFilePath">Path of the file.</param>
        /// <param name="printerSettingSet">The printer configuration.</param>
        /// <param name="meterSettingSet">The meter configuration.</param>
        /// <param name="manualSettingClass">The manual-test settings.</param>
        /// <param name="autotestSequenceSet">The autotest sequences.</param>
        /// <exception cref="FetchException">The file lacks one of the groups.</exception>
        public static void ParseSettingsFromXmlFile(string xmlFilePath, out SettingSet printerSettingSet, out SettingSet meterSettingSet,
            out SettingClass manualSettingClass, out SettingSequenceSet autotestSequenceSet)
        {
            // Null means the group has not been found yet; the check after the loop relies on
            // this.
            printerSettingSet = null;
            meterSettingSet = null;
            manualSettingClass = null;
            autotestSequenceSet = null;

            XmlDocument document = new XmlDocument();
            document.Load(xmlFilePath);
            // "*" selects only element children, so text and comments are skipped. The switch
            // matches LocalName, so any namespace prefix is ignored.
            foreach (XmlElement element in document.DocumentElement.SelectNodes("*"))
            {
                switch (element.LocalName)
                {
                    case "settingSet":
                        SettingSet settingSet = ParseSettingSet(element);
                        // A settingSet whose name matches neither of the first two group names is
                        // dropped.
                        if (settingSet.Name == PAT80XSettings.GroupNames[0])
                        {
                            printerSettingSet = settingSet;
                        }
                        else if (settingSet.Name == PAT80XSettings.GroupNames[1])
                        {
                            meterSettingSet = settingSet;
                        }
                        break;
                    case "settingClass":
                        // Each settingClass replaces the one before it, so if there are several,
                        // the last in the file wins.
                        manualSettingClass = ParseSettingClass(element);
                        break;
                    case "settingSequenceSet":
                        autotestSequenceSet = new SettingSequenceSet(element.GetAttribute("name"));
                        // Every child element is read as a settingClass, whatever its element
                        // name.
                        foreach (XmlElement sequence in element.SelectNodes("*"))
                        {
                            autotestSequenceSet.Add(ParseSettingClass(sequence));
                        }
                        break;
                }
            }
            // For example, a file holding the three other groups but no settingSequenceSet stops
            // here.
            if (printerSettingSet == null || meterSettingSet == null || manualSettingClass == null || autotestSequenceSet == null)
            {
                throw new FetchException(ErrorID.FILEERROR);
            }
        }

        /// <summary>
        /// Reads a "settingClass" element.
        /// </summary>
        private static SettingClass ParseSettingClass(XmlElement element)
        {
            SettingClass settingClass = new SettingClass(element.GetAttribute("name"));
            foreach (XmlElement settingSet in element.SelectNodes("*"))
            {
                settingClass.Add(ParseSettingSet(settingSet));
            }
            return settingClass;
        }

        /// <summary>
        /// Reads a "settingSet" element.
        /// </summary>
        private static SettingSet ParseSettingSet(XmlElement element)
        {
            SettingSet settingSet = new SettingSet(element.GetAttribute("name"));
            foreach (XmlElement setting in element.SelectNodes("*"))
            {
                // If a setting name repeats, its last value is kept, because AddSetting assigns by
                // key.
                settingSet.AddSetting(setting.GetAttribute("name"), setting.GetAttribute("value"));
            }
            return settingSet;
        }
    }
}
