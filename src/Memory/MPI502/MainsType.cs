/*
 * LL is 0, LN is 1 and STRANGE is 2.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI502
{
    internal enum MainsType
    {
        LL,
        LN,
        STRANGE
    }
}
