/*
 * Gathers only string constants, in groups: cell markers, yes/no and verdict flags, measurement
 * and setting labels, wiring modes, resistance bounds and unit symbols; being const, their values
 * are built into every place that uses them.
 */
namespace Telbetor.Language
{
    /// <summary>
    /// Texts of the results written for the MPI-520 (names, flags, units), as the other MPI-52X generators write them.
    /// </summary>
    internal static class LoggerPhrases
    {
        public const string EmptyCell = "Empty cell";
        public const string OFL = "OFL";

        public const string ML_YES = "YES";
        public const string ML_NO = "NO";
        public const string ML_GOOD = "GOOD";
        public const string ML_BAD = "BAD";
        public const string ML_NOAUTO = "NOAUTO";
        public const string AC = "AC";
        public const string DC = "DC";

        /// <summary>
        /// This label and the texts below with ®, Ω and ± hold non-ASCII characters, so any output
        /// they go to needs an encoding that carries them, such as UTF-8.
        /// </summary>
        public const string ML_Rcont = "R(cont) ±200mA";
        public const string ML_RCD = "RCD";
        public const string ML_NOISE = "NOISE!";
        public const string ML_LIMIT = "LIMIT!";
        public const string ML_LIMITI = "LIMIT I!";
        public const string ML_ACDC = "AC/DC";
        public const string ML_CableType = "Cable";
        public const string ML_LastWire = "Last wire";
        public const string ML_Auto = "Auto";
        public const string ML_RCDType = "RCD type";
        public const string ML_TIMESTAMP = "time stamp";

        public const string T_2wire = "2-wire";
        public const string T_Unishuko = "UNISHUKO";
        public const string T_3wire_Auto = "3-wire AUTO-ISO®";
        public const string T_4wire_Auto = "4-wire AUTO-ISO®";
        public const string T_5wire_Auto = "5-wire AUTO-ISO®";

        /// <summary>
        /// Each text is a lower bound, "&gt; " and a resistance, from 250 MΩ up to 3 GΩ, rather
        /// than a number.
        /// </summary>
        public const string MPI520_250MOhm = "> 250MΩ";
        public const string MPI520_500MOhm = "> 500MΩ";
        public const string MPI520_1000MOhm = "> 1000MΩ";
        public const string MPI520_1999MOhm = "> 1999MΩ";
        public const string MPI520_3GOhm = "> 3GΩ";

        public const string U_V = "V";
        public const string U_Hz = "Hz";
        public const string U_s = "s";
    }
}
