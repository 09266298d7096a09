/*
 * Names the wire pairs of two MPI525 insulation-resistance cable results and exposes them as typed
 * properties. Each class passes the wires array and its own ResultID to the base constructor, then
 * sets short and full subscripted names on fixed indexes. The AutoISO variant fills indexes 0 and
 * 3 to 7, while the two-wire variant names only index 0.
 */
namespace Telbetor.Memory.Fullwypas.MPI525.Riso
{
    // 5-żyłowy, pomiar na raz wszystkich par 4 żył
    internal class RisoCableISO4WiresMPI525 : RisoCableMPI525
    {
        public RisoCableISO4WiresMPI525(RisoWiresPairMPI525[] wires)
            : base(wires, ResultID.MPI525_AUTOISO_RL1N_RISO)
        {
            // AutoISO
            m_WiresPairs[0].PairName = new TextWithSubscripts(new[] { "R", "L1-PEN" });
            // Indexes 1 and 2 are skipped and keep whatever names the base class gives them; the
            // remaining pairs sit at 3 to 7.
            m_WiresPairs[3].PairName = new TextWithSubscripts(new[] { "R", "L2-PEN" });
            m_WiresPairs[4].PairName = new TextWithSubscripts(new[] { "R", "L3-PEN" });
            m_WiresPairs[5].PairName = new TextWithSubscripts(new[] { "R", "L1-L2" });
            m_WiresPairs[6].PairName = new TextWithSubscripts(new[] { "R", "L1-L3" });
            m_WiresPairs[7].PairName = new TextWithSubscripts(new[] { "R", "L2-L3" });

            // Full names add the AutoISO® tag as a third text part, which the short names leave
            // out.
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new[] { "R", "L1-PEN", "(AutoISO®)" });
            m_WiresPairs[3].PairFullName = new TextWithSubscripts(new[] { "R", "L2-PEN", "(AutoISO®)" });
            m_WiresPairs[4].PairFullName = new TextWithSubscripts(new[] { "R", "L3-PEN", "(AutoISO®)" });
            m_WiresPairs[5].PairFullName = new TextWithSubscripts(new[] { "R", "L1-L2", "(AutoISO®)" });
            m_WiresPairs[6].PairFullName = new TextWithSubscripts(new[] { "R", "L1-L3", "(AutoISO®)" });
            m_WiresPairs[7].PairFullName = new TextWithSubscripts(new[] { "R", "L2-L3", "(AutoISO®)" });
        }
        // Accessors
        public RisoWiresPairMPI525 L1_N { get { return (RisoWiresPairMPI525)m_WiresPairs[0]; } }
        /// <summary>
        /// Each accessor reads the index named in the constructor; for example, L2_N reads index 3,
        /// labelled L2-PEN.
        /// </summary>
        public RisoWiresPairMPI525 L2_N { get { return (RisoWiresPairMPI525)m_WiresPairs[3]; } }
        public RisoWiresPairMPI525 L3_N { get { return (RisoWiresPairMPI525)m_WiresPairs[4]; } }
        public RisoWiresPairMPI525 L1_L2 { get { return (RisoWiresPairMPI525)m_WiresPairs[5]; } }
        public RisoWiresPairMPI525 L1_L3 { get { return (RisoWiresPairMPI525)m_WiresPairs[6]; } }
        public RisoWiresPairMPI525 L2_L3 { get { return (RisoWiresPairMPI525)m_WiresPairs[7]; } }
    }

    // 2-żyłowy izolowany 
    internal class RisoCable2WiresMPI525 : RisoCableMPI525
    {
        public RisoCable2WiresMPI525(RisoWiresPairMPI525[] wires)
            : base(wires, ResultID.MPI525_RISO_RISO)
        {
            // Only index 0 is touched, so the wires array needs just one pair here.
            m_WiresPairs[0].PairName = new TextWithSubscripts(new[] { "R", "ISO" });
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new[] { "R", "ISO" });
        }
        // Accessors
        public RisoWiresPairMPI525 Pair { get { return (RisoWiresPairMPI525)m_WiresPairs[0]; } }
    }
}
