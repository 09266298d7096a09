using Telbetor.Common;

namespace Telbetor.Settings
{
    /// <summary>
    /// Writes settings into a meter.
    /// </summary>
    internal interface ISettingStorer : IDataStorer
    {
        /// <summary>
        /// Writes the given settings tree into the meter.
        /// </summary>
        /// <param name="settings">The settings tree.</param>
        /// <returns>True if the meter took every group of the tree.</returns>
        bool StoreSettings(ITreeNode settings);
    }
}
