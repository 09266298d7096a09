using System.IO;
using static Telbetor.Common.Progress;

namespace Telbetor.Common.FileSystem.Windows
{
    /// <summary>
    /// Files of a local disk (a meter's memory copied to a folder, or a meter seen as a drive).
    /// </summary>
    internal class WindowsFile : IFile
    {
        #region IFile Members

        /// <inheritdoc/>
        public byte[] ReadAllBytes(string path)
        {
            return File.ReadAllBytes(path);
        }

        /// <inheritdoc/>
        public byte[] ReadAllBytes(string path, ProgressCallback progressUpdater)
        {
            byte[] bytesRead = File.ReadAllBytes(path);
            if (progressUpdater != null)
            {
                progressUpdater(100);
            }
            return bytesRead;
        }

        /// <summary>
        /// Reads <paramref name="BytesToRead"/> bytes from position <paramref name="Seek"/>; 0 bytes to read means up to the end.
        /// </summary>
        public byte[] ReadBytes(string path, uint Seek, uint BytesToRead)
        {
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                long available = stream.Length - Seek;
                if (available < 0)
                {
                    available = 0;
                }
                long count = (BytesToRead == 0 || BytesToRead > available) ? available : BytesToRead;
                byte[] data = new byte[count];
                stream.Seek(Seek, SeekOrigin.Begin);
                int offset = 0;
                while (offset < count)
                {
                    int read = stream.Read(data, offset, (int)count - offset);
                    if (read == 0)
                    {
                        break;
                    }
                    offset += read;
                }
                return data;
            }
        }

        /// <inheritdoc/>
        public bool Exists(string path)
        {
            return File.Exists(path);
        }

        /// <inheritdoc/>
        public string DirectoryPathSeparator
        {
            get { return Path.DirectorySeparatorChar.ToString(); }
        }

        #endregion
    }
}
