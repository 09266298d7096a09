/*
 * Labels all ten pairs that can be formed among L1, L2, L3, N and PE for an AutoISO result, with a
 * short name and a full name for each, and exposes every pair through its own typed getter. The
 * constructor first hands wires and baseID to RisoAutoISO and then writes into slots 0 to 9 of the
 * inherited m_WiresPairs, so that array must already have ten entries. The slot order is shared
 * with RisoAutoIso4WiresMIC10k1, which uses the six slots without PE, so a pair keeps one index in
 * both layouts.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MIC10k1.Riso
{
    class RisoAutoIso5WiresMIC10k1 : RisoAutoISO
    {
        public RisoAutoIso5WiresMIC10k1(RisoWiresPairMIC10k1[] wires, ResultID baseID, string header)
            : base(wires, baseID)
        {
            // Null and empty headers both select the branch with no prefix; whitespace does not,
            // and is passed as the first TextWithSubscripts argument in the else branch.
            if (string.IsNullOrEmpty(header))
            {
                // Slots grow by adding one conductor at a time and pairing it with each one before
                // it. N-PE sits at 0, then L1 with N and PE at 1 and 2, L2 with L1, N and PE at 3
                // to 5, and L3 with L1, L2, N and PE at 6 to 9.
                m_WiresPairs[0].PairName = new TextWithSubscripts("R", "N-PE");
                m_WiresPairs[1].PairName = new TextWithSubscripts("R", "L1-N");
                m_WiresPairs[2].PairName = new TextWithSubscripts("R", "L1-PE");
                m_WiresPairs[3].PairName = new TextWithSubscripts("R", "L1-L2");
                m_WiresPairs[4].PairName = new TextWithSubscripts("R", "L2-N");
                m_WiresPairs[5].PairName = new TextWithSubscripts("R", "L2-PE");
                m_WiresPairs[6].PairName = new TextWithSubscripts("R", "L1-L3");
                m_WiresPairs[7].PairName = new TextWithSubscripts("R", "L2-L3");
                m_WiresPairs[8].PairName = new TextWithSubscripts("R", "L3-N");
                m_WiresPairs[9].PairName = new TextWithSubscripts("R", "L3-PE");

                // Full names reuse the short name's parts and append "(AutoISO®)", so slot 9
                // without a header becomes "R", "L3-PE", "(AutoISO®)".
                m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "N-PE", "(AutoISO®)");
                m_WiresPairs[1].PairFullName = new TextWithSubscripts("R", "L1-N", "(AutoISO®)");
                m_WiresPairs[2].PairFullName = new TextWithSubscripts("R", "L1-PE", "(AutoISO®)");
                m_WiresPairs[3].PairFullName = new TextWithSubscripts("R", "L1-L2", "(AutoISO®)");
                m_WiresPairs[4].PairFullName = new TextWithSubscripts("R", "L2-N", "(AutoISO®)");
                m_WiresPairs[5].PairFullName = new TextWithSubscripts("R", "L2-PE", "(AutoISO®)");
                m_WiresPairs[6].PairFullName = new TextWithSubscripts("R", "L1-L3", "(AutoISO®)");
                m_WiresPairs[7].PairFullName = new TextWithSubscripts("R", "L2-L3", "(AutoISO®)");
                m_WiresPairs[8].PairFullName = new TextWithSubscripts("R", "L3-N", "(AutoISO®)");
                m_WiresPairs[9].PairFullName = new TextWithSubscripts("R", "L3-PE", "(AutoISO®)");
            }
            else
            {
                // Here the header comes before "R", so this branch calls the three-argument
                // overload for short names and the four-argument one for full names.
                m_WiresPairs[0].PairName = new TextWithSubscripts(header, "R", "N-PE");
                m_WiresPairs[1].PairName = new TextWithSubscripts(header, "R", "L1-N");
                m_WiresPairs[2].PairName = new TextWithSubscripts(header, "R", "L1-PE");
                m_WiresPairs[3].PairName = new TextWithSubscripts(header, "R", "L1-L2");
                m_WiresPairs[4].PairName = new TextWithSubscripts(header, "R", "L2-N");
                m_WiresPairs[5].PairName = new TextWithSubscripts(header, "R", "L2-PE");
                m_WiresPairs[6].PairName = new TextWithSubscripts(header, "R", "L1-L3");
                m_WiresPairs[7].PairName = new TextWithSubscripts(header, "R", "L2-L3");
                m_WiresPairs[8].PairName = new TextWithSubscripts(header, "R", "L3-N");
                m_WiresPairs[9].PairName = new TextWithSubscripts(header, "R", "L3-PE");

                m_WiresPairs[0].PairFullName = new TextWithSubscripts(header, "R", "N-PE", "(AutoISO®)");
                m_WiresPairs[1].PairFullName = new TextWithSubscripts(header, "R", "L1-N", "(AutoISO®)");
                m_WiresPairs[2].PairFullName = new TextWithSubscripts(header, "R", "L1-PE", "(AutoISO®)");
                m_WiresPairs[3].PairFullName = new TextWithSubscripts(header, "R", "L1-L2", "(AutoISO®)");
                m_WiresPairs[4].PairFullName = new TextWithSubscripts(header, "R", "L2-N", "(AutoISO®)");
                m_WiresPairs[5].PairFullName = new TextWithSubscripts(header, "R", "L2-PE", "(AutoISO®)");
                m_WiresPairs[6].PairFullName = new TextWithSubscripts(header, "R", "L1-L3", "(AutoISO®)");
                m_WiresPairs[7].PairFullName = new TextWithSubscripts(header, "R", "L2-L3", "(AutoISO®)");
                m_WiresPairs[8].PairFullName = new TextWithSubscripts(header, "R", "L3-N", "(AutoISO®)");
                m_WiresPairs[9].PairFullName = new TextWithSubscripts(header, "R", "L3-PE", "(AutoISO®)");
            }
        }

        /// <summary>
        /// Getters index the same ten slots as the constructor; a slot holding a RisoWiresPair that
        /// is not a RisoWiresPairMIC10k1 throws InvalidCastException on read.
        /// </summary>
        public RisoWiresPairMIC10k1 N_PE { get { return (RisoWiresPairMIC10k1)m_WiresPairs[0]; } }
        public RisoWiresPairMIC10k1 L1_N { get { return (RisoWiresPairMIC10k1)m_WiresPairs[1]; } }
        public RisoWiresPairMIC10k1 L1_PE { get { return (RisoWiresPairMIC10k1)m_WiresPairs[2]; } }
        public RisoWiresPairMIC10k1 L1_L2 { get { return (RisoWiresPairMIC10k1)m_WiresPairs[3]; } }
        public RisoWiresPairMIC10k1 L2_N { get { return (RisoWiresPairMIC10k1)m_WiresPairs[4]; } }
        public RisoWiresPairMIC10k1 L2_PE { get { return (RisoWiresPairMIC10k1)m_WiresPairs[5]; } }
        public RisoWiresPairMIC10k1 L1_L3 { get { return (RisoWiresPairMIC10k1)m_WiresPairs[6]; } }
        public RisoWiresPairMIC10k1 L2_L3 { get { return (RisoWiresPairMIC10k1)m_WiresPairs[7]; } }
        public RisoWiresPairMIC10k1 L3_N { get { return (RisoWiresPairMIC10k1)m_WiresPairs[8]; } }
        public RisoWiresPairMIC10k1 L3_PE { get { return (RisoWiresPairMIC10k1)m_WiresPairs[9]; } }
    }
}
