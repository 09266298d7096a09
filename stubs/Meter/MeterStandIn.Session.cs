// Stand-in for a meter on a serial port: test support, not product code.
// This file: the security handshake ('N' after the 'o' read of the serial number, EnableMeter) and the MMR-6x0
// reinitialisation ('s' 0x01, Reinitialize_MMR6X0); both answer one byte without CRC.
using System.Linq;

namespace Telbetor.Tests.Stubs
{
    internal partial class MeterStandIn
    {
        #region Image

        /// <summary>
        /// The five code bytes the meter accepts in 'N' c0 c1 c2 c3 c4, in the order they are sent on the line (that is,
        /// after EnableMeter has reversed them where the meter is not LsbToMsb). The meter answers ACK (0x06) to this
        /// code and NAK (0x15) to any other; null (default): no code is accepted.
        /// </summary>
        public byte[] SecurityCode { get; set; }

        #endregion

        #region Replies

        private byte[] AnswerSession(byte[] c)
        {
            if (c[0] == 'N' && c.Length == 6)
            {
                return new[] { SecurityCode != null && c.Skip(1).SequenceEqual(SecurityCode) ? ACK : NAK };
            }
            if (c[0] == 's' && c.Length == 2 && c[1] == 0x01)
            {
                return new[] { ACK };
            }
            return null;
        }

        #endregion
    }
}
