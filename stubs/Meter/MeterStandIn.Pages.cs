// Stand-in for a meter on a serial port: test support, not product code.
// This file: the 256-byte memory pages of PAT-800/805 (page 3 holds the serial number, others the settings),
// read by 'R' pageLo pageHi (PAT80XCOMSerialNumberRetriever.ReadPage) and written by 'W' pageLo pageHi + 256 bytes.
using System.Collections.Generic;
using System.Linq;

namespace Telbetor.Tests.Stubs
{
    internal partial class MeterStandIn
    {
        #region Fields

        private const int PAGE_SIZE = 256;

        private readonly Dictionary<int, byte[]> m_Pages = new Dictionary<int, byte[]>();

        #endregion

        #region Image

        /// <summary>Stores a page (256 bytes; a shorter array fills the start of an erased page).</summary>
        public void SetPage(int page, byte[] data)
        {
            byte[] stored = Erased(PAGE_SIZE);
            data.CopyTo(stored, 0);
            m_Pages[page] = stored;
        }

        /// <summary>A copy of a page as the meter holds it now (0xFF bytes where never written).</summary>
        public byte[] GetPage(int page)
        {
            byte[] stored;
            return m_Pages.TryGetValue(page, out stored) ? (byte[])stored.Clone() : Erased(PAGE_SIZE);
        }

        #endregion

        #region Replies

        private byte[] AnswerPages(byte[] c)
        {
            if (c[0] == 'R' && c.Length == 3)
            {
                return WithCrc(GetPage(c[1] | (c[2] << 8)));
            }
            if (c[0] == 'W' && c.Length == 3 + PAGE_SIZE)
            {
                SetPage(c[1] | (c[2] << 8), c.Skip(3).ToArray());
                return new[] { ACK };
            }
            return null;
        }

        #endregion
    }
}
