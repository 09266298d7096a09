/*
 * MPI502 result variant that adds the noise flag from bit 0 of the flag word and exposes the
 * base's m_Z and m_U, read-only, as ZL_PE and UL_PE.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MPI502.Z
{
    class ResultSetMPI502ZL_PE : ResultSetMPI502Z
    {
        public Noise Noise;

        public ResultSetMPI502ZL_PE(byte[] data, int timeStamp, string softwareVersion)
            : base(data, timeStamp, softwareVersion)
        {
            Noise = (Noise)m_Flags[NoiseFlag];
        }

        public float ZL_PE
        {
            get { return m_Z; }
        }

        public float UL_PE
        {
            get { return m_U; }
        }
    }
}
