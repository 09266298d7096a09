using System;
using System.Globalization;
using Telbetor.Settings.SettingsXmlModel;

namespace Telbetor.Settings.PAT80X
{
    /// <summary>
    /// One setting of the PAT-80x settings pages: its name, the unit of its value and how the meter codes the value
    /// in a 16-bit word, either as a number of steps (limits) or as the index of a choice (nominal values, on/off).
    /// </summary>
    internal class PAT80XSetting
    {
        #region Fields
        private string m_Name;
        private string m_Unit;
        private float m_Step;
        private int m_Digits;
        private string[] m_Choices;
        private int m_MinCode;
        private int m_MaxCode;
        private ushort m_DefaultCode;
        #endregion

        #region Constructors
        /// <summary>
        /// A numeric setting: value = code * step.
        /// </summary>
        /// <param name="name">Setting name.</param>
        /// <param name="unit">Unit of the value.</param>
        /// <param name="step">Value of one code step, in the unit.</param>
        /// <param name="digits">Digits after the point in the value.</param>
        /// <param name="minCode">Lowest code.</param>
        /// <param name="maxCode">Highest code.</param>
        /// <param name="defaultCode">Code of the meter's default value.</param>
        public PAT80XSetting(string name, string unit, float step, int digits, int minCode, int maxCode, ushort defaultCode)
        {
            m_Name = name;
            m_Unit = unit;
            m_Step = step;
            m_Digits = digits;
            m_MinCode = minCode;
            m_MaxCode = maxCode;
            m_DefaultCode = defaultCode;
        }

        /// <summary>
        /// A setting of a few choices: the codes are firstCode, firstCode + 1, ... in the choices' order.
        /// </summary>
        /// <param name="name">Setting name.</param>
        /// <param name="firstCode">Code of the first choice.</param>
        /// <param name="defaultCode">Code of the meter's default value.</param>
        /// <param name="choices">Texts of the choices.</param>
        public PAT80XSetting(string name, int firstCode, ushort defaultCode, params string[] choices)
        {
            m_Name = name;
            m_Choices = choices;
            m_MinCode = firstCode;
            m_MaxCode = firstCode + choices.Length - 1;
            m_DefaultCode = defaultCode;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Gives the text of the value a code stands for.
        /// </summary>
        /// <param name="code">Code kept by the meter.</param>
        /// <returns>The value as the settings XML holds it.</returns>
        /// <exception cref="FetchException">The code is none of this setting's codes.</exception>
        public string ToText(ushort code)
        {
            if (code < m_MinCode || code > m_MaxCode)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            if (m_Choices != null)
            {
                return m_Choices[code - m_MinCode];
            }
            return ((double)code * m_Step).ToString("F" + m_Digits, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Converts this setting's value in a setting set to the node of its code.
        /// </summary>
        /// <param name="settingSet">Setting set holding the setting.</param>
        /// <returns>Value node of the code.</returns>
        /// <exception cref="FetchException">The set lacks the setting or its value is none of this setting's values.</exception>
        public ValueNode Convert(SettingSet settingSet)
        {
            string text = settingSet.GetSetting(m_Name);
            double value;
            int code = -1;
            if (m_Choices != null)
            {
                // an unknown text gives m_MinCode - 1, refused below
                code = Array.IndexOf(m_Choices, text) + m_MinCode;
            }
            else if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                code = (int)Math.Round(value / m_Step);
            }
            if (code < m_MinCode || code > m_MaxCode)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            return new ValueNode(m_Name, (ushort)code);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Setting name.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Unit of the value (null for a setting of choices).
        /// </summary>
        public string Unit
        {
            get { return m_Unit; }
        }

        /// <summary>
        /// Code of the meter's default value.
        /// </summary>
        public ushort DefaultCode
        {
            get { return m_DefaultCode; }
        }
        #endregion
    }
}
