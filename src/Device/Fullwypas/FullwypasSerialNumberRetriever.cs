/*
 * Reads a device serial number stored as a file: RetrieveSerialNumber fetches the raw bytes of a
 * fixed path through the injected IFile, then turns the bytes into a string. The path, the fetch
 * and the conversion are separate virtual members, so a subclass can replace any one step and keep
 * the others.
 */
using Telbetor.Common.FileSystem;

namespace Telbetor.Device.Fullwypas
{
    class FullwypasSerialNumberRetriever : ISerialNumberRetreiver
    {
        protected IFile m_File;

        public FullwypasSerialNumberRetriever(IFile file)
        {
            m_File = file;
        }

        public string RetrieveSerialNumber()
        {
            return this.RetreiveSerialNumber(this.FetchSerialNumberFileData());
        }

        protected virtual string PathToSerialNumberFile
        {
            get { return "A0:/serial.arch"; }
        }

        /// <summary>
        /// A null array from ReadAllBytes is passed on as is, and the conversion step turns it into
        /// an empty serial.
        /// </summary>
        protected virtual byte[] FetchSerialNumberFileData()
        {
            return m_File.ReadAllBytes(this.PathToSerialNumberFile);
        }

        /// <summary>
        /// Each byte is widened to the char with the same code (0 to 255), so bytes 0x41 0x42 give
        /// "AB"; nothing is trimmed, so any padding or terminator bytes stay in the string.
        /// </summary>
        protected virtual string RetreiveSerialNumber(byte[] bytes)
        {
            string serial = string.Empty;
            if (bytes != null)
            {
                char[] c = new char[bytes.Length];
                for (int i = 0; i < bytes.Length; ++i)
                {
                    c[i] = (char)bytes[i];
                }
                serial = new string(c);
            }
            return serial;
        }
    }
}
