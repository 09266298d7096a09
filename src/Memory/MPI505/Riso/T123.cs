/*
 * Two values by declaration order: SET is 0 and NOT_SET is 1.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI505.Riso
{
    internal enum T123
    {
        SET,
        NOT_SET
    }
}
