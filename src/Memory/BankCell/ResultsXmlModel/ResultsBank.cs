using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Telbetor.Memory.BankCell.ResultsXmlModel
{
    [ComVisibleAttribute(false)]
    /// <summary>
    /// Klasa modelujaca pojedynczy bank 
    /// zawiera zbior cel pomiarowych i ich wynikow
    /// </summary>
    public class ResultsBank
    {
        /// <summary>
        /// Numer banku miernika
        /// </summary>
        protected int m_BankNumber;
        /// <summary>
        /// Lista wyników z celel, zmienna pomocnicza umożliwiająca dynamiczne dodawanie wyników
        /// </summary>
        protected List<ResultsCell> m_ResultsCellList = new List<ResultsCell>();
        /// <summary>
        /// Tworzy obiekt wynikow banku z numerem jego banku
        /// </summary>
        /// <param name="bankNumber"></param>
        public ResultsBank(int bankNumber)
        {
            m_BankNumber = bankNumber;
        }
        /// <summary>
        /// Numer banku miernika
        /// </summary>
        public int BankNumber
        {
            get { return m_BankNumber; }
            // The number can still be changed after the bank is constructed.
            set { m_BankNumber = value; }
        }

        /// <summary>
        /// Dodaje wyniki z komórki
        /// </summary>
        /// <param name="resultsCell">wyniki z komórki</param>
        public void AddResultsCell(ResultsCell resultsCell)
        {
            // The cell is stored as given, a null one included, and cells keep the order in which
            // they were added.
            m_ResultsCellList.Add(resultsCell);
        }

        /// <summary>
        /// Zwraca tablicę komórek z wynikami
        /// </summary>
        public ResultsCell[] ResultsCells
        {            
            get 
            {            
                // Each non-empty read copies the list, so changing the returned array leaves the
                // bank untouched, and cells added later only show up on a fresh read.
                if (m_ResultsCellList.Count == 0)
                {
                    //problem, nie ma w tablicy działającego konstruktora, ale używacz komponentu
                    //i tak się ucieszy jak wyłapie nulla gdy wyciągnie banki.
                    return null;
                }
                else
                {
                    return m_ResultsCellList.ToArray();
                }
            }
        }
    }
}
