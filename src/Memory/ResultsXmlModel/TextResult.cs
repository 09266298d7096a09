/*
 * Mutable holder of a textual result: a name with subscripts, a string value and an integer ID,
 * each exposed through a plain get/set property.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.Contracts;

namespace Telbetor.Memory.ResultsXmlModel
{
    [ComVisible(false)]
    public class TextResult
    {
        // Default Constructor.

        public TextResult()
        {
            // A default instance starts with an empty-text name built with a null second argument,
            // an empty value and ID 0.
            m_Name  = new TextWithSubscripts("", null);
            m_Value = "";
            m_ID    = 0;
        }

        // Overloaded Constructor.

        public TextResult(TextWithSubscripts name, string text, Int32 id)
        {
            // Arguments are stored as given, without null checks.
            m_Name  = name;
            m_Value = text;
            m_ID    = id;
        }

        // Public Properties.

        public TextWithSubscripts Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public Int32 ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        // Protected Fields.

        protected TextWithSubscripts m_Name;
        protected string m_Value;
        protected Int32 m_ID;
    }
}
