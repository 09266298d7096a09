/*
 * Gives three AutoISO wire pairs the display names L1-G, L2-G and L3-G and exposes each one by
 * index as a typed property.
 */
#region Usings
#endregion

namespace Telbetor.Memory.Fullwypas.MIC10k1.Riso
{
    internal class RisoAutoIso3CablesMIC10k1 : RisoAutoISO
    {
        /// <summary>
        /// Each short name is R with a subscript, and each full name adds the suffix "(AutoISO®)".
        /// A non-empty header is placed first in both names; a null or empty header gives names
        /// without it. m_WiresPairs must hold at least three entries, or the indexing throws.
        /// </summary>
        public RisoAutoIso3CablesMIC10k1(RisoWiresPairMIC10k1[] wires, ResultID baseID, string header)
            : base(wires, baseID)
        {
            if (string.IsNullOrEmpty(header))
            {
                m_WiresPairs[0].PairName = new TextWithSubscripts("R", "L1-G");
                m_WiresPairs[1].PairName = new TextWithSubscripts("R", "L2-G");
                m_WiresPairs[2].PairName = new TextWithSubscripts("R", "L3-G");

                m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "L1-G", "(AutoISO®)");
                m_WiresPairs[1].PairFullName = new TextWithSubscripts("R", "L2-G", "(AutoISO®)");
                m_WiresPairs[2].PairFullName = new TextWithSubscripts("R", "L3-G", "(AutoISO®)");
            }
            else
            {
                m_WiresPairs[0].PairName = new TextWithSubscripts(header, "R", "L1-G");
                m_WiresPairs[1].PairName = new TextWithSubscripts(header, "R", "L2-G");
                m_WiresPairs[2].PairName = new TextWithSubscripts(header, "R", "L3-G");

                m_WiresPairs[0].PairFullName = new TextWithSubscripts(header, "R", "L1-G", "(AutoISO®)");
                m_WiresPairs[1].PairFullName = new TextWithSubscripts(header, "R", "L2-G", "(AutoISO®)");
                m_WiresPairs[2].PairFullName = new TextWithSubscripts(header, "R", "L3-G", "(AutoISO®)");
            }
        }

        /// <summary>
        /// Index 0 is the pair named L1-G in the constructor. The cast throws InvalidCastException
        /// if the entry is not a RisoWiresPairMIC10k1.
        /// </summary>
        public RisoWiresPairMIC10k1 L1_G 
        { 
            get 
            { 
                return (RisoWiresPairMIC10k1)m_WiresPairs[0]; 
            } 
        }
        /// <summary>
        /// Index 1, the pair named L2-G; the same cast rule applies.
        /// </summary>
        public RisoWiresPairMIC10k1 L2_G
        {
            get
            {
                return (RisoWiresPairMIC10k1)m_WiresPairs[1];
            }
        }
        /// <summary>
        /// Index 2, the pair named L3-G; the same cast rule applies.
        /// </summary>
        public RisoWiresPairMIC10k1 L3_G
        {
            get
            {
                return (RisoWiresPairMIC10k1)m_WiresPairs[2];
            }
        }
    }
}
