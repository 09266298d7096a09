using System.Collections.Generic;

namespace Telbetor.Logging.ResultsXmlModel
{
    /// <summary>
    /// Class of snapshot memory for snapshot model
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ResultsSnapshotMemory : Telbetor.Memory.IResultsMemory
    {
        #region fields
        /// <summary>
        /// List of snapshot results
        /// </summary>
        protected List<ResultsSnapshot> m_ResultsSnapshotsList = new List<ResultsSnapshot>();

        #endregion

        #region constructors/destructors
        /// <summary>
        /// Constructor of the memory class
        /// </summary>
        public ResultsSnapshotMemory()
        {
        }

        #endregion

        #region public functions
        /// <summary>
        /// Gets memory type
        /// </summary>
        public MemoryType GetMemoryType()
        {
            // set memory type
            return MemoryType.SNAPSHOT;
        }

        /// <summary>
        /// Adds next snapshot result to the fields
        /// </summary>
        /// <param name="resultsSnapshot">Result being added</param>
        public void AddResultsSnapshot(ResultsSnapshot resultsSnapshot)
        {
            m_ResultsSnapshotsList.Add(resultsSnapshot);
        }

        /// <summary>
        /// Gets array of snapshot results
        /// </summary>
        public ResultsSnapshot [] ResultsSnapshots
        {
            get 
            {
                // An empty list is reported as null, not as an empty array, so callers must
                // null-check before iterating.
                if (m_ResultsSnapshotsList.Count == 0)
                {
                    return null;
                }

                // ToArray returns a new array on each call. Replacing its elements leaves the
                // stored list unchanged.
                return m_ResultsSnapshotsList.ToArray();
            }
        }
        #endregion 
    }
}
