/*
 * Holds a named time value in seconds with unit "s" and an integer result ID, and converts between
 * second counts and DateTime from a fixed epoch.
 */
using System;
using System.Runtime.InteropServices;

namespace Telbetor.Memory.ResultsXmlModel
{
    // Przedział czasu, w którym wykonywany był pomiar wyniku, wyrażony w sekundach, względem 01.01.1970 00:00:00.
    [ComVisible(false)]
    public class TimeResult
    {
        protected string m_Name;
        protected string m_Value;
        protected string m_Unit;
        protected int m_ID;

        // TimeResult constructors:
        public TimeResult() { m_Name = ""; m_Value = ""; m_Unit = ""; m_ID = 0; }
        /// <summary>
        /// This form fixes the name to "time stamp"; the ID is stored as its integer enum value.
        /// </summary>
        public TimeResult(uint time, ResultID id)
        {
            m_Name = "time stamp";
            m_Value = time.ToString();
            m_Unit = "s";
            m_ID = (int)id;
        }
        public TimeResult(string name, uint time, ResultID id)
        {
            m_Name = name;
            m_Value = time.ToString();
            m_Unit = "s";
            m_ID = (int)id;
        }

        // Time functions
        public static DateTime GetDateTime(long secondsFrom1970)
        {
            // The epoch DateTime has unspecified kind, so no time-zone shift is applied; for
            // example, 86400 gives one day after it.
            return new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(Convert.ToDouble(secondsFrom1970));
        }

        public static long GetSecondsFrom1970(DateTime dateTime)
        {
            // Convert.ToInt64 rounds fractional seconds to the nearest whole number, ties to even,
            // rather than truncating them.
            return Convert.ToInt64((dateTime - new DateTime(1970, 1, 1, 0, 0, 0)).TotalSeconds);
        }

        public string Name { get { return m_Name; } set { m_Name = value; } }
        public string Value { get { return m_Value; } set { m_Value = value; } }
        public string Unit { get { return m_Unit; } set { m_Unit = value; } }
        public int ID { get { return m_ID; } set { m_ID = value; } }
    }
}
