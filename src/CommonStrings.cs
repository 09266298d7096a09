namespace Telbetor
{
    /// <summary>
    /// Units and flag texts of the results written for the MIC-30, as the other generators write them.
    /// </summary>
    internal static class CommonStrings
    {
        /// <summary>
        /// These texts are written into the results as they stand, so changing one changes the
        /// written results.
        /// </summary>
        public const string VOLT = "V";
        public const string AMPER = "A";
        public const string OM = "Ω";
        public const string FARAD = "F";
        public const string SECOND = "s";
        public const string YES = "YES";
        public const string NO = "NO";
        public const string EMPTY = "";
        public const string NONE = "---";
    }
}
