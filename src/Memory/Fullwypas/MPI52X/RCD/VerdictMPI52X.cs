/*
 * NO_VERDICT is 0, GOOD is 1 and BAD is 2.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X.RCD
{
    internal enum VerdictMPI52X
    {
        NO_VERDICT,
        GOOD,
        BAD
    }
}
