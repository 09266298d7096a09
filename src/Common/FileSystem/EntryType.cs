namespace Telbetor.Common.FileSystem
{
    /// <summary>
    /// Kind of a folder listing entry (the meter sends it as one byte; the numbers are not given in the code).
    /// </summary>
    public enum EntryType : byte
    {
        FILE = 0,
        Directory = 1
    }
}
