/*
 * Extends the ZL_PE result with bit 7 of the flag word, cast to Z_LPE_RCD; the noise flag and the
 * base values are already set by the chained constructors.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MPI502.Z
{
    class ResultSetMPI502ZL_PERCD : ResultSetMPI502ZL_PE
    {
        public Z_LPE_RCD ZLPERCD;

        public ResultSetMPI502ZL_PERCD(byte[] data, int timeStamp, string softwareVersion)
            : base(data, timeStamp, softwareVersion)
        {
            ZLPERCD = (Z_LPE_RCD)m_Flags[ZLPERCDFlag];
        }
    }
}
