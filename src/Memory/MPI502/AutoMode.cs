/*
 * Mode values: MANUAL is 0, AUTO_STANDARD 1 and AUTO_FULL 2.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI502
{
    internal enum AutoMode
    {
        MANUAL,
        AUTO_STANDARD,
        AUTO_FULL
    }
}
