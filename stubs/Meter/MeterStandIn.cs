// Stand-in for a meter on a serial port: test support, not product code. On Windows the library talks to a real
// meter through FetcherSerialPort (kernel32); neither exists here, so the tests put this ISerialPort in its place.
// This file: the port itself and the framing (CRC of src/Crc.cs, double-byte protocol); the commands are answered
// in the other MeterStandIn.*.cs files, one file a feature.
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace Telbetor.Tests.Stubs
{
    /// <summary>
    /// A meter behind a serial port, answering from a memory image the test gives it. The bytes of one
    /// <see cref="Write"/> are one command, as they reach the meter back to back (the pause after them ends the frame).
    /// A command with a good CRC is answered at once: the reply is computed from the image as it is at that moment
    /// and waits in the input buffer (<see cref="BytesToRead"/>, <see cref="Read"/>) until read or discarded.
    /// A command with a bad CRC, or one the meter does not know, gets no reply.
    /// </summary>
    internal partial class MeterStandIn : ISerialPort
    {
        #region Fields

        private const byte ACK = 0x06;
        private const byte NAK = 0x15;

        private readonly object m_Lock = new object();
        private readonly bool m_DoubleByteProtocol;
        private readonly List<byte> m_Input = new List<byte>();

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a meter whose memory is erased (every byte 0xFF, no cells, no files).
        /// </summary>
        /// <param name="doubleByteProtocol">True for a meter that speaks the double-byte protocol
        /// (<c>MeterParams.DoubleByteProtocol</c>): every byte on the line is sent as two, high nibble (with 0x80 on
        /// the first byte of a frame) then low nibble, as <c>ConvertToDoubleByteFormat</c> does.</param>
        public MeterStandIn(bool doubleByteProtocol)
        {
            m_DoubleByteProtocol = doubleByteProtocol;
        }

        #endregion

        #region Line

        /// <summary>
        /// What the line does to each reply (as sent, after double-byte coding) on its way to the reader; null: nothing.
        /// A test sets it to corrupt, cut or lose replies.
        /// </summary>
        public Func<byte[], byte[]> Line { get; set; }

        #endregion

        #region ISerialPort

        /// <summary>Opens the port.</summary>
        public void Open()
        {
            IsOpen = true;
        }

        /// <summary>Closes the port; what was not read is lost.</summary>
        public void Close()
        {
            CheckOpen();
            lock (m_Lock)
            {
                m_Input.Clear();
            }
            IsOpen = false;
        }

        /// <summary>Sends one command to the meter, which answers it at once.</summary>
        public void Write(byte[] buffer, int offset, int count)
        {
            CheckOpen();
            byte[] frame = new byte[count];
            Array.Copy(buffer, offset, frame, 0, count);
            if (m_DoubleByteProtocol)
            {
                frame = FromDoubleBytes(frame);
            }
            byte[] command = frame == null ? null : Crc.CheckAndTrim(frame, 0, frame.Length);
            byte[] reply = command == null ? null : Answer(command);
            if (reply == null)
            {
                return;
            }
            if (m_DoubleByteProtocol)
            {
                reply = reply.SelectMany((b, i) => new[] { (byte)((b >> 4) | (i == 0 ? 0x80 : 0)), (byte)(b & 0x0F) }).ToArray();
            }
            if (Line != null)
            {
                reply = Line(reply);
            }
            lock (m_Lock)
            {
                m_Input.AddRange(reply ?? new byte[0]);
            }
        }

        /// <summary>Reads what has come, at most <paramref name="count"/> bytes, without waiting (as FetcherSerialPort does).</summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            CheckOpen();
            if (buffer.Length - offset < count)
            {
                throw new IndexOutOfRangeException("Read method.");
            }
            lock (m_Lock)
            {
                int n = Math.Min(count, m_Input.Count);
                m_Input.CopyTo(0, buffer, offset, n);
                m_Input.RemoveRange(0, n);
                return n;
            }
        }

        /// <summary>Drops what has come and was not read.</summary>
        public void DiscardInBuffer()
        {
            CheckOpen();
            lock (m_Lock)
            {
                m_Input.Clear();
            }
        }

        /// <summary>Nothing waits to be sent: every Write reaches the meter at once.</summary>
        public void DiscardOutBuffer()
        {
            CheckOpen();
        }

        /// <summary>The number of reply bytes waiting to be read.</summary>
        public int BytesToRead
        {
            get
            {
                CheckOpen();
                lock (m_Lock)
                {
                    return m_Input.Count;
                }
            }
        }

        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public bool DtrEnable { get; set; }
        public bool IsOpen { get; private set; }
        public Parity Parity { get; set; }
        public string PortName { get; set; }
        public int ReadTimeout { get; set; }
        public bool RtsEnable { get; set; }
        public StopBits StopBits { get; set; }

        #endregion

        #region Framing

        private void CheckOpen()
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("The specified port is not opened.");
            }
        }

        /// <summary>Decodes a double-byte frame (high nibble with 0x80 first, then low nibble); null if it is not one.</summary>
        private static byte[] FromDoubleBytes(byte[] frame)
        {
            if (frame.Length % 2 != 0 || frame.Length == 0 || (frame[0] & 0x80) == 0)
            {
                return null;
            }
            return Enumerable.Range(0, frame.Length / 2).Select(i => (byte)((frame[2 * i] << 4) | (frame[2 * i + 1] & 0x0F))).ToArray();
        }

        /// <summary>The reply to a command (its CRC already checked and cut off), or null when the meter does not answer.</summary>
        private byte[] Answer(byte[] command)
        {
            return AnswerCells(command) ?? AnswerSession(command) ?? AnswerClock(command)
                ?? AnswerPages(command) ?? AnswerLogger(command) ?? AnswerFiles(command);
        }

        private static byte[] WithCrc(IEnumerable<byte> data)
        {
            return Crc.Add(data.ToArray());
        }

        private static byte[] Erased(int length)
        {
            return Enumerable.Repeat((byte)0xFF, length).ToArray();
        }

        #endregion
    }
}
