/*
 * Two voltage settings: U25V is 0 and U50V is 1.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    internal enum MeasurementVoltageMPI52X
    {
        U25V,
        U50V
    }
}
