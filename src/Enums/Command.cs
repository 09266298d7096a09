namespace Telbetor.Enums
{
    /// <summary>
    /// Command bytes of the cell memory of the MRU-10X and MZC-30X meters (as the Fetcher sends them).
    /// </summary>
    internal enum Command : byte
    {
        /// <summary>
        /// 'D': read one cell.
        /// </summary>
        DISPLAY_CELL_COMMAND = 0x44,

        /// <summary>
        /// 'O': the store service; with <see cref="LAST_WRITTEN_CELL_QUERY_COMMAND"/> and <see cref="MEM_USAGE_PERCENT_QUERY_COMMAND"/> it gives the last written cell.
        /// </summary>
        STORE_ALL_CELLS_PAGINATED_SERVICE_COMMAND = 0x4F,
        /// <summary>
        /// Subcommand bytes sent after 'O'; the first asks for the last written cell and the second
        /// for memory usage.
        /// </summary>
        LAST_WRITTEN_CELL_QUERY_COMMAND = 0xAA,
        MEM_USAGE_PERCENT_QUERY_COMMAND = 0x55,

        /// <summary>
        /// 'o': the bank service of the MZC-310S; the bank's subcommand is <see cref="CLEAR_STORE_SERVICE_COMMAND"/> + bank - 1.
        /// </summary>
        AUTO_OSCOPE_BANK_FETCHING_SERVICE_COMMAND = 0x6F,
        /// <summary>
        /// Base of the 'o' bank subcommands: bank 1 gives 0x04 and bank 3 gives 0x06, so changing
        /// this value shifts every bank.
        /// </summary>
        CLEAR_STORE_SERVICE_COMMAND = 0x04
    }
}
