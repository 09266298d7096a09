/*
 * Two values by declaration order: DETECTED 0 and NOT_DETECTED 1.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI505.Riso
{
    internal enum Overflow
    {
        DETECTED,
        NOT_DETECTED
    }
}
