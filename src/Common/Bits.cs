namespace Telbetor.Common
{
    /// <summary>
    /// Masks of the lowest bits, for the bit fields of a meter's records.
    /// </summary>
    internal static class Bits
    {
        /// <summary>
        /// The largest value of a field of the given number of bits (up to 15), as BitVector32.CreateSection takes it.
        /// </summary>
        public static short BitsMaxShortValue(int bitCount)
        {
            return (short)((1 << bitCount) - 1);
        }

        /// <summary>
        /// The largest value of a field of the given number of bits (up to 32).
        /// </summary>
        public static uint BitsMaxUInt32Value(int bitCount)
        {
            return (uint)((1UL << bitCount) - 1);
        }
    }
}
