/*
 * UL12_5 is 0, UL25V is 1 and UL50V is 2.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X.RCD
{
    internal enum ULVoltageMPI52X
    {
        UL12_5,
        UL25V,
        UL50V
    }
}
