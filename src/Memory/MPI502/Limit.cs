/*
 * DETECTED is 0 and NOT_DETECTED 1, the reverse of LimitMPI52X.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI502
{
    internal enum Limit
    {
        DETECTED,
        NOT_DETECTED
    }
}
