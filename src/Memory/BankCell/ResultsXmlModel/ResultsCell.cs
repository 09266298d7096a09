/*
 * Cell of the results model that collects result sets in the order they were added. It exposes
 * them as an array built on request.
 */
using System;
using System.Collections.Generic;
using Telbetor;
using Telbetor.Memory.ResultsXmlModel;

namespace Telbetor.Memory.BankCell.ResultsXmlModel {
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ResultsCell : CellBase {

        /// <summary>
        /// lista setow wynikow pomiarow w slocie
        /// </summary>
        protected List<ResultsSet> m_ResultSetList = new List<ResultsSet>();

        public ResultsCell(int cellNumber) : base(cellNumber) { }

        public void AddResultSet(ResultsSet resultSet) {

            m_ResultSetList.Add(resultSet);
        }

        public ResultsSet[] ResultSets {

            get {
                // No sets gives null rather than an empty array, so callers must check for null.
                // Otherwise each call copies the list into a new array.
                if(m_ResultSetList.Count == 0) {
                    return null;
                }
                return m_ResultSetList.ToArray();
            }

        }

    }

}
