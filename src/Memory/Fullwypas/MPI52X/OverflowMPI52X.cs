/*
 * Overflow flag, NOT_DETECTED 0 and DETECTED 1; the remaining names alias those two values.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    internal enum OverflowMPI52X
    {
        NOT_DETECTED,
        DETECTED,
        Overflow = DETECTED,
        NoOverflow = NOT_DETECTED,
        OVERFLOW = DETECTED,
        NO_OVERFLOW = NOT_DETECTED
    }
}
