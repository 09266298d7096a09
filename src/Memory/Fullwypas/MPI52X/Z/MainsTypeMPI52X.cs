/*
 * LN is 0, LL 1, STRANGE 2, whereas the MPI502 MainsType starts with LL.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X.Z
{
    internal enum MainsTypeMPI52X
    {
        LN,
        LL,
        STRANGE
    }
}
