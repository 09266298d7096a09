/*
 * Unit choice where METERS is 0 and FEET is 1.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    internal enum ElectrodeDistanceUnitMPI52X
    {
        METERS,
        FEET
    }
}
