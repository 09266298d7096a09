/*
 * Wiring options numbered 0 to 4 in declaration order, with WIRE_2WIRE last as 4.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.Fullwypas.MPI520.Riso
{
    internal enum RisoWiresMPI520
    {
        ISO1000_3WIRE,
        ISO1000_4WIRE,
        ISO1000_5WIRE,
        UNISHUKO,
        WIRE_2WIRE
    }
}
