/*
 * Wiring options numbered 0 to 6 with WIRE_2WIRE first, so ordinals differ from RisoWiresMPI525
 * for every member.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MIC2510.Riso
{
    internal enum RisoWiresMIC2510
    {
        WIRE_2WIRE,
        ISO2500_3WIRE,
        ISO2500_4WIRE,
        ISO2500_5WIRE,
        GROUNDED_ISO2500_3WIRE,
        GROUNDED_ISO2500_4WIRE,
        GROUNDED_ISO2500_5WIRE,
    }
}
