/*
 * Same first two values as the MIC2510 FAC, plus SCAN as 2.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MIC30
{
    internal enum FAC
    {
        AB1_AB2,
        PI_DAR,
        SCAN
    }
}
