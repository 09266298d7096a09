/*
 * Holds one immutable name and float value pair. The constructor sets both, and read-only
 * properties expose them.
 */
using System;

namespace Telbetor.Logging
{
    internal class LoggerResult
    {
        private float m_Value;
        private string m_Name = String.Empty;

        public LoggerResult(string name, float value)
        {
            m_Name = name;
            m_Value = value;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public float Value
        {
            get { return m_Value; }
        }
    }
}
