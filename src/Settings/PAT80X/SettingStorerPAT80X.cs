using System;

namespace Telbetor.Settings.PAT80X
{
    /// <summary>
    /// Writes the settings of a PAT-800/805 over the serial port, one memory page per group
    /// (layout in <see cref="SettingFetcherPAT80X"/>).
    /// </summary>
    internal class SettingStorerPAT80X : SettingPagesPAT80X, ISettingStorer
    {
        #region Constructors
        /// <summary>
        /// Creates the settings storer of a PAT-800/805.
        /// </summary>
        /// <param name="serialPort">Port the meter is on.</param>
        /// <param name="query">Query delegate of the meter.</param>
        /// <param name="device">The meter.</param>
        public SettingStorerPAT80X(ISerialPort serialPort, Query.SimpleQueryDelegate query, DeviceID device)
            : base(serialPort, query, device)
        {
        }
        #endregion

        #region ISettingStorer Members
        /// <summary>
        /// Writes the page of each group of the settings tree.
        /// </summary>
        /// <param name="settings">The settings tree; its groups are named as the PAT-80x groups.</param>
        /// <returns>False if the tree holds a group the meter does not have (the groups before it are written).</returns>
        /// <exception cref="FetchException">The meter did not acknowledge a page.</exception>
        public bool StoreSettings(ITreeNode settings)
        {
            foreach (ITreeNode group in settings.Children)
            {
                int index = Array.IndexOf(PAT80XSettings.GroupNames, group.Name);
                if (index < 0)
                {
                    return false;
                }
                WritePage(PAT80XSettings.Pages[index], PAT80XSettings.ToPage(group));
            }
            return true;
        }
        #endregion
    }
}
