using System;
using System.Text;

namespace Telbetor.Common.Fullwypas.ArchiveSystem
{
    /// <summary>
    /// The 16-byte header that starts a meter's archive file:
    /// byte 0 the archive type, bytes 1-2 the format version (major, minor), bytes 3-15 the meter's description (ASCII, NUL-padded).
    /// </summary>
    public class ArchiveHeader
    {
        /// <summary>
        /// Size of the header in bytes.
        /// </summary>
        public const int Size = 16;

        private const int m_DescriptionOffset = 3;

        #region Fields

        private ArchiveType m_Type;
        private int m_MajorVersion;
        private int m_MinorVersion;
        private string m_Description;

        #endregion

        #region Constructors

        /// <summary>
        /// Reads a header from the first 16 bytes of an archive.
        /// </summary>
        public ArchiveHeader(byte[] data)
        {
            if (data == null || data.Length < Size)
            {
                throw new ArgumentException("An archive header takes " + Size + " bytes.");
            }
            m_Type = (ArchiveType)data[0];
            m_MajorVersion = data[1];
            m_MinorVersion = data[2];
            m_Description = Encoding.ASCII.GetString(data, m_DescriptionOffset, Size - m_DescriptionOffset).TrimEnd('\0');
        }

        /// <summary>
        /// Creates the header of a new archive.
        /// </summary>
        public ArchiveHeader(ArchiveType type, int majorVersion, int minorVersion, string description)
        {
            m_Type = type;
            m_MajorVersion = majorVersion;
            m_MinorVersion = minorVersion;
            m_Description = description ?? string.Empty;
        }

        #endregion

        #region Public methods and properties

        /// <summary>
        /// Kind of the archive.
        /// </summary>
        public ArchiveType Type
        {
            get { return m_Type; }
        }

        /// <summary>
        /// The header as written at the start of the archive.
        /// </summary>
        public byte[] GetBytes()
        {
            byte[] data = new byte[Size];
            data[0] = (byte)m_Type;
            data[1] = (byte)m_MajorVersion;
            data[2] = (byte)m_MinorVersion;
            byte[] description = Encoding.ASCII.GetBytes(m_Description);
            Array.Copy(description, 0, data, m_DescriptionOffset, Math.Min(description.Length, Size - m_DescriptionOffset));
            return data;
        }

        #endregion
    }
}
