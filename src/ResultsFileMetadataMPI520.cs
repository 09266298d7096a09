/*
 * Decodes a metadata bitmap with seven bits per cell, one per measurement, placed after the
 * 16-byte header. A cell's state sums up its seven bits.
 */
namespace Telbetor
{
    class ResultsFileMetadataMPI520 : ResultsFileMetadata
    {
        public ResultsFileMetadataMPI520(byte[] data): base(data)
        {
        }

        /// <summary>
        /// All seven bits set gives OCCUPIED, some gives PARTIALLY_OCCUPIED, and none gives EMPTY.
        /// </summary>
        public override State GetState(int bank, int cell)
        {
            if (m_Data != null)
            {
                int occupiedMeasurements = 0;
                for (int i = 0; i < 7; i++ )
                {
                    if (GetState(bank, cell, i) == State.OCCUPIED)
                    {
                        occupiedMeasurements++;
                    }
                }
                if (occupiedMeasurements == 7)
                {
                    return State.OCCUPIED;
                }
                if (occupiedMeasurements > 0)
                {
                    return State.PARTIALLY_OCCUPIED;
                }
            }
            return State.EMPTY;
        }

        public State GetState(int bank, int cell, int measurement)
        {
            if (m_Data != null)
            {
                // Bits run bank by bank, 99 cells each and 7 bits per cell, least significant bit
                // first; bank 1 cell 2 measurement 3 gives bit 128 + 7 + 3 = 138, which is byte 17
                // bit 2.
                int byteindex = (m_HeaderSize * 8) + (((bank - 1) * 99 + (cell - 1)) * 7 + measurement);
                int dataByteIndex = byteindex / 8;

                if ((m_Data[dataByteIndex] & (byte)(1 << (byteindex % 8))) > 0)
                {
                    return State.OCCUPIED;
                }
            }
            return State.EMPTY;
        }
    }
}
