namespace Telbetor.Settings
{
    /// <summary>
    /// Reads the settings out of a meter.
    /// </summary>
    internal interface ISettingFetcher : IDataFetcher
    {
        /// <summary>
        /// Reads the meter's settings.
        /// </summary>
        /// <returns>The settings tree.</returns>
        ITreeNode FetchSettings();
    }
}
