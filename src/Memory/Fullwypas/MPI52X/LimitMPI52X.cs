/*
 * Only two distinct values, NOT_DETECTED 0 and DETECTED 1; every later member is an alias of one
 * of them.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    internal enum LimitMPI52X
    {
        NOT_DETECTED,
        DETECTED,
        Overrun = DETECTED,
        NotOverrun = NOT_DETECTED,
        LIMIT = DETECTED,
        NO_LIMIT = NOT_DETECTED
    }
}
