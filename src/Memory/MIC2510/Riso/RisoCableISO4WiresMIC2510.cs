/*
 * Names the six wire pairs of a cable result created with ResultID.MIC2510_AUTOISO_L1L2_RISO and
 * exposes them through properties. The nested WireIndex enum fixes which array slot holds which
 * pair. The constructor and the getters both index through that enum, so changing an enum value
 * moves the name and the property together.
 */
namespace Telbetor.Memory.MIC2510.Riso
{
    internal class RisoCableISO4WiresMIC2510 : RisoCableMIC2510
    {
        /// <summary>
        /// m_WiresPairs must hold at least six pairs, since WireIndex runs from 0 to 5.
        /// resultsCountPerWiresPair is passed to the base unchanged.
        /// </summary>
        public RisoCableISO4WiresMIC2510(RisoWiresPairMIC2510[] wires, int resultsCountPerWiresPair)
            : base(wires, ResultID.MIC2510_AUTOISO_L1L2_RISO, resultsCountPerWiresPair)
        {
            m_Name = "4-wire AUTO-ISO®";
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1L2].PairName = new TextWithSubscripts(new[] { "R", "L1-L2" });
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1L3].PairName = new TextWithSubscripts(new[] { "R", "L1-L3" });
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2L3].PairName = new TextWithSubscripts(new[] { "R", "L2-L3" });
            // The three neutral slots are labelled with PEN, while their properties below are
            // named L1_N, L2_N and L3_N.
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1N].PairName = new TextWithSubscripts(new[] { "R", "L1-PEN" });
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2N].PairName = new TextWithSubscripts(new[] { "R", "L2-PEN" });
            m_WiresPairs[(int)WireIndex.AUTOISO_RL3N].PairName = new TextWithSubscripts(new[] { "R", "L3-PEN" });

            m_WiresPairs[(int)WireIndex.AUTOISO_RL1L2].PairFullName = new TextWithSubscripts(new[] { "R", "L1-L2", "(AutoISO®)" });
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1L3].PairFullName = new TextWithSubscripts(new[] { "R", "L1-L3", "(AutoISO®)" });
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2L3].PairFullName = new TextWithSubscripts(new[] { "R", "L2-L3", "(AutoISO®)" });
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1N].PairFullName = new TextWithSubscripts(new[] { "R", "L1-PEN", "(AutoISO®)" });
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2N].PairFullName = new TextWithSubscripts(new[] { "R", "L2-PEN", "(AutoISO®)" });
            m_WiresPairs[(int)WireIndex.AUTOISO_RL3N].PairFullName = new TextWithSubscripts(new[] { "R", "L3-PEN", "(AutoISO®)" });
        }

        /// <summary>
        /// Each getter casts its slot back to RisoWiresPairMIC2510, which throws
        /// InvalidCastException if the slot holds another pair type.
        /// </summary>
        public RisoWiresPairMIC2510 L1_L2 { get { return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL1L2]; } }
        public RisoWiresPairMIC2510 L1_L3 { get { return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL1L3]; } }
        public RisoWiresPairMIC2510 L2_L3 { get { return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL2L3]; } }
        public RisoWiresPairMIC2510 L1_N { get { return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL1N]; } }
        public RisoWiresPairMIC2510 L2_N { get { return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL2N]; } }
        public RisoWiresPairMIC2510 L3_N { get { return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL3N]; } }

        /// <summary>
        /// These values are used directly as array indices, so they must stay contiguous from 0 to
        /// match the wires array.
        /// </summary>
        public enum WireIndex
        {
            AUTOISO_RL1L2 = 0,
            AUTOISO_RL1L3 = 1,
            AUTOISO_RL2L3 = 2,
            AUTOISO_RL1N = 3,
            AUTOISO_RL2N = 4,
            AUTOISO_RL3N = 5
        }
    }
}
