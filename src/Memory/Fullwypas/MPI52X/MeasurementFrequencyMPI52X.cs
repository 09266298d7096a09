/*
 * VALUE_NOT_USED holds 0, so the frequency members start at 1.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    internal enum MeasurementFrequencyMPI52X
    {
        VALUE_NOT_USED,
        F16_66HZ,
        F50HZ,
        F60HZ,
        F400HZ
    }
}
