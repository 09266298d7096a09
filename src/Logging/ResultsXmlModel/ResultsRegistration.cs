/*
 * Collects the records and result sets of one registration, identified by a number, along with a
 * description and storage paths. Records and result sets are appended one at a time and read back
 * as arrays. The expected record count is fixed at construction and is kept apart from how many
 * records were actually added.
 */
using System.Collections.Generic;
using Telbetor.Memory.ResultsXmlModel;

namespace Telbetor.Logging.ResultsXmlModel
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ResultsRegistration
    {
        private int m_Number;
        private string m_Description;
        private string[] m_Paths;
        private int m_RecordsCount;
        private List<ResultsRecord> m_RecordsList = new List<ResultsRecord>();
        private List<ResultsSet> m_ResultsSetsList = new List<ResultsSet>();

        public ResultsRegistration(int number, int recordsCount)
        {
            m_Number = number;
            m_RecordsCount = recordsCount;
            // Description and Paths start as an empty string and as a one-element array holding an
            // empty string, never as null.
            m_Description = "";
            m_Paths = new string[] { "" };
        }
        
        /// <summary>
        /// Null records are skipped without error, so the list holds only real entries.
        /// </summary>
        public void AddResultsRecord(ResultsRecord record)
        {
            if (record != null)
            {
                m_RecordsList.Add(record);
            }
        }

        public void AddResultsSet(ResultsSet resultsSet)
        {
            if (resultsSet != null)
            {
                m_ResultsSetsList.Add(resultsSet);
            }
        }

        /// <summary>
        /// Returns null, not an empty array, when no record was added. Otherwise it returns a new
        /// array copied from the list, so editing that array does not change this registration.
        /// </summary>
        public ResultsRecord[] Records
        {
            get
            {
                if (this.m_RecordsList.Count > 0)
                {
                    return this.m_RecordsList.ToArray();
                }
                return null;
            }
        }

        public ResultsSet[] ResultSets
        {
            get
            {
                if (m_ResultsSetsList.Count > 0)
                {
                    return m_ResultsSetsList.ToArray();
                }
                return null;
            }
        }
  
        public int Number
        {
            get
            {
                return m_Number;
            }
        }

        public string Description
        {
            get
            {
                return m_Description;
            }
            set
            {
                m_Description = value;
            }
        }
        
        /// <summary>
        /// Comes from the constructor and is not updated by AddResultsRecord.
        /// </summary>
        public int RecordsCount
        {
            get
            {
                return m_RecordsCount;
            }
        }

        public string[] Paths
        {
            get
            {
                return m_Paths;
            }
            set
            {
                m_Paths = value;
            }
        }
    }
}
