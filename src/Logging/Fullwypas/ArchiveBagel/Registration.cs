/*
 * Holds the node numbers of one registration's pages in order and reads any of them from the raw
 * area. The page read is first raw page + node number − 3.
 */
using System;

using Telbetor.Common.FileSystem;

namespace Telbetor.Logging.Fullwypas.ArchiveBagel
{
    /// <summary>
    /// Represents a fullwypas registration
    /// </summary>
    class Registration
    {
        string m_DiscPath;
        /// <summary>
        /// Number is whatever the caller passed: Bagel passes either a log index or the
        /// registration's first node.
        /// </summary>
        ushort m_RegistrationNumber;
        ushort[] m_RegistrationPagesNumbers;
        UInt32 m_FirstRawPageNumber;
        IRaw m_RawArea;

        public Registration(IRaw rawArea, string discPath, ushort registrationNumber, ushort[] registrationPagesNumbers)
        {
            m_DiscPath = discPath;
            m_RegistrationNumber = registrationNumber;
            m_RegistrationPagesNumbers = registrationPagesNumbers;
            m_RawArea = rawArea;
            m_FirstRawPageNumber = m_RawArea.GetFirstPageNumberOfRaw(discPath);
        }

        public byte[] GetRecordPageData(ushort recordNumber)
        {
            return m_RawArea.ReadPage(m_DiscPath, (uint)m_FirstRawPageNumber + (uint)m_RegistrationPagesNumbers[recordNumber] - 3);
        }

        public int GetRecordPagesCount()
        {
            return m_RegistrationPagesNumbers.Length;
        }

        /// <summary>
        /// Reads the final entry of the page list. With an empty list, the ushort cast turns −1
        /// into 65535 and the array index throws.
        /// </summary>
        public byte[] GetRegistrationLastRecordPageData()
        {

            return GetRecordPageData((ushort)(m_RegistrationPagesNumbers.Length - 1));
            
        }

        public ushort Number
        {
            get
            {
                return m_RegistrationNumber;
            }
        }
     }
}
