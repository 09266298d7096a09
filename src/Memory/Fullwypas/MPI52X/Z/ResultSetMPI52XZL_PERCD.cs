/*
 * Reuses the ResultSetMPI52XZL_PE parsing unchanged; the constructor only forwards the data, time
 * stamp and software version.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X.Z
{
    class ResultSetMPI52XZL_PERCD : ResultSetMPI52XZL_PE
    {
        public ResultSetMPI52XZL_PERCD(byte[] data, int timeStamp, string softwareVersion)
            : base(data, timeStamp, softwareVersion)
        {}
    }
}
