namespace Telbetor
{
    /// <summary>
    /// A query whose long reply is handed, as it arrives, to a callback.
    /// </summary>
    internal static class QueryWithProgress
    {
        /// <summary>
        /// Takes the bytes just read; returns the progress in percent (100 ends the reading).
        /// </summary>
        public delegate int ReadProgressCallback(byte[] data);

        /// <summary>
        /// Sends <paramref name="query"/> and hands the reply to <paramref name="readProgress"/>.
        /// </summary>
        public delegate void QueryDelegateWithProgress(ISerialPort port, byte[] query, ReadProgressCallback readProgress, bool showReadProgress);
    }
}
