namespace Telbetor.Common
{
    /// <summary>
    /// CRC-16/IBM (polynomial 0x8005, reflected, initial value 0) of a page of a meter's data flash.
    /// The CRC takes the last two bytes of the page (little-endian) and covers the bytes before them.
    /// Not the CRC of the serial protocol (<see cref="Telbetor.Crc"/>, CCITT), which is appended after the data.
    /// </summary>
    internal static class CRC16IBM
    {
        #region Methods

        /// <summary>
        /// Calculates the CRC of the first bytes of the data.
        /// </summary>
        private static ushort Calculate(byte[] data, int length)
        {
            ushort crc = 0;
            for (int i = 0; i < length; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Writes the CRC of the page into its last two bytes and gives the page back.
        /// </summary>
        public static byte[] Add(byte[] page)
        {
            ushort crc = Calculate(page, page.Length - 2);
            page[page.Length - 2] = (byte)crc;
            page[page.Length - 1] = (byte)(crc >> 8);
            return page;
        }

        /// <summary>
        /// Tells whether the last two bytes of the page hold the CRC of the bytes before them.
        /// </summary>
        public static bool Check(byte[] page)
        {
            ushort crc = Calculate(page, page.Length - 2);
            return page[page.Length - 2] == (byte)crc && page[page.Length - 1] == (byte)(crc >> 8);
        }

        #endregion
    }
}
