/*
 * Shape values by declaration order: AC is 0, A 1, NOT_SET 2.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MPI502
{
    internal enum RCDCurrentShapeType
    {
        AC,
        A,
        NOT_SET
    }
}
