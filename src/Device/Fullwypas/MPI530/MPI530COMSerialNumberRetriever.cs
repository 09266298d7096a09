using Telbetor.Common.FileSystem;

namespace Telbetor.Device.Fullwypas.MPI530
{
    /// <summary>
    /// Reads the MPI-530's serial number from its serial number file, at the path the factory gives.
    /// </summary>
    class MPI530COMSerialNumberRetriever : FullwypasSerialNumberRetriever
    {
        protected string m_SerialPath;

        public MPI530COMSerialNumberRetriever(IFile file, string serialPath)
            : base(file)
        {
            m_SerialPath = serialPath;
        }

        /// <summary>
        /// The base class reads the file at this path; it is returned exactly as passed to the
        /// constructor, with no check.
        /// </summary>
        protected override string PathToSerialNumberFile
        {
            get { return m_SerialPath; }
        }
    }
}
