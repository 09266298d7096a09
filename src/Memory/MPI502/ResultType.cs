/*
 * Result kinds 0 to 4 with EMPTY at 15; RCONT comes before RCD here.
 */
using System;

namespace Telbetor.Memory.MPI502
{
    internal enum ResultType
    {
        ZLN_LL,
        ZL_PE,
        ZL_PE_RCD,
        RCONT,
        RCD,
        EMPTY = 15
    }
}
