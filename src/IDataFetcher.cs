namespace Telbetor
{
    /// <summary>
    /// Common type of the data fetchers a device factory hands out (cells, tree memory, registrations, snapshots).
    /// The caller casts it to the fetcher interface of the memory type it asked for.
    /// </summary>
    internal interface IDataFetcher
    {
    }
}
