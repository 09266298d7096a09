using Telbetor.Common.Fullwypas.CharacterConversion;

namespace Telbetor.Common
{
    /// <summary>
    /// SOS string converter of the MIC-10k1 archives.
    /// </summary>
    public class MIC10k1SOSStringConverter : SOSStringConverter
    {
    }
}
