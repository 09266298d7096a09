/*
 * OFF is 0 and ON is 1, so the ordinal reads as a flag.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    internal enum AutoZeroMPI52X
    {
        OFF,
        ON
    }
}
