using System;

namespace Telbetor.Memory.Fullwypas
{
    /// <summary>
    /// Abstract class represents metadata of .res file.
    /// Only few first bytes of data are downloaded,
    /// </summary>
    internal abstract class ResultsFileMetadata
    {
        /// <summary>
        /// Size of header in bytes
        /// </summary>
        protected int m_HeaderSize = 16;

        /// <summary>
        /// Fragment of data with header and metadata raw bytes
        /// </summary>
        protected byte[] m_Data;

        /// <summary>
        /// Constructor
        /// </summary>
        public ResultsFileMetadata(byte[] data)
        {
            // The array is stored as passed, not copied, so later changes by the caller show
            // through.
            this.m_Data = data;
        }

        /// <summary>
        /// .res file cell state
        /// </summary>
        public enum State
	    {
            /// <summary>
            /// cell is occupied
            /// </summary>
            OCCUPIED,
            /// <summary>
            /// one or more cells are occupied
            /// </summary>
            PARTIALLY_OCCUPIED,
            /// <summary>
            /// all cells are empty
            /// </summary>
            EMPTY
	    }

        /// <summary>
        /// Gets cell state
        /// </summary>
        /// <param name="bank">in [1..2]</param>
        /// <param name="cell">in [1..99]</param>
        /// <returns>cell state</returns>
        public abstract State GetState(int bank, int cell);

        /// <summary>
        /// Gets bank state
        /// </summary>
        /// <param name="bank">in [1..2]</param>
        /// <returns>bank state</returns>
        public virtual State GetState(int bank)
        {
            // Without data the bank reads as empty, matching the per-cell overload.
            if (this.m_Data != null)
            {
                int occupiedCellsCount = 0;                
                int cellsOnebank = 99;
                // Assumes 99 one-based cells per bank, the same count the MRU-200 bit layout uses.
                for (int i = 1; i <= cellsOnebank; i++)
                {
                    // Dispatches to the derived per-cell GetState. The bank number is not
                    // range-checked here.
                    if (GetState(bank, i) == State.OCCUPIED)
                    {
                        occupiedCellsCount++;
                    }
                }
                // All 99 occupied gives OCCUPIED, 1 to 98 gives PARTIALLY_OCCUPIED, and none gives
                // EMPTY.
                if (occupiedCellsCount == cellsOnebank)
                {
                    return State.OCCUPIED;
                }
                else if (occupiedCellsCount > 0)
                {
                    return State.PARTIALLY_OCCUPIED;
                }
            }

            return State.EMPTY;    
        }
    }
}
