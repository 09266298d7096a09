using Telbetor.Common.FileSystem;

namespace Telbetor.Device.Fullwypas.MIC10k1
{
    /// <summary>
    /// Reads the MIC-10k1's serial number from its serial number file, at the path the factory gives
    /// (the same file system and file form as the MPI-530's).
    /// </summary>
    class MIC10k1COMSerialNumberRetriever : MPI530.MPI530COMSerialNumberRetriever
    {
        /// <summary>
        /// Adds nothing to the base class: the serial number file is read exactly as for the
        /// MPI-530.
        /// </summary>
        public MIC10k1COMSerialNumberRetriever(IFile file, string serialPath)
            : base(file, serialPath)
        {
        }
    }
}
