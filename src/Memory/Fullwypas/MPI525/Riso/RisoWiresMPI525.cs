/*
 * Wiring options numbered 0 to 6, WIRE_2WIRE last as 6, whereas RisoWiresMIC2510 puts it first as
 * 0.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.Fullwypas.MPI525.Riso
{
    internal enum RisoWiresMPI525
    {
        ISO2500_3WIRE,
        ISO2500_4WIRE,
        ISO2500_5WIRE,
        GROUNDED_ISO2500_3WIRE,
        GROUNDED_ISO2500_4WIRE,
        GROUNDED_ISO2500_5WIRE,
        WIRE_2WIRE
    }
}
