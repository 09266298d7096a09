/*
 * Results model for bank-and-cell memory. Banks are appended in call order to an internal list and
 * read back as an array. ResultsBanks returns null rather than an empty array when no bank has
 * been added, so callers must null-check. Every read builds a new array, so changing that array
 * does not change the stored list. Duplicates and null banks are stored as given.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Telbetor.Memory.BankCell.ResultsXmlModel
{
    [ComVisible(false)]
    public class ResultsBankAndCellsMemory : IResultsMemory
    {
        protected List<ResultsBank> m_ResultsBankList = new List<ResultsBank>();

        #region === Public Copnstructors ===

        public ResultsBankAndCellsMemory() { }

        #endregion

        #region === Public Methods ===
        public MemoryType GetMemoryType()
        {
            return MemoryType.BANKSANDCELLS;
        }

        public void AddResultsBank(ResultsBank resultsBank)
        {
            m_ResultsBankList.Add(resultsBank);
        }

        #endregion

        #region === Public Properties ===

        public ResultsBank[] ResultsBanks
        {
            get
            {
                if (m_ResultsBankList.Count == 0) { return null; }
                return m_ResultsBankList.ToArray();
            }
        }
        #endregion
    }
}
