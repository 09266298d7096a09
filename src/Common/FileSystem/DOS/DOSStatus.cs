namespace Telbetor.Common.FileSystem.DOS
{
    /// <summary>
    /// Status byte of a file system command answered by the meter; any other value is an error
    /// (0 is STATUS_OK in the twin enum of ResultsFile).
    /// </summary>
    public enum DOSStatus : byte
    {
        NO_ERROR = 0
    }
}
