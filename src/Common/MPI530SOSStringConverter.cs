using Telbetor.Common.Fullwypas.CharacterConversion;

namespace Telbetor.Common
{
    /// <summary>
    /// SOS string converter of the MPI-530 archives.
    /// </summary>
    public class MPI530SOSStringConverter : SOSStringConverter
    {
        private string m_SoftwareVersion;

        /// <summary>
        /// Creates the converter for a meter with the given firmware version.
        /// </summary>
        public MPI530SOSStringConverter(string softwareVersion)
        {
            m_SoftwareVersion = softwareVersion;
        }
    }
}
