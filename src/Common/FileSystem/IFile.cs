using static Telbetor.Common.Progress;

namespace Telbetor.Common.FileSystem
{
    /// <summary>
    /// Access to the files of a meter's memory or of a disk holding a copy of it.
    /// </summary>
    public interface IFile
    {
        /// <summary>
        /// Reads the whole file.
        /// </summary>
        byte[] ReadAllBytes(string path);

        /// <summary>
        /// Reads the whole file, reporting the progress.
        /// </summary>
        byte[] ReadAllBytes(string path, ProgressCallback progressUpdater);

        /// <summary>
        /// Reads <paramref name="BytesToRead"/> bytes from position <paramref name="Seek"/>.
        /// </summary>
        byte[] ReadBytes(string path, uint Seek, uint BytesToRead);

        /// <summary>
        /// Tells whether the file exists.
        /// </summary>
        bool Exists(string path);

        /// <summary>
        /// Separator between the folders of a path.
        /// </summary>
        string DirectoryPathSeparator { get; }
    }
}
