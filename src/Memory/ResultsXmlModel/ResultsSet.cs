/*
 * XML model of one named result set. It collects logical, numeric, time and waveform results in
 * separate lists, each appended in call order with duplicates kept, plus one optional flag result.
 * Each array property returns null when its list is empty and otherwise a fresh copy, so callers
 * must null-check and cannot change the stored lists through the array. The parameterless
 * constructor sets the name to an empty string; the other stores the given name as is, null
 * included.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Memory.ResultsXmlModel
{
    [ComVisible(false)]
    public class ResultsSet
    {
        protected string m_Name;
        /// <summary>
        /// Stays null until assigned through Flag, and is kept apart from the logical result list.
        /// </summary>
        protected LogicalResult m_Flag;

        /// <summary>
        /// The lists are created with the object, so the Add methods never need a null check.
        /// </summary>
        protected List<LogicalResult> m_LogicalResultList = new List<LogicalResult>();
        protected List<NumericResult> m_NumericResultList = new List<NumericResult>();
        protected List<TimeResult> m_TimeResultList = new List<TimeResult>();
        protected List<WaveformResult> m_WaveformResultsList = new List<WaveformResult>();

        #region === Public Constructors ===

        public ResultsSet()
        {
            m_Name = "";
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one stores a null name as is.
        /// </summary>
        public ResultsSet(string name)
        {
            m_Name = name;
        }

        #endregion

        #region === Public Methods ===

        public void AddLogicalResult(LogicalResult result)
        {
            m_LogicalResultList.Add(result);
        }

        public void AddNumericResult(NumericResult result)
        {
            m_NumericResultList.Add(result);
        }

        public void AddTimeResult(TimeResult result)
        {
            m_TimeResultList.Add(result);
        }

        public void AddWaveformResult(WaveformResult result)
        {
            m_WaveformResultsList.Add(result);
        }

        #endregion

        #region === Public Properties ===

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public LogicalResult Flag
        {
            get { return m_Flag; }
            set { m_Flag = value; }
        }

        public LogicalResult[] LogicalResults
        {
            get
            {
                if (m_LogicalResultList.Count == 0) { return null; }
                return m_LogicalResultList.ToArray();
            }
        }

        public NumericResult[] NumericResults
        {
            get
            {
                if (m_NumericResultList.Count == 0) { return null; }
                return m_NumericResultList.ToArray();
            }
        }

        public TimeResult[] TimeResults
        {
            get
            {
                if (m_TimeResultList.Count == 0) { return null; }
                return m_TimeResultList.ToArray();
            }
        }

        public WaveformResult[] WaveformResults
        {
            get
            {
                if (m_WaveformResultsList.Count == 0) { return null; }
                return m_WaveformResultsList.ToArray();
            }
        }
        #endregion
    }
}
