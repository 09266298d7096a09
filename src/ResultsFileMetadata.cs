/*
 * Wraps the raw metadata file and answers whether banks and cells hold results. Subclasses decode
 * the per-cell bits after a 16-byte header, and the per-bank state is derived from them.
 */
namespace Telbetor
{
    abstract class ResultsFileMetadata
    {
        public enum State
        {
            OCCUPIED,
            PARTIALLY_OCCUPIED,
            EMPTY
        }

        protected byte[] m_Data;
        protected int m_HeaderSize = 16;

        public ResultsFileMetadata(byte[] data)
        {
            m_Data = data;
        }

        public abstract State GetState(int bank, int cell);

        /// <summary>
        /// Counts the cells from 1 to 99 that report OCCUPIED: all 99 gives OCCUPIED, some gives
        /// PARTIALLY_OCCUPIED, and none or null data gives EMPTY. Partially occupied cells are not
        /// counted.
        /// </summary>
        public virtual State GetState(int bank)
        {
            if (m_Data != null)
            {
                int occupiedCells = 0;
                for (int i = 1; i <= 99; i++)
                {
                    if (GetState(bank, i) == State.OCCUPIED)
                    {
                        occupiedCells++;
                    }
                }
                if (occupiedCells == 99)
                {
                    return State.OCCUPIED;
                }
                if (occupiedCells > 0)
                {
                    return State.PARTIALLY_OCCUPIED;
                }
            }
            return State.EMPTY;
        }
    }
}
