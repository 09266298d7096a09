/*
 * BAD is 0, GOOD 1, NOT_SET 2, matching the MPI502 Verdict order.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MRP201
{
    internal enum Verdict
    {
        BAD,
        GOOD,
        NOT_SET
    }
}
