/*
 * Matches ULVoltageMPI52X: UL12_5 is 0, UL25V 1, UL50V 2.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI502
{
    internal enum ULVoltage
    {
        UL12_5,
        UL25V,
        UL50V
    }
}
