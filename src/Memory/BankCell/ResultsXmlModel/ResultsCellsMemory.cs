/*
 * Collects results cells in insertion order and exposes them as an array tagged with the cells
 * memory type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Telbetor.Memory.BankCell.ResultsXmlModel
{
    [ComVisible(false)]
    public class ResultsCellsMemory : IResultsMemory
    {
        protected List<ResultsCell> m_ResultsCellList = new List<ResultsCell>();

        public ResultsCellsMemory()
        {
        }

        public MemoryType GetMemoryType()
        {
            return MemoryType.CELLS;
        }

        public void AddResultsCell(ResultsCell resultsCell)
        {
            // Duplicates are kept and nothing is checked, so the same cell added twice appears
            // twice.
            m_ResultsCellList.Add(resultsCell);
        }

        public ResultsCell[] ResultsCells
        {
            get
            {
                // An empty memory yields null rather than an empty array, so callers must check
                // for null.
                if (m_ResultsCellList.Count == 0)
                {
                    return null;
                }
                // Each read builds a new array, so changing the array does not change the stored
                // list.
                return m_ResultsCellList.ToArray();
            }
        }

    }
}
