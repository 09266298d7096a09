/*
 * Holds one group of logger results together with its result type and two time values. All of them
 * are set once in the constructor and exposed through read-only properties.
 */
using System;

namespace Telbetor.Logging
{
    class LoggerResultSet
    {
        public enum ResultSetType
        {
            ALL = 0,
            U = 1,
            I = 2
        }
        /// <summary>
        /// ALL is the enum's zero value, so a default ResultSetType is ALL.
        /// </summary>
        protected ResultSetType m_Type;
        protected int m_SecondsFrom1970;
        protected int m_SecondsFromLoggStart;
        protected LoggerResult[] m_Results;

        public LoggerResultSet(ResultSetType type, int secondsFrom1970, int secondsFromLoggStart, LoggerResult[] results)
        {
            m_Type = type;
            m_SecondsFrom1970 = secondsFrom1970;
            m_SecondsFromLoggStart = secondsFromLoggStart;
            m_Results = results;
        }

        public ResultSetType Type
        {
            get
            {
                return m_Type;
            }
        }
        public int SecondsFrom1970
        {
            get
            {
                return m_SecondsFrom1970;
            }
        }
        public int SecondsFromLoggStart
        {
            get
            {
                return m_SecondsFromLoggStart;
            }
        }
        /// <summary>
        /// Returns the same array that was passed to the constructor, so changes to its elements
        /// are seen by every holder of this set.
        /// </summary>
        public LoggerResult[] Results
        {
            get
            {
                return m_Results;
            }
        }
    }
}
