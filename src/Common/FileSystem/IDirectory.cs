namespace Telbetor.Common.FileSystem
{
    /// <summary>
    /// Access to the folders of a meter's memory or of a disk holding a copy of it.
    /// </summary>
    public interface IDirectory
    {
        /// <summary>
        /// Creates a folder.
        /// </summary>
        bool CreateDirectory(string path);

        /// <summary>
        /// Tells whether the folder exists.
        /// </summary>
        bool Exists(string path);

        /// <summary>
        /// Lists the files and folders in the folder.
        /// </summary>
        Entry[] GetFileSystemEntries(string path);

        /// <summary>
        /// Folder the paths start from.
        /// </summary>
        string RootDirectory { get; set; }
    }
}
