namespace Telbetor.Settings.PAT80X
{
    /// <summary>
    /// Access to the memory pages of a PAT-800/805 over the serial port, for the settings fetcher and storer.
    /// </summary>
    internal abstract class SettingPagesPAT80X
    {
        #region Fields
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;
        protected DeviceID m_Device;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates the page access of a PAT-800/805.
        /// </summary>
        /// <param name="serialPort">Port the meter is on.</param>
        /// <param name="query">Query delegate of the meter.</param>
        /// <param name="device">The meter.</param>
        protected SettingPagesPAT80X(ISerialPort serialPort, Query.SimpleQueryDelegate query, DeviceID device)
        {
            m_SerialPort = serialPort;
            m_Query = query;
            m_Device = device;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Reads a page: 'R' (0x52), page number low and high byte, CRC; the meter answers 256 bytes and CRC.
        /// </summary>
        /// <param name="page">Page number.</param>
        /// <returns>The page data.</returns>
        protected byte[] ReadPage(ushort page)
        {
            return m_Query(m_SerialPort, Crc.Add(new byte[] { 0x52, (byte)page, (byte)(page >> 8) }),
                new int[] { PAT80XSettings.PageSize + 2 }, true);
        }

        /// <summary>
        /// Writes a page: 'W' (0x57), page number low and high byte, 256 data bytes, CRC; the meter answers ACK (0x06).
        /// </summary>
        /// <param name="page">Page number.</param>
        /// <param name="data">The page data.</param>
        /// <exception cref="FetchException">The meter did not acknowledge the page.</exception>
        protected void WritePage(ushort page, byte[] data)
        {
            byte[] query = new byte[3 + PAT80XSettings.PageSize];
            query[0] = 0x57;
            query[1] = (byte)page;
            query[2] = (byte)(page >> 8);
            data.CopyTo(query, 3);
            byte[] reply = m_Query(m_SerialPort, Crc.Add(query), new int[] { 1 }, false);
            if (reply[0] != 6)
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
        }
        #endregion
    }
}
