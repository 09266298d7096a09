// Stand-in for a meter on a serial port: test support, not product code.
// This file: the file reads of the Fullwypas meters (MPI-520/525, MRU-200/120) as SerialAccessCommand sends them:
// [length] 'K' 'H' 'I' path, or [length] 'K' 'H' 's' seek count path (u32 little-endian; the path as BinaryWriter
// writes a string) choose the bytes and answer 'S' status size(u32) chunks(u16); then [length] 'K' 'H' 'T' streams
// them in chunks 'D' status chunk(u16) valid data[132] + CRC each, and ends with 'T' + CRC.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Telbetor.Tests.Stubs
{
    internal partial class MeterStandIn
    {
        #region Fields

        private const int CHUNK_LENGTH = 132;
        private const byte STATUS_OK = 0;
        private const byte STATUS_NOTFOUND = 3;

        private readonly Dictionary<string, byte[]> m_Files = new Dictionary<string, byte[]>();
        private byte[] m_Transfer;

        #endregion

        #region Image

        /// <summary>Stores a file of the meter's file system under its path, e.g. "A2:/Measures/.metadata".</summary>
        public void SetFile(string path, byte[] data)
        {
            m_Files[path] = data;
        }

        #endregion

        #region Replies

        private byte[] AnswerFiles(byte[] c)
        {
            if (c.Length < 4 || c[0] != c.Length - 1 || c[1] != 'K' || c[2] != 'H')
            {
                return null;
            }
            BinaryReader reader = new BinaryReader(new MemoryStream(c, 4, c.Length - 4));
            switch ((char)c[3])
            {
                case 'I':
                    return ChooseTransfer(reader.ReadString(), 0, uint.MaxValue);
                case 's':
                    uint seek = reader.ReadUInt32();
                    uint count = reader.ReadUInt32();
                    return ChooseTransfer(reader.ReadString(), seek, count);
                case 'T':
                    return c.Length == 4 ? Transfer() : null;
            }
            return null;
        }

        /// <summary>Chooses the bytes 'T' will send and answers 'S' status size chunks.</summary>
        private byte[] ChooseTransfer(string path, uint seek, uint count)
        {
            byte[] file;
            m_Transfer = m_Files.TryGetValue(path, out file) ? file.Skip((int)Math.Min(seek, file.Length)).Take((int)Math.Min(count, int.MaxValue)).ToArray() : null;
            int size = m_Transfer == null ? 0 : m_Transfer.Length;
            return WithCrc(new[] { (byte)'S', m_Transfer == null ? STATUS_NOTFOUND : STATUS_OK }
                .Concat(BitConverter.GetBytes((uint)size))
                .Concat(BitConverter.GetBytes((ushort)((size + CHUNK_LENGTH - 1) / CHUNK_LENGTH))));
        }

        /// <summary>The chunks of the chosen bytes, then the end mark 'T'.</summary>
        private byte[] Transfer()
        {
            List<byte> stream = new List<byte>();
            byte[] data = m_Transfer ?? new byte[0];
            for (int chunk = 0; chunk * CHUNK_LENGTH < data.Length; chunk++)
            {
                byte[] part = data.Skip(chunk * CHUNK_LENGTH).Take(CHUNK_LENGTH).ToArray();
                stream.AddRange(WithCrc(new[] { (byte)'D', STATUS_OK, (byte)chunk, (byte)(chunk >> 8), (byte)part.Length }
                    .Concat(part).Concat(new byte[CHUNK_LENGTH - part.Length])));
            }
            stream.AddRange(WithCrc(new[] { (byte)'T' }));
            m_Transfer = null;
            return stream.ToArray();
        }

        #endregion
    }
}
