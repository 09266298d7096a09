namespace Telbetor.Memory.MICXX00
{
    /// <summary>
    /// Index of a range table in MICXX00Ranges.MIC1000Ranges / MIC2500Ranges.
    /// </summary>
    internal enum MICXX00RangeType
    {
        RISO = MICXX00Ranges.RangesIndex.RisoRanges,
        Rs = MICXX00Ranges.RangesIndex.RRanges,
        Ab = MICXX00Ranges.RangesIndex.AbRanges
    }
}
