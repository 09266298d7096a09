/*
 * Voltage type where AC is 0 and DC is 1.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    internal enum NoiseVoltageTypeMPI52X
    {
        AC,
        DC
    }
}
