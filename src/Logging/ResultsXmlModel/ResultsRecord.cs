/*
 * Holds a record number, fixed at construction, and the result sets added to it, in the order they
 * were added.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Telbetor.Memory.ResultsXmlModel;

namespace Telbetor.Logging.ResultsXmlModel
{
    [ComVisible(false)]
    public class ResultsRecord
    {
        private int m_Number;
        private List<ResultsSet> m_ResultsSetsList = new List<ResultsSet>();

        public ResultsRecord(int number)
        {
            m_Number = number;
        }

        public void AddResultsSet(ResultsSet resultsSet)
        {
            // Null sets are ignored, so the list holds only real entries.
            if (resultsSet != null)
            {
                m_ResultsSetsList.Add(resultsSet);
            }
        }

        public ResultsSet[] ResultsSets
        {
            get
            {
                // An empty record yields null, not an empty array; otherwise callers get a new
                // array copy on each call.
                if (m_ResultsSetsList.Count == 0)
                {
                    return null;
                }
                return m_ResultsSetsList.ToArray();
            }
        }

        public int Number
        {
            get { return m_Number; }
        }
    }
}
