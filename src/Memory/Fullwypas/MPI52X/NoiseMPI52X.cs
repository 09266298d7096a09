/*
 * Noise flag with NOT_DETECTED 0 and DETECTED 1; each later member aliases one of these, so names
 * from ToString may vary.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    internal enum NoiseMPI52X
    {
        NOT_DETECTED,
        DETECTED,
        Detected = DETECTED,
        NotDetected = NOT_DETECTED,
        Occured = DETECTED,
        NotOccured = NOT_DETECTED,
        NOISE = DETECTED,
        NO_NOISE = NOT_DETECTED
    }
}
