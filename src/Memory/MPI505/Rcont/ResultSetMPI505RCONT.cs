/*
 * Decodes a continuity record: two flags from byte 1 and three resistance floats. A null array
 * raises a FetchException, and the floats at 2, 6 and 10 need at least 14 bytes.
 */
namespace Telbetor.Memory.MPI505.Rcont
{
    using Telbetor.Memory.Common;
    using System;

    internal class ResultSetMPI505RCONT : ResultSet
    {
        public Noise m_Noise;
        public Overflow m_Overflow;
        public float R;
        public float RF;
        public float RR;

        public ResultSetMPI505RCONT(byte[] data, int timeStamp, string softwareVersion) : base(timeStamp, softwareVersion)
        {
            if (data != null)
            {
                // Bit 7 of byte 1 is the noise flag and bit 6 the overflow flag, each shifted down
                // to 0 or 1.
                this.m_Noise = (Noise) ((data[1] & 128) >> 7);
                this.m_Overflow = (Overflow) ((data[1] & 0x40) >> 6);
                this.R = BitConverter.ToSingle(data, 2);
                this.RF = BitConverter.ToSingle(data, 6);
                this.RR = BitConverter.ToSingle(data, 10);
            }
            else
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
        }
    }
}
