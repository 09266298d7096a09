/*
 * Codes 0x00 to 0x06 that select the wire configuration of an MPI530 Riso measurement, from the
 * 3-wire to the 2-wire setup.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI530.Riso
{
    internal enum RisoWiresMPI530
    {
          ISO1000_3WIRE     = 0x00
        , ISO1000_4WIRE     = 0x01
        , ISO1000_5WIRE     = 0x02
        , UNISHUKO_L_PE_N   = 0x03
        , UNISHUKO_N_PE_L   = 0x04
        , UNISHUKO_LN_PE    = 0x05
        , WIRE_2WIRE        = 0x06
    }
}
