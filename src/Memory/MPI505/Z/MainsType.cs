/*
 * LL is 0, LN 1 and STRANGE 2, as in the MPI502 MainsType.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI505.Z
{
    internal enum MainsType
    {
        LL,
        LN,
        STRANGE
    }
}
