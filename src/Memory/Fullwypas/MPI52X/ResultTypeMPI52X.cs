/*
 * Result kinds numbered 0 to 6 in order, with EMPTY set apart at 15.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    internal enum ResultTypeMPI52X
    {
        ZLN_LL,
        ZL_PE,
        ZL_PE_RCD,
        RCD,
        RE,
        RISO,
        RCONT,
        EMPTY = 15,
    }
}
