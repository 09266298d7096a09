/*
 * DETECTED is 0 and NOT_DETECTED 1, the reverse of NoiseMPI52X.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI502
{
    internal enum Noise
    {
        DETECTED,
        NOT_DETECTED
    }
}
