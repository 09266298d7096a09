/*
 * Holds a measurement point's path, its description and the result sets added to it, for XML
 * serialization. Result sets are appended to an internal list and returned as a new array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Telbetor.Memory.Tree.ResultsXmlModel
{
    // Measurement point.
    [ComVisible(false)]
    public class ResultsMeasurementPoint
    {
        #region Declarations
        protected string m_Path;
        protected string m_Description;
        /// <summary>
        /// The list is created empty with each instance, so AddResultSet never sees a null list.
        /// </summary>
        protected List<Telbetor.Memory.ResultsXmlModel.ResultsSet> m_ResultSetList = new List<Telbetor.Memory.ResultsXmlModel.ResultsSet>();
        #endregion

        #region Constructors
        public ResultsMeasurementPoint()
        {
        }
        #endregion

        #region Public Methods
        // Adds new result set to the array of measurement point results.
        public void AddResultSet(Telbetor.Memory.ResultsXmlModel.ResultsSet resultSet)
        {
            // Null entries and duplicates are appended as given.
            m_ResultSetList.Add(resultSet);
        }
        #endregion

        #region Public properties
        // Measurement point description.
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

        // Returns array of results sets.
        public Telbetor.Memory.ResultsXmlModel.ResultsSet[] ResultSets
        {
            get
            {
                // With no sets, the getter returns null rather than an empty array.
                if (m_ResultSetList.Count == 0)
                    return null;
                // ToArray returns a new array, so changing it does not affect the stored list.
                return m_ResultSetList.ToArray();
            }
        }

        // Measurement point path.
        public string Path
        {
            get
            {
                return m_Path;
            }
            set
            {
                m_Path = value;
            }
        }
        #endregion

    }
}
