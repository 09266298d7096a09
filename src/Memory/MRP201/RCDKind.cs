/*
 * AC is 0, A 1, B 2 and NOT_SET 3, by declaration order.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MRP201
{
    internal enum RCDKind
    {
        AC,
        A,
        B,
        NOT_SET
    }
}
