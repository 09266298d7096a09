/*
 * Pairs a chunk number with that chunk's data bytes. Both are set once by the constructor and only
 * read afterwards, and the array reference is kept as passed, not copied.
 */
namespace Telbetor
{
    class DOSFileChunk
    {
        // •азмер одного пакета с данными
        public const int SIZE_OF_CHUNK = 132;
        private ushort m_ChunkNumber;
        private byte[] m_Data;

        public DOSFileChunk(ushort chunkNumber, byte[] data)
        {
            this.m_ChunkNumber = chunkNumber;
            this.m_Data = data;
        }

        public ushort ChunkNumber
        {
            get { return m_ChunkNumber; }
        }

        public byte[] Data
        {
            get { return m_Data; }
        }
    }
}
