/*
 * Results memories implement this to report their MemoryType; it is hidden from COM.
 */
using System;

namespace Telbetor.Memory
{
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public interface IResultsMemory
    {
        MemoryType GetMemoryType();
    }
}
