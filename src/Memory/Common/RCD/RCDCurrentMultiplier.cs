/*
 * Multiplier values numbered 0 to 3 in declaration order, with NONE last as 4.
 */
using System;

namespace Telbetor.Memory.Common.RCD
{
    internal enum RCDCurrentMultiplier
    {
        x05,
        x1,
        x2,
        x5,
        NONE
    }
}
