/*
 * Two values by declaration order: USED is 0 and UNUSED is 1.
 */
using System;

namespace Telbetor.Memory.MPI502
{
    internal enum Z_LPE_RCD
    {
        USED,
        UNUSED
    }
}
