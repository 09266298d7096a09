namespace Telbetor
{
    /// <summary>
    /// Forms of a query sent to a meter over a port: the command goes out, the reply comes back.
    /// </summary>
    internal static class Query
    {
        /// <summary>
        /// Sends <paramref name="query"/> and reads the reply, in the parts of <paramref name="replyBytesExpected"/>;
        /// the port's owner chooses timeout and delay.
        /// </summary>
        public delegate byte[] SimpleQueryDelegate(ISerialPort port, byte[] query, int[] replyBytesExpected, bool checkAndTrimCRC);

        /// <summary>
        /// Sends <paramref name="query"/> and reads the reply with the given timeout, delay and framing.
        /// </summary>
        public delegate byte[] AdvancedQueryDelegate(ISerialPort port, byte[] query, int[] replyBytesExpected, int timeout, int delay, bool checkAndTrimCRC, bool doubleByteProtocol);
    }
}
