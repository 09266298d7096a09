/*
 * Same three values and order as RCDTypeMPI52X, numbered 0 to 2.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI502
{
    internal enum RCDType
    {
        GENERAL_PURPOSE,
        SHORT_DELAY,
        SELECTIVE
    }
}
