using System.Text;
using Telbetor.Common;
using Telbetor.Common.Fullwypas.CharacterConversion;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// The fixed-width SOS strings of the Fullwypas archives (client, object and point names).
    /// </summary>
    public class SOSStringConverterTests
    {
        [Fact]
        public void SOSStringsDecodeAndEncodeBothWays()
        {
            SOSStringConverter converter = new MPI530SOSStringConverter("1.00");

            // a byte below 4 swallows the byte after it; NUL padding vanishes
            byte[] stored = new byte[] { (byte)'A', (byte)'B', 0x01, (byte)'X', (byte)'C', 0, 0, 0 };
            Assert.Equal("ABC", converter.ToString(stored));

            // "Klient 1" is 8 bytes, so a width of 11 adds three NULs. The MIC10k1 converter reads
            // the same bytes back, and a width of 4 cuts the name to "Klie".
            byte[] name = converter.GetSOSStringBytes("Klient 1", 11);
            Assert.Equal(Encoding.ASCII.GetBytes("Klient 1\0\0\0"), name);
            Assert.Equal("Klient 1", new MIC10k1SOSStringConverter().ToString(name));
            Assert.Equal("Klie", converter.ToString(converter.GetSOSStringBytes("Klient 1", 4)));
        }
    }
}
