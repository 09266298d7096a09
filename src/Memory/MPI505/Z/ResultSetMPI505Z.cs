/*
 * Abstract base for MPI505 results, parsed from a binary record of at least 14 bytes. The mains
 * type comes from bit 3 of data[1], the floats m_Z and m_fi from offsets 2 and 6, and raw 16-bit
 * voltages from offsets 10 and 12. The voltages are not divided by 10 here, so U and UN hold the
 * raw values. The public Zs and U setters let callers rescale afterwards.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MPI505.Z
{
    abstract class ResultSetMPI505Z : ResultSet
    {
        public MainsType Mains;

        public float UN;
        public float? Ik;

        public float? R; // Ohms
        public float? X; // Ohms

        protected float m_Z;
        protected float m_U;
        protected float m_fi;

        public ResultSetMPI505Z(byte[] data, int timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            // Only bit 3 (0x08) of data[1] is used, giving 0 or 1 as the mains type.
            Mains = (MainsType)((data[1] & 8) >> 3);

            m_Z = BitConverter.ToSingle(data, 2);
            m_fi = BitConverter.ToSingle(data, 6);
            m_U = (ushort)BitConverter.ToUInt16(data, 10);
            UN = (ushort)BitConverter.ToUInt16(data, 12);

            // 0xFFFF marks UN as unavailable and forces STRANGE, which in turn keeps Ik null.
            if (UN == (ushort)0xFFFF)
            {
                Mains = MainsType.STRANGE;
            }

            // Ik is UN as read, with no scaling, divided by m_Z, and only for positive m_Z.
            if ((m_Z > 0) && (Mains != MainsType.STRANGE))
                Ik = UN / m_Z;

            // As in the MPI502 parser, R and X are set only when m_Z is below 200, with m_fi in
            // radians.
            if (m_Z < 200.0)
            {
                R = (float)(m_Z * Math.Cos(m_fi));
                X = (float)(m_Z * Math.Sin(m_fi));
            }
        }

        public float Zs
        {
            get { return m_Z; }
            set { m_Z = value; }
        }

        public float U
        {
            get { return m_U; }
            set { m_U = value; }
        }
    }
}
