/*
 * Same three values and order as the MPI502 RCDType, 0 to 2.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MRP201
{
    internal enum RCDType
    {
        GENERAL_PURPOSE,
        SHORT_DELAY,
        SELECTIVE
    }
}
