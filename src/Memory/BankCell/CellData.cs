/*
 * Holds a memory cell's contents as an array of result slots, and any slot in it may be null.
 */
using System;
using Telbetor.Memory.Common;
using Logging = Telbetor.Memory.ResultsXmlModel;
namespace Telbetor.Memory.BankCell
{
    class CellData : CellBase
    {
        protected ResultsSetData[] m_Slots;

        public CellData(int cellNumber, params ResultsSetData[] slots)
            : base(cellNumber)
        {
            this.m_Slots = slots;
        }

        /// <summary>
        /// The cell is empty when the slot array is null or when every slot is null or reports
        /// itself empty; one non-empty slot makes it non-empty. A call with no slot arguments gives
        /// a zero-length array, which also counts as empty.
        /// </summary>
        public bool IsEmpty()
        {
            if (this.Slots == null) return true;

            for (int i = 0; i < this.m_Slots.Length; i++)
            {
                if (this.m_Slots[i] != null)
                {
                    if (!this.m_Slots[i].IsEmpty())
                        return false;
                }
            }
            return true;
        }

        public ResultsSetData[] Slots
        {
            get { return this.m_Slots; }
        }
    }
}
