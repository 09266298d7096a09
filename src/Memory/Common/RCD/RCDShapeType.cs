/*
 * Four values numbered 0 to 3 in declaration order, SINUS first and DC last.
 */
using System;

namespace Telbetor.Memory.Common.RCD
{
    internal enum RCDShapeType
    {
        SINUS,
        PULSE,
        PULSE_DC,
        DC
    }
}
