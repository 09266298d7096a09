namespace Telbetor
{
    /// <summary>
    /// Bits and fields of the option word of an MRP-200 cell (bytes 4-5 of the reply to the 'D' command).
    /// Values as ResultsGeneratorMRPXX0 reads the same word.
    /// </summary>
    internal enum BitMask16
    {
        // Kind of measurement: bits 0-2.
        PomiaryW1 = 0x0007,
        /// <summary>
        /// These are values of bits 0-2, compared after masking with PomiaryW1, not single flags:
        /// RCDTYPE3 is 0x05.
        /// </summary>
        RSPomiar = 0x01,
        RCDTYPE1 = 0x02,
        RCDTYPE2 = 0x04,
        RCDTYPE3 = 0x05,
        RCDTYPE4 = 0x06,

        // Multipliers of the results.
        RangeFactorMR10e3 = 0x0010,
        RangeFactor10e3 = 0x0020,
        RangeFactor10e4 = 0x0080,

        // IΔn: bits 8-10.
        IanRangeShift = 8,
        Range010MA = 0,
        Range030MA = 1,
        Range100MA = 2,
        Range300MA = 3,
        Range500MA = 4,

        // Shape and polarity of the test current: bits 11-13.
        PolarityShift = 11,
        POLARITYSINPLUS = 0,
        POLARITYSINMINUS = 1,
        POLARITYPULSPLUS = 2,
        POLARITYPULSMINUS = 3,
        POLARITYPULSDCPLUS = 4,
        POLARITYPULSDCMINUS = 5,
        POLARITYDCPLUS = 6,
        POLARITYDCMINUS = 7,

        // IΔn and polarity together (KTypeMask): bits 8-13.
        RCDType = 0x3F00,
        RCDTypeShift = 8,

        BitField3 = 0x07,
        SiDigitalEnable = 0x4000,
        GrProbeSignal = 0x8000
    }
}
