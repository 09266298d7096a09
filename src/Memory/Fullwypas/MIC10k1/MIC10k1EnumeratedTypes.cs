/*
 * Two-state codes for MIC10k1 results: limit, noise, overflow and temperature flags use 0 for
 * absent and 1 for present, and the noise voltage type uses 0 for AC and 1 for DC.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MIC10k1
{
    internal enum LimitMIC10k1
    {
        NOT_DETECTED = 0,
        DETECTED = 1
    }

    internal enum NoiseVoltageTypeMIC10k1
    {
        AC = 0,
        DC = 1
    }

    internal enum NoiseMIC10k1
    {
        NOT_DETECTED = 0,
        DETECTED = 1
    }

    internal enum OverflowMIC10k1
    {
        NOT_DETECTED = 0,
        DETECTED = 1
    }

    internal enum Temperature
    {
        NOT_MEASURED = 0,
        MEASURED = 1
    }
}
