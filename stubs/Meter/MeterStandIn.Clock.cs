// Stand-in for a meter on a serial port: test support, not product code.
// This file: the real-time clock of PAT-800/805, read by 'T' and set by 't' (GetReadRTCTimeCommand,
// GetWriteRTCTimeCommand); the date bytes are laid out as the command 't' and the PAT-80x cell dates lay them out.
using System;

namespace Telbetor.Tests.Stubs
{
    internal partial class MeterStandIn
    {
        #region Image

        /// <summary>The time the meter's clock shows; it stands still between commands (a test sets it, 't' sets it).</summary>
        public DateTime Clock { get; set; } = new DateTime(1980, 1, 1);

        #endregion

        #region Replies

        private byte[] AnswerClock(byte[] c)
        {
            if (c[0] == 'T' && c.Length == 1)
            {
                // year - 1980, month, day, hour, minute, second + CRC
                return WithCrc(new[] { (byte)(Clock.Year - 1980), (byte)Clock.Month, (byte)Clock.Day,
                    (byte)Clock.Hour, (byte)Clock.Minute, (byte)Clock.Second });
            }
            if (c[0] == 't' && c.Length == 7)
            {
                Clock = new DateTime(1980 + c[1], c[2], c[3], c[4], c[5], c[6]);
                return new[] { ACK };
            }
            return null;
        }

        #endregion
    }
}
