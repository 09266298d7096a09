/*
 * DETECTED is 0 and NOT_DETECTED 1, opposite to OverflowMPI52X.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI502
{
    internal enum Overflow
    {
        DETECTED,
        NOT_DETECTED
    }
}
