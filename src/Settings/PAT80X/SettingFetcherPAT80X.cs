namespace Telbetor.Settings.PAT80X
{
    /// <summary>
    /// Reads the settings of a PAT-800/805 over the serial port, one memory page per group.
    /// </summary>
    /// <remarks>
    /// Layout of the settings pages (every value a 16-bit little-endian word, the rest of a page zero):
    /// <list type="bullet">
    /// <item>page 4, printer configuration: word 0 auto print (0 off, 1 on), word 1 copies (1..9);</item>
    /// <item>page 5, meter configuration: word 0 RPE current (0 200 mA, 1..3 10 A 2p/3p/4p, 4..6 25 A 2p/3p/4p),
    /// word 1 RISO Unom (1 100 V, 2 250 V, 3 500 V);</item>
    /// <item>page 6, manual tests: the limit of test t (RLN 0, RPE 1, RISO 2, ISUB 3, IPE 4, IDELTA 5, IT 6, POWER 7) in word t:
    /// RPE 1..199 x 0.01 Ohm, RISO 1..99 x 0.1 MOhm, ISUB IPE IDELTA IT 1..990 x 0.01 mA (RLN and POWER have none);</item>
    /// <item>page 7, autotest: 4 sequences of 18 bytes from byte 0: a tests word (bit t set: test t is in the sequence)
    /// and then the limits of the sequence's tests laid out as on page 6.</item>
    /// </list>
    /// Page 3 holds the serial number and is not touched.
    /// </remarks>
    internal class SettingFetcherPAT80X : SettingPagesPAT80X, ISettingFetcher
    {
        #region Constructors
        /// <summary>
        /// Creates the settings fetcher of a PAT-800/805.
        /// </summary>
        /// <param name="serialPort">Port the meter is on.</param>
        /// <param name="query">Query delegate of the meter.</param>
        /// <param name="device">The meter.</param>
        public SettingFetcherPAT80X(ISerialPort serialPort, Query.SimpleQueryDelegate query, DeviceID device)
            : base(serialPort, query, device)
        {
        }
        #endregion

        #region ISettingFetcher Members
        /// <summary>
        /// Reads the four settings pages and builds the settings tree.
        /// </summary>
        /// <returns>The settings tree (printer configuration, meter configuration, manual, autotest).</returns>
        public ITreeNode FetchSettings()
        {
            byte[][] pages = new byte[PAT80XSettings.Pages.Length][];
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i] = ReadPage(PAT80XSettings.Pages[i]);
            }
            return PAT80XSettings.ToTree(pages);
        }
        #endregion
    }
}
