/*
 * Two values by declaration order: POSITIVE is 0 and NEGATIVE is 1.
 */
using System;

namespace Telbetor.Memory.Common.RCD
{
    internal enum RCDPolarity
    {
        POSITIVE,
        NEGATIVE
    }
}
