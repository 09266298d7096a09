/*
 * Same values as the MPI502 AutoMode: MANUAL 0, AUTO_STANDARD 1, AUTO_FULL 2.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MRP201
{
    internal enum AutoMode
    {
        MANUAL,
        AUTO_STANDARD,
        AUTO_FULL
    }
}
