/*
 * Gives the MPI-51X logger result IDs again as int constants, each cast from its ResultID member,
 * so code that works with plain ints can name a time or numeric result of a logger record.
 */
namespace Telbetor
{
    /// <summary>
    /// Result IDs of the MPI-51X logger records, as the logger generator passes them (plain ints).
    /// </summary>
    internal static class TelbetorCommonTextIndex
    {
        /// <summary>
        /// Each constant has the same number as its ResultID member, so it equals that member cast
        /// to int.
        /// </summary>
        public const int TS_TIMERESULT_SAMPLE = (int)ResultID.MPI51X_LOGGER_TIME_SAMPLE;
        public const int TS_TIMERESULT_STARTDISTANCE = (int)ResultID.MPI51X_LOGGER_TIME_START_DIST;
        public const int TS_NUMERICRESULT_VOLTAGE = (int)ResultID.MPI51X_LOGGER_U;
        public const int TS_NUMERICRESULT_CURRENT = (int)ResultID.MPI51X_LOGGER_I;
        public const int TS_NUMERICRESULT_FREQUENCY = (int)ResultID.MPI51X_LOGGER_FREQUENCY;
        public const int TS_NUMERICRESULT_COSFI = (int)ResultID.MPI51X_LOGGER_COS_FI;
        public const int TS_NUMERICRESULT_ACTIVEPOWER = (int)ResultID.MPI51X_LOGGER_P;
        public const int TS_NUMERICRESULT_REACTIVEPOWER = (int)ResultID.MPI51X_LOGGER_Q;
        public const int TS_NUMERICRESULT_APPARENTPOWER = (int)ResultID.MPI51X_LOGGER_S;
    }
}
