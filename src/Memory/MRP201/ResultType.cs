/*
 * RCD is 0 and EMPTY keeps 15, as in the other result lists.
 */
using System;

namespace Telbetor.Memory.MRP201
{
    internal enum ResultType
    {
        RCD,
        EMPTY = 15
    }
}
