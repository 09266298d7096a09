/*
 * Overflow flag where DETECTED is 0 and NOT_DETECTED is 1.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MRP201
{
    internal enum Overflow
    {
        DETECTED,
        NOT_DETECTED
    }
}
