/*
 * Decodes a metadata bitmap with one bit per cell after the 16-byte header, least significant bit
 * first within each byte.
 */
namespace Telbetor
{
    class ResultsFileMetadataMRU200 : ResultsFileMetadata
    {
        public ResultsFileMetadataMRU200(byte[] data): base(data)
        {
        }

        public override State GetState(int bank, int cell)
        {
            if (m_Data != null)
            {
                // Bank 2 cell 1 gives bit 128 + 99 = 227, which is byte 28 bit 3.
                int bitIndex = (m_HeaderSize * 8) + ((bank - 1) * 99 + (cell - 1));
                int dataByteIndex = bitIndex / 8;

                if ((m_Data[dataByteIndex] & (byte)(1 << (bitIndex % 8))) > 0)
                {
                    return State.OCCUPIED;
                }
            }
            return State.EMPTY;
        }
    }
}
