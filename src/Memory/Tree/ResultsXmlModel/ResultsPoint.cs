/*
 * A node of the results tree that collects result sets appended through AddResultSet, alongside a
 * name and a full path.
 */
using Telbetor.Common.FileSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics.Contracts;
using Telbetor.Memory.ResultsXmlModel;

namespace Telbetor.Memory.Tree.ResultsXmlModel
{
    [ComVisible(false)]
    public class ResultsPoint
    {
        // Default Constructor

        public ResultsPoint()
        {
            // NO CODE - Must be empty
        }

        // Public Methods

        public void AddResultSet(ResultsSet resultSet)
        {
            // Null is accepted and stored as an element.
            m_ResultSetList.Add(resultSet);
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public ResultsSet[] ResultSets
        {
            get
            {
                // Returns null when no result sets were added, not an empty array. Otherwise it
                // returns a new array copy, so changes to it do not reach the stored list.
                if (m_ResultSetList.Count == 0)
                {
                    return null;
                }
                else
                {
                    return m_ResultSetList.ToArray();
                }
            }
        }

        public string Path
        {
            get { return this.m_Path; }
            set { this.m_Path = value; }
        }

        // Protected Fields

        protected      string       m_Path; // full path        
        protected      string       m_Name;

        protected List<ResultsSet>  m_ResultSetList  = new List<ResultsSet>();
    }
}
