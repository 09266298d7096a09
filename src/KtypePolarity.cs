namespace Telbetor
{
    /// <summary>
    /// Multiple of IΔn and shape/polarity of an MRP-200 tA test: the kind of measurement (BitMask16.RCDTYPE2..4)
    /// in bits 0-2, the polarity code in bits 3-5.
    /// </summary>
    internal enum KtypePolarity
    {
        /// <summary>
        /// Low bits 4, 5 and 6 give 1x, 2x and 5x IΔn, and the polarity codes match KTypeMask. For
        /// example, 0x2D is 2x (5) with pulsed DC minus (5).
        /// </summary>
        Range1xSinP = 0x04,
        Range2xSinP = 0x05,
        Range5xSinP = 0x06,
        Range1xSinM = 0x0C,
        Range2xSinM = 0x0D,
        Range5xSinM = 0x0E,

        Range1xPulsP = 0x14,
        Range2xPulsP = 0x15,
        Range5xPulsP = 0x16,
        Range1xPulsM = 0x1C,
        Range2xPulsM = 0x1D,
        Range5xPulsM = 0x1E,

        Range1xPulsDCP = 0x24,
        Range2xPulsDCP = 0x25,
        Range5xPulsDCP = 0x26,
        Range1xPulsDCM = 0x2C,
        Range2xPulsDCM = 0x2D,
        Range5xPulsDCM = 0x2E,

        Range1xDCP = 0x34,
        Range2xDCP = 0x35,
        Range5xDCP = 0x36,
        Range1xDCM = 0x3C,
        Range2xDCM = 0x3D,
        Range5xDCM = 0x3E
    }
}
