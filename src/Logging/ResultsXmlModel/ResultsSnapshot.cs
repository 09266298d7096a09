/*
 * Holds one numbered snapshot of results: a number fixed at construction, a settable description
 * that starts empty, an optional paths array, and a growing list of ResultsSet objects.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Telbetor.Memory.ResultsXmlModel;

namespace Telbetor.Logging.ResultsXmlModel
{
    [ComVisibleAttribute(false)]
    public class ResultsSnapshot
    {
        private int m_Number;
        private string m_Description;
        /// <summary>
        /// Stays null until the setter is called.
        /// </summary>
        private string[] m_Paths = null;
        private List<ResultsSet> m_ResultsSetsList = new List<ResultsSet>();

        public ResultsSnapshot(int number)
        {
            m_Number = number;
            m_Description = "";
        }

        public void AddResultsSet(Memory.ResultsXmlModel.ResultsSet resultsSet)
        {
            // Null sets are skipped, so the list holds only non-null entries.
            if (resultsSet != null)
            {
                m_ResultsSetsList.Add(resultsSet);
            }
        }

        /// <summary>
        /// Zwraca wyniki setów
        /// </summary>
        public ResultsSet[] ResultSets
        {
            get
            {
                // Each read copies the list into a new array. An empty list gives null rather than
                // an empty array, so callers must check for null.
                if (m_ResultsSetsList.Count > 0)
                {
                    return m_ResultsSetsList.ToArray();
                }
                else
                {
                    return null;
                }
            }
        }

        public int Number
        {
            get { return m_Number; }
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        /// <summary>
        /// Zwraca tablicę napisów z zapisaną ścieżką do folderu z 
        /// plikiem xml body i archiwum z obrazkami
        /// </summary>
        public string[] Paths
        {
            get { return m_Paths; }
            set { m_Paths = value; }
        }
    }
}
