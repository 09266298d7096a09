/*
 * Gives each MRU-120/MRU-200 range table a short name by copying its MRURangesIndex value, so
 * casting a member to MRURangesIndex, or back, selects the same table.
 */
using MRURangesIndex = Telbetor.Memory.Zalvadex.MRU200.MRU200Ranges.MRURangesIndex;

namespace Telbetor
{
    /// <summary>
    /// Index of a range table in the MRU-120/MRU-200 tables of range tables (MRU200Ranges.MRURangesIndex).
    /// </summary>
    internal enum NumericResultRangeFormats
    {
        R_lo = MRURangesIndex.Re3p4pRcontRanges,
        Rhs = MRURangesIndex.RHRSRanges,
        R_Clamps_lo = MRURangesIndex.Re3pClampsRanges,
        R_Clamps2_lo = MRURangesIndex.DoubleClampsRanges,
        Rd_lo = MRURangesIndex.ReImpactRanges,
        Ro_am = MRURangesIndex.RoMetersRanges,
        Ro_aft = MRURangesIndex.RoFeetRanges,
        Il = MRURangesIndex.IlRanges,
        /// <summary>
        /// Ro_m and Ro_ft take the electrode-distance tables, not the RoMeters and RoFeet tables
        /// that Ro_am and Ro_aft take.
        /// </summary>
        Ro_m = MRURangesIndex.ElectrodeDistanceMeters,
        Ro_ft = MRURangesIndex.ElectrodeDistanceFeet,
        Un = MRURangesIndex.NoiseVoltage,
        fn = MRURangesIndex.NoiseFrequency,
        t = MRURangesIndex.ImpactPulseTime
    }
}
