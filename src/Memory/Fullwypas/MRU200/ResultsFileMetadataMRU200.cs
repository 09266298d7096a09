using System;

namespace Telbetor.Memory.Fullwypas.MRU200
{
    /// <summary>
    /// Represents metadata of a MRU-200 FullWYPAS file.
    /// </summary>
    internal class ResultsFileMetadataMRU200 : ResultsFileMetadata
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data">raw data of file metadata</param>
        public ResultsFileMetadataMRU200(byte[] data) : base(data)
        {

        }

        /// <summary>
        /// Gets cell state.
        /// </summary>
        /// <param name="bank">in [1..2]</param>
        /// <param name="cell">in [1..99]</param>
        /// <returns>Cell's state</returns>
        public override State GetState(int bank, int cell)
        {
            // With no data, every cell reads as empty.
            if (this.m_Data != null)
            {
                // Bits are counted after the header, bank by bank, with 99 cells per bank. Bank 2,
                // cell 1 gives 16*8 + 99 = 227, which is byte 28, bit 3.
                int cellIndex = (this.m_HeaderSize * 8) + (bank - 1) * 99 + (cell - 1);
                int byteIndex = cellIndex / 8;

                // Bits are read least significant first within a byte. A set bit means occupied.
                if ((this.m_Data[byteIndex] & (1 << (cellIndex % 8))) > 0)
                {
                    return State.OCCUPIED; // occupied
                }
            }

            return State.EMPTY; // empty
        }
    }
}
