/*
 * Labels the ten wire pairs of a cable result created with ResultID.MPI520_AUTOISO_RNPE_RISO and
 * exposes each pair through a named property. The constructor writes a short and a full
 * subscripted name into each slot. Each property reads its slot back by the same fixed index, so
 * both the names and the properties depend on the order of the wires array passed to the base.
 */
namespace Telbetor.Memory.Fullwypas.MPI520.Riso
{
    internal class RisoCableISO5WiresMPI520 : RisoCableMPI520
    {
        /// <summary>
        /// The base must leave m_WiresPairs with at least ten entries, since indices 0 through 9
        /// are assigned here.
        /// </summary>
        public RisoCableISO5WiresMPI520(RisoWiresPairMPI520[] wires)
            :  base (wires, ResultID.MPI520_AUTOISO_RNPE_RISO)
        {
            // The slot order set here (N-PE, L1-PE, L1-N, L2-N, L3-N, L1-L2, L1-L3, L2-L3, L2-PE,
            // L3-PE) is the same order that the properties below read by index.
            m_WiresPairs[0].PairName = new TextWithSubscripts(new [] {"R", "N-PE"});
            m_WiresPairs[1].PairName = new TextWithSubscripts(new [] {"R", "L1-PE"});
            m_WiresPairs[2].PairName = new TextWithSubscripts(new[] { "R", "L1-N" });
            m_WiresPairs[3].PairName = new TextWithSubscripts(new[] { "R", "L2-N" });
            m_WiresPairs[4].PairName = new TextWithSubscripts(new[] { "R", "L3-N" });
            m_WiresPairs[5].PairName = new TextWithSubscripts(new[] { "R", "L1-L2" });
            m_WiresPairs[6].PairName = new TextWithSubscripts(new[] { "R", "L1-L3" });
            m_WiresPairs[7].PairName = new TextWithSubscripts(new[] { "R", "L2-L3" });
            m_WiresPairs[8].PairName = new TextWithSubscripts(new[] { "R", "L2-PE" });
            m_WiresPairs[9].PairName = new TextWithSubscripts(new[] { "R", "L3-PE" });

            // Each full name has the same two parts as the short name at that index, plus a third
            // "(AutoISO®)" element.
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new[] { "R", "N-PE", "(AutoISO®)" });
            m_WiresPairs[1].PairFullName = new TextWithSubscripts(new[] { "R", "L1-PE", "(AutoISO®)" });
            m_WiresPairs[2].PairFullName = new TextWithSubscripts(new[] { "R", "L1-N", "(AutoISO®)" });
            m_WiresPairs[3].PairFullName = new TextWithSubscripts(new[] { "R", "L2-N", "(AutoISO®)" });
            m_WiresPairs[4].PairFullName = new TextWithSubscripts(new[] { "R", "L3-N", "(AutoISO®)" });
            m_WiresPairs[5].PairFullName = new TextWithSubscripts(new[] { "R", "L1-L2", "(AutoISO®)" });
            m_WiresPairs[6].PairFullName = new TextWithSubscripts(new[] { "R", "L1-L3", "(AutoISO®)" });
            m_WiresPairs[7].PairFullName = new TextWithSubscripts(new[] { "R", "L2-L3", "(AutoISO®)" });
            m_WiresPairs[8].PairFullName = new TextWithSubscripts(new[] { "R", "L2-PE", "(AutoISO®)" });
            m_WiresPairs[9].PairFullName = new TextWithSubscripts(new[] { "R", "L3-PE", "(AutoISO®)" });
        }

        /// <summary>
        /// Each getter casts the stored pair back to RisoWiresPairMPI520, so the cast throws
        /// InvalidCastException if the slot holds another pair type.
        /// </summary>
        public RisoWiresPairMPI520 N_PE { get { return (RisoWiresPairMPI520)m_WiresPairs[0]; } }
        public RisoWiresPairMPI520 L1_PE { get { return (RisoWiresPairMPI520)m_WiresPairs[1]; } }
        public RisoWiresPairMPI520 L1_N { get { return (RisoWiresPairMPI520)m_WiresPairs[2]; } }
        public RisoWiresPairMPI520 L2_N { get { return (RisoWiresPairMPI520)m_WiresPairs[3]; } }
        public RisoWiresPairMPI520 L3_N { get { return (RisoWiresPairMPI520)m_WiresPairs[4]; } }
        public RisoWiresPairMPI520 L1_L2 { get { return (RisoWiresPairMPI520)m_WiresPairs[5]; } }
        public RisoWiresPairMPI520 L1_L3 { get { return (RisoWiresPairMPI520)m_WiresPairs[6]; } }
        public RisoWiresPairMPI520 L2_L3 { get { return (RisoWiresPairMPI520)m_WiresPairs[7]; } }
        public RisoWiresPairMPI520 L2_PE { get { return (RisoWiresPairMPI520)m_WiresPairs[8]; } }
        public RisoWiresPairMPI520 L3_PE { get { return (RisoWiresPairMPI520)m_WiresPairs[9]; } }
    }
}
