/*
 * BAD is 0, GOOD 1, NOT_SET 2, an order unlike VerdictMPI52X.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI502
{
    internal enum Verdict
    {
        BAD,
        GOOD,
        NOT_SET
    }
}
