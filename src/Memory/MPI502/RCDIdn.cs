namespace Telbetor.Memory.MPI502
{
    /// <summary>
    /// Rated residual current IΔn of an RCD, in mA.
    /// </summary>
    internal enum RCDIdn
    {
        /// <summary>
        /// Each value equals its milliampere figure, so it compares directly with the raw Idn word
        /// from the frame.
        /// </summary>
        mA_10 = 10,
        mA_30 = 30,
        mA_100 = 100,
        mA_300 = 300,
        mA_500 = 500
    }
}
