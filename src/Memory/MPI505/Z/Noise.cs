/*
 * DETECTED is 0 and NOT_DETECTED is 1, by declaration order.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI505.Z
{
    internal enum Noise
    {
        DETECTED,
        NOT_DETECTED
    }
}
