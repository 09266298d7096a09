/*
 * EXCEEDED is 0 and NOT_EXCEEDED is 1, by declaration order.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI502
{
    internal enum Limit30Percent
    {
        EXCEEDED,
        NOT_EXCEEDED
    }
}
