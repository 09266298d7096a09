using System;

namespace Telbetor.Memory.MPI502
{
    /// <summary>
    /// UKNOWN keeps 0 as the default; the rest step by 4 from 0x50 (80, 84, ... 100).
    /// </summary>
    internal enum CableType
    {
        UKNOWN,//0
        L1_2m  = 0x50,//1,2m
        L5m    = 0x54,//5m
        L10m   = 0x58,//10m
        L20m   = 0x5C,//20m
        WS_01  = 0x60,//ws_01
        WS_04  = 0x64,//ws_04
    }
}
