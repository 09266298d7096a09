/*
 * Labels the first three wire pairs held by the base class as N-PE, L-PE and L-N, and exposes each
 * through a property that casts it back to RisoWiresPairMPI520.
 */
namespace Telbetor.Memory.Fullwypas.MPI520.Riso
{
    // Unishuko
    internal class RisoCableUnishukoMPI520 : RisoCableMPI520
    {
        public RisoCableUnishukoMPI520(RisoWiresPairMPI520[] wires)
            : base(wires, ResultID.MPI520_AUTOISO_RNPE_RISO)
        {
            // Indexes 0 to 2 must exist in m_WiresPairs once the base constructor has run, and the
            // accessors below read these same indexes; short and full names are identical here.
            m_WiresPairs[0].PairName = new TextWithSubscripts(new[] { "R", "N-PE" });
            m_WiresPairs[1].PairName = new TextWithSubscripts(new[] { "R", "L-PE" });
            m_WiresPairs[2].PairName = new TextWithSubscripts(new[] { "R", "L-N" });

            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new[] { "R", "N-PE" });
            m_WiresPairs[1].PairFullName = new TextWithSubscripts(new[] { "R", "L-PE" });
            m_WiresPairs[2].PairFullName = new TextWithSubscripts(new[] { "R", "L-N" });
        }

        // Accessors
        public RisoWiresPairMPI520 N_PE { get { return (RisoWiresPairMPI520)m_WiresPairs[0]; } }
        public RisoWiresPairMPI520 L_PE { get { return (RisoWiresPairMPI520)m_WiresPairs[1]; } }
        public RisoWiresPairMPI520 L_N { get { return (RisoWiresPairMPI520)m_WiresPairs[2]; } }
    }
}
