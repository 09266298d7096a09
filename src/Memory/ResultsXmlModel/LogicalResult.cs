/*
 * Holds one named logical result as a text value, together with the texts that stand for true,
 * false and no value, plus a numeric ID. Every field is a plain settable property, and nothing
 * checks that Value matches one of the three representation texts.
 */
using System;

namespace Telbetor.Memory.ResultsXmlModel
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class LogicalResult
    {
        protected string m_Name;
        protected string m_Value;
        protected string m_TrueValue;
        protected string m_FalseValue;
        protected string m_NilValue;
        protected int m_ID;

        /// <summary>
        /// Defaults are an empty name and value, "TRUE" and "FALSE" as the truth texts, an empty
        /// nil text and ID 0.
        /// </summary>
        public LogicalResult()
        {
            m_Name = "";
            m_Value = "";
            m_TrueValue = "TRUE";
            m_FalseValue = "FALSE";
            m_NilValue = "";
            m_ID = 0;
        }

        /// <summary>
        /// Stores every argument as given, including null strings.
        /// </summary>
        public LogicalResult(string name, string value, string trueValue, string falseValue, string nilValue, int id)
        {
            m_Name = name;
            m_Value = value;
            m_TrueValue = trueValue;
            m_FalseValue = falseValue;
            m_NilValue = nilValue;
            m_ID = id;
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        public string Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }
        
        public string TrueValue
        {
            get
            {
                return m_TrueValue;
            }
            set
            {
                m_TrueValue = value;
            }
        }

        public string FalseValue
        {
            get
            {
                return m_FalseValue;
            }
            set
            {
                m_FalseValue = value;
            }
        }

        public string NilValue
        {
            get
            {
                return m_NilValue;
            }
            set
            {
                m_NilValue = value;
            }
        }

        public int ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }
    }
}
