/*
 * Three type values numbered 0 to 2 in declaration order.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X.RCD
{
    internal enum RCDTypeMPI52X
    {
        GENERAL_PURPOSE,
        SHORT_DELAY,
        SELECTIVE
    }
}
