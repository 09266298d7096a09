/*
 * Abstract base that holds a memory cell's number, fixed at construction and readable only;
 * subclasses add the cell's contents.
 */
using System;
using Telbetor.Memory.Common;
using System.Runtime.InteropServices;

namespace Telbetor.Memory.BankCell
{
    [ComVisible(false)]
    public abstract class CellBase
    {
        protected int m_CellNumber;

        public CellBase(int cellNumber)
        {
            m_CellNumber = cellNumber;
        }

        public int CellNumber
        {
            get { return m_CellNumber; }
        }
    }
}
