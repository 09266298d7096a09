/*
 * UL12_5 is 0, UL25V is 1 and UL50V is 2, by declaration order.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MRP201
{
    internal enum ULVoltage
    {
        UL12_5,
        UL25V,
        UL50V
    }
}
