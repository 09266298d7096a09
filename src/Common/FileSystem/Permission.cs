namespace Telbetor.Common.FileSystem
{
    /// <summary>
    /// Access rights of a file or folder, as the meter sends them (one byte, kept as received).
    /// </summary>
    public enum Permission : byte
    {
    }
}
