using System;
using Telbetor;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    internal enum NoiseMPI52X
    {
        NOT_DETECTED,
        DETECTED
    }
}
