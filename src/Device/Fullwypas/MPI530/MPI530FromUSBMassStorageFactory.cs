namespace Telbetor.Device.Fullwypas.MPI530
{
    using System.Collections.Generic;
    using System.IO;
    using static Telbetor.Common.Progress;

    /// <summary>
    /// Factory producing factory-flyweights for MPI-530.
    /// Serialization from the meter connected as USB mass storage: each partition (A0..A3) is a drive.
    /// </summary>
    internal class MPI530FromUSBMassStorageFactory : MPI530FromWindowsFileSystemFactory
    {
        private const int m_PartitionsCount = 4;

        /// <summary>
        /// Initializes a new instance of the <see cref="MPI530FromUSBMassStorageFactory"/> class.
        /// </summary>
        /// <param name="path">Letter of the drive of the meter's first partition (A0).</param>
        /// <param name="progressUpdater">The progress updater.</param>
        public MPI530FromUSBMassStorageFactory(string path, ProgressCallback progressUpdater)
            : base(path, progressUpdater)
        {
        }

        /// <summary>
        /// The meter's partitions: the given drive and the drives that follow it, in order.
        /// </summary>
        protected override string[] GetPartitionsPaths(string rootPath)
        {
            List<string> lst = new List<string>();
            // Only the first character counts as the drive letter, so "e:\" and "E" both start at
            // E. An empty path throws here.
            char letter = char.ToUpper(rootPath[0]);
            // Stops after four drives, after Z, or at the first letter with no drive, so a gap
            // ends the list. For example, starting at Y gives at most Y:\ and Z:\.
            for (int i = 0; i < m_PartitionsCount && letter <= 'Z'; i++, letter++)
            {
                string drive = letter + ":" + Path.DirectorySeparatorChar;
                if (!Directory.Exists(drive))
                {
                    break;
                }
                lst.Add(drive);
            }
            return lst.ToArray();
        }
    }
}
