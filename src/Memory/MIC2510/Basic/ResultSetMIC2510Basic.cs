/*
 * Decodes the packed flag word at the start of a basic result record into separate fields. The
 * first two bytes are read as one 16-bit value in the platform's byte order and split into bit
 * fields.
 */
namespace Telbetor.Memory.MIC2510.Basic
{
    using Telbetor.Memory.Common;
    using Telbetor.Memory.MIC2510.Riso;
    using Telbetor.Memory.MIC2510.Temp;
    using System;

    internal class ResultSetMIC2510Basic : ResultSet
    {
        public bool AutoIso;
        public int CharateristicPointsCount;
        public bool Empty;
        public Telbetor.Memory.MIC2510.FAC Fac;
        public bool RcontMeasured;
        public bool RisoMeasured;
        public bool TemperatureMeasured;
        public Telbetor.Memory.MIC2510.Temp.TemperatureScale TempScale;
        public RisoWiresMIC2510 Wires;

        public ResultSetMIC2510Basic(byte[] data, int timeStamp, string softwareVersion) : base((long) timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            short i = BitConverter.ToInt16(data, 0);
            // Empty is true if either bit 14 or bit 15 is set. Fac takes 1 from bit 11, and
            // TempScale is inverted, giving 0 when bit 10 is set.
            this.Empty = (((i) & 0xc000) >> 14 > 0);
            Fac = (Telbetor.Memory.MIC2510.FAC)(((i) & 0x800) >> 11 > 0 ? 1 : 0);
            this.TempScale = (Telbetor.Memory.MIC2510.Temp.TemperatureScale)((((i) & 0x400) >> 10 > 0) ? 0 : 1);
            this.AutoIso = (((i) & 0x200) >> 9 > 0);
            this.TemperatureMeasured = (((i) & 0x100) >> 8 > 0);
            this.RcontMeasured = (((i) & 0x80) >> 7 > 0);
            this.RisoMeasured = (((i) & 0x40) >> 6 > 0);
            // The low six bits mean a point count when AutoIso is off and a wire layout when it is
            // on. For example, 0x0203 gives AutoIso true, a Wires value of 3 and a count of 0.
            this.CharateristicPointsCount = this.AutoIso ? 0 : ((i) & 0x3f);
            this.Wires = this.AutoIso ? ((RisoWiresMIC2510) (((i) & 0x3f))) : RisoWiresMIC2510.WIRE_2WIRE;
        }
    }
}
