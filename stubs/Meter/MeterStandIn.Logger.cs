// Stand-in for a meter on a serial port: test support, not product code.
// This file: the logger (recorder) memory of MPI-510/511/508 as Logger reads it: 'j' 'n' answers the 20-byte
// header (content, sampling period, sample count, start time, Un; big-endian), 'j' 'b' blockHi blockLo one 16-byte
// block of four big-endian floats.
using System.Collections.Generic;

namespace Telbetor.Tests.Stubs
{
    internal partial class MeterStandIn
    {
        #region Fields

        private readonly Dictionary<int, byte[]> m_LoggerBlocks = new Dictionary<int, byte[]>();

        #endregion

        #region Image

        /// <summary>
        /// The logger header, 20 bytes as Logger.FetchMetadata reads them: content (u16, low 2 bits), sampling period
        /// in 0.1 s at 4 (u16), sample count at 6 (u16), start in seconds from 1970 at 8 (u32), Un at 16 (float);
        /// all most significant byte first. Null (default): erased (0xFF bytes, which reads as "empty").
        /// </summary>
        public byte[] LoggerHeader { get; set; }

        /// <summary>Stores a logger block, 16 bytes (four floats, most significant byte first); a block not stored reads as 0xFF bytes.</summary>
        public void SetLoggerBlock(int block, byte[] data)
        {
            m_LoggerBlocks[block] = data;
        }

        #endregion

        #region Replies

        private byte[] AnswerLogger(byte[] c)
        {
            if (c[0] == 'j' && c.Length == 2 && c[1] == 'n')
            {
                return WithCrc(LoggerHeader ?? Erased(20));
            }
            if (c[0] == 'j' && c.Length == 4 && c[1] == 'b')
            {
                byte[] block;
                return WithCrc(m_LoggerBlocks.TryGetValue((c[2] << 8) | c[3], out block) ? block : Erased(16));
            }
            return null;
        }

        #endregion
    }
}
