namespace Telbetor
{
    /// <summary>
    /// What a cell query asks for, passed where the 'D' command takes a bank.
    /// </summary>
    internal enum ResultType
    {
        /// <summary>
        /// The whole cell (meters without banks, which take no bank in the query).
        /// </summary>
        AllResults = 0
    }
}
