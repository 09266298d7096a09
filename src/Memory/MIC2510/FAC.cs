/*
 * Two choices by declaration order: AB1_AB2 is 0 and PI_DAR is 1.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MIC2510
{
    internal enum FAC
    {
        AB1_AB2,
        PI_DAR
    }
}
