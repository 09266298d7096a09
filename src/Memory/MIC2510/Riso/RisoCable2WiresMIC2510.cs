/*
 * Wraps a single-pair insulation cable result under ResultID.MIC2510_RISO_RISO. It gives slot 0
 * the same short and full name, and keeps the supplied measurement-point characteristic as a
 * public field.
 */
namespace Telbetor.Memory.MIC2510.Riso
{

    internal class RisoCable2WiresMIC2510 : RisoCableMIC2510
    {
        public MeasurementPoint[] Characteristic;

        public RisoCable2WiresMIC2510(RisoWiresPairMIC2510[] wires, MeasurementPoint[] characteristic, int resultsCountPerWiresPair)
            : base(wires, ResultID.MIC2510_RISO_RISO, resultsCountPerWiresPair)
        {
            m_Name = "2-wire";
            m_WiresPairs[0].PairName = new TextWithSubscripts(new[] { "R", "ISO" });
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new[] { "R", "ISO" });

            Characteristic = characteristic;
        }

        public RisoWiresPairMIC2510 Pair { get { return (RisoWiresPairMIC2510)m_WiresPairs[0]; } }
    }
}
