using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;

namespace Telbetor.Settings
{
    /// <summary>
    /// Class implementing access to the settings XML file (root "settings", schema RalnoTiaSettings.xsd).
    /// </summary>
    [ComVisible(false)]
    public class SettingXmlDocument : XmlDocument
    {
        /// <summary>
        /// Namespace of the settings XML.
        /// </summary>
        private const string m_Namespace = "http://www.telbetor.pl/RalnoTiaSettings.xsd";
        /// <summary>
        /// Value of the currently opened setting set element.
        /// </summary>
        private XmlNode m_CurrentSettingSet;
        /// <summary>
        /// Value of the currently opened setting class element.
        /// </summary>
        private XmlNode m_CurrentSettingClass;
        /// <summary>
        /// Value of the currently opened setting sequence set element.
        /// </summary>
        private XmlNode m_CurrentSettingSequenceSet;

        /// <summary>
        /// Class constructor.
        /// Initializes an empty settings document.
        /// </summary>
        /// <param name="meterName">Device name.</param>
        public SettingXmlDocument(string meterName)
            : base()
        {
            // add XML schema for validation
            Schemas.Add(m_Namespace, XmlReader.Create(new StringReader(GenerateSchema())));
            // add declaration element
            AppendChild(CreateXmlDeclaration("1.0", "utf-8", ""));
            // add root element with the meter name
            XmlElement rootElement = CreateElement("settings", m_Namespace);
            rootElement.SetAttribute("model", meterName);
            AppendChild(rootElement);
        }

        /// <summary>
        /// Adds new setting sequence set element to the root node.
        /// </summary>
        /// <param name="name">Setting sequence set name.</param>
        public void AddSettingSequenceSet(string name)
        {
            m_CurrentSettingSequenceSet = DocumentElement.AppendChild(CreateNamedElement("settingSequenceSet", name));
        }

        /// <summary>
        /// Adds new setting class element to the current setting sequence set, if there is any, if not to the root node.
        /// </summary>
        /// <param name="name">Setting class name.</param>
        public void AddSettingClass(string name)
        {
            XmlNode parent = m_CurrentSettingSequenceSet ?? DocumentElement;
            m_CurrentSettingClass = parent.AppendChild(CreateNamedElement("settingClass", name));
        }

        /// <summary>
        /// Adds new setting set element to the current setting class, if there is any, if not to the root node.
        /// </summary>
        /// <param name="name">Setting set name.</param>
        public void AddSettingSet(string name)
        {
            XmlNode parent = m_CurrentSettingClass ?? DocumentElement;
            m_CurrentSettingSet = parent.AppendChild(CreateNamedElement("settingSet", name));
        }

        /// <summary>
        /// Adds new setting element to the current setting set.
        /// </summary>
        /// <param name="name">Setting name.</param>
        /// <param name="value">Setting value.</param>
        /// <param name="unit">Unit of the value (none if null or empty).</param>
        public void AddSetting(string name, string value, string unit)
        {
            XmlElement settingElement = CreateNamedElement("setting", name);
            settingElement.SetAttribute("value", value);
            if (!String.IsNullOrEmpty(unit))
            {
                settingElement.SetAttribute("unit", unit);
            }
            m_CurrentSettingSet.AppendChild(settingElement);
        }

        /// <summary>
        /// Creates an element of the settings namespace with a "name" attribute.
        /// </summary>
        /// <param name="element">Element name.</param>
        /// <param name="name">Value of the "name" attribute.</param>
        /// <returns>Created XML element.</returns>
        private XmlElement CreateNamedElement(string element, string name)
        {
            XmlElement namedElement = CreateElement(element, m_Namespace);
            namedElement.SetAttribute("name", name);
            return namedElement;
        }

        /// <summary>
        /// Generates xml schema.
        /// </summary>
        /// <returns>Text of the settings XML schema taken from the resources.</returns>
        public static string GenerateSchema()
        {
            return RalnoTia.Properties.Resource.RalnoTiaSettingsXmlSchema;
        }

        /// <summary>
        /// Validates xml file for proper XMLSchema (RalnoTiaSettings.xsd).
        /// </summary>
        /// <param name="path">Full path to the file.</param>
        /// <returns>True if the file is valid and false if not.</returns>
        public static bool ValidateXmlFile(string path)
        {
            XmlDocument validatorXmlDocument = new XmlDocument();
            validatorXmlDocument.Schemas.Add(m_Namespace, XmlReader.Create(new StringReader(GenerateSchema())));
            try
            {
                validatorXmlDocument.Load(path);
                validatorXmlDocument.Validate(null);
            }
            catch (Exception)
            {
                // XML document is invalid - return invalid XML file code
                return false;
            }
            // check namespace of the root element
            return validatorXmlDocument.DocumentElement.NamespaceURI == m_Namespace;
        }
    }
}
