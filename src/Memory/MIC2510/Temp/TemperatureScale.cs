/*
 * Scale choice where FAHRENHEITE is 0 and CELSIUS is 1.
 */
using System;
using Telbetor;

namespace Telbetor.Memory.MIC2510.Temp
{
    internal enum TemperatureScale
    {
        FAHRENHEITE,
        CELSIUS
    }
}
