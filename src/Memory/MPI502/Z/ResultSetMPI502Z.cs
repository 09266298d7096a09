/*
 * Abstract base for MPI502 results. It parses a binary record of at least 16 bytes into a 32-bit
 * flag word, the floats m_Z and m_fi, and two scaled voltages, then derives Ik, R and X from them.
 * Subclasses read further fields from the same flag vector, so they must run after this
 * constructor has filled m_Flags.
 */
using System;
using Telbetor.Memory.Common;
using System.Collections.Specialized;
using Telbetor.Memory.MPI502.Z;

namespace Telbetor.Memory.MPI502.Z
{
    abstract class ResultSetMPI502Z : ResultSet
    {
        /// <summary>
        /// The sections lay out the flag word from the lowest bit up: NoiseFlag is bit 0, LLFlag is
        /// bit 2 (0x04), ZLPERCDFlag is bit 7 (0x80), then two unused bytes, and CableFlag is the
        /// top byte (bits 24 to 31). The Dummy sections only move the position forward, so their
        /// order cannot change without shifting every later field.
        /// </summary>
        protected static BitVector32.Section NoiseFlag =     BitVector32.CreateSection(1); 
        protected static BitVector32.Section DummyBit0x02  = BitVector32.CreateSection(1,      NoiseFlag); 
        protected static BitVector32.Section LLFlag        = BitVector32.CreateSection(1,      DummyBit0x02); 
        protected static BitVector32.Section DummyBit0x08  = BitVector32.CreateSection(1,      LLFlag); 
        protected static BitVector32.Section DummyBit0x10  = BitVector32.CreateSection(1,      DummyBit0x08); 
        protected static BitVector32.Section DummyBit0x20  = BitVector32.CreateSection(1,      DummyBit0x10); 
        protected static BitVector32.Section DummyBit0x40  = BitVector32.CreateSection(1,      DummyBit0x20);
        protected static BitVector32.Section ZLPERCDFlag   = BitVector32.CreateSection(1,      DummyBit0x40); 
        protected static BitVector32.Section DummyByte2    = BitVector32.CreateSection(255,    ZLPERCDFlag); 
        protected static BitVector32.Section DummyByte3  =   BitVector32.CreateSection(255,    DummyByte2); 
        protected static BitVector32.Section CableFlag       = BitVector32.CreateSection(255, DummyByte3);

        public MainsType Mains;
        public CableType Cable;

        public float UN;
        public float? Ik;

        public float? R;
        public float? X;

        protected float m_Z;
        protected float m_U;
        protected float m_fi;

        protected BitVector32 m_Flags;

        public ResultSetMPI502Z(byte[] data, int timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            // The first four bytes are reversed before conversion, so on a little-endian machine
            // the word is read big-endian: data[0] becomes the cable byte and data[3] the byte
            // with the noise, LL and ZLPERCD bits.
            byte[] b_Flags = new byte[4];
            Array.Copy(data, b_Flags, b_Flags.Length);
            Array.Reverse(b_Flags);
            m_Flags = new BitVector32(BitConverter.ToInt32(b_Flags, 0));

            Cable = (CableType)m_Flags[CableFlag];
            Mains = (MainsType)m_Flags[LLFlag];

            // The floats at offsets 4 and 8 are read in machine order without reversing. The
            // unsigned 16-bit voltages at offsets 12 and 14 are divided by 10, so a raw 2300
            // becomes 230.0.
            m_Z = BitConverter.ToSingle(data, 4);
            m_fi = BitConverter.ToSingle(data, 8);
            m_U = (ushort)BitConverter.ToUInt16(data, 12);
            m_U /= 10.0f;
            UN = (ushort)BitConverter.ToUInt16(data, 14);

            // 0xFFFF marks the nominal voltage as unavailable and overrides the mains type from
            // the flags. The check must run before scaling, because after it the value would be
            // 6553.5.
            if(UN == (ushort)0xFFFF)
            {
                Mains = MainsType.STRANGE;
            }

            UN /= 10.0f;

            // Ik is set only when m_Z is positive and the mains type is known; otherwise it stays
            // null. For example, UN 230.0 and m_Z 0.5 give 460.
            if ((m_Z > 0) && (Mains != MainsType.STRANGE))
                Ik = UN / m_Z;

            // R and X split m_Z by the angle m_fi, which Math.Cos and Math.Sin take in radians.
            // For example, m_Z 2 with m_fi 0 gives R 2 and X 0. At 200 and above, or for NaN, both
            // stay null.
            if (m_Z < 200.0)
            {
                R = (float)(m_Z * Math.Cos(m_fi));
                X = (float)(m_Z * Math.Sin(m_fi));
            }
        }
    }
}
