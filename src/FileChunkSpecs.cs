/*
 * Holds the file size and chunk count that a device reports before a file transfer; both fields
 * stay public and writable.
 */
namespace Telbetor
{
    class FileChunkSpecs
    {
        public uint m_FileSize;
        public ushort m_ChunksCount;

        public FileChunkSpecs(uint fileSize, ushort chunksCount)
        {
            this.m_FileSize = fileSize;
            this.m_ChunksCount = chunksCount;
        }
    }
}
