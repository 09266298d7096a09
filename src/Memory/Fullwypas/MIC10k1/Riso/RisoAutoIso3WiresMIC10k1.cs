/*
 * Gives three AutoISO wire pairs the display names N-PE, L1-N and L1-PE and exposes each one by
 * index as a typed property.
 */
#region Usings
#endregion

namespace Telbetor.Memory.Fullwypas.MIC10k1.Riso
{
    internal class RisoAutoIso3WiresMIC10k1 : RisoAutoISO
    {
        /// <summary>
        /// Each short name is R with a subscript, and each full name adds the suffix "(AutoISO®)".
        /// A non-empty header is placed first in both names; a null or empty header gives names
        /// without it. The order is N-PE at index 0, L1-N at 1 and L1-PE at 2, so m_WiresPairs must
        /// hold at least three entries in that order.
        /// </summary>
        public RisoAutoIso3WiresMIC10k1(RisoWiresPairMIC10k1[] wires, ResultID baseID, string header)
            : base(wires, baseID)
        {            
            if (string.IsNullOrEmpty(header))
            {
                m_WiresPairs[0].PairName = new TextWithSubscripts("R", "N-PE");
                m_WiresPairs[1].PairName = new TextWithSubscripts("R", "L1-N");
                m_WiresPairs[2].PairName = new TextWithSubscripts("R", "L1-PE");

                m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "N-PE", "(AutoISO®)");
                m_WiresPairs[1].PairFullName = new TextWithSubscripts("R", "L1-N", "(AutoISO®)");
                m_WiresPairs[2].PairFullName = new TextWithSubscripts("R", "L1-PE", "(AutoISO®)");
            } 
            else
            {
                m_WiresPairs[0].PairName = new TextWithSubscripts(header, "R", "N-PE");
                m_WiresPairs[1].PairName = new TextWithSubscripts(header, "R", "L1-N");
                m_WiresPairs[2].PairName = new TextWithSubscripts(header, "R", "L1-PE");

                m_WiresPairs[0].PairFullName = new TextWithSubscripts(header, "R", "N-PE", "(AutoISO®)");
                m_WiresPairs[1].PairFullName = new TextWithSubscripts(header, "R", "L1-N", "(AutoISO®)");
                m_WiresPairs[2].PairFullName = new TextWithSubscripts(header, "R", "L1-PE", "(AutoISO®)");
            }
        }

        /// <summary>
        /// Index 0 is the pair named N-PE in the constructor. The cast throws InvalidCastException
        /// if the entry is not a RisoWiresPairMIC10k1.
        /// </summary>
        public RisoWiresPairMIC10k1 N_PE
        {
            get
            {
                return (RisoWiresPairMIC10k1)m_WiresPairs[0];
            }
        }
        /// <summary>
        /// Index 1, the pair named L1-N; the same cast rule applies.
        /// </summary>
        public RisoWiresPairMIC10k1 L1_N
        {
            get
            {
                return (RisoWiresPairMIC10k1)m_WiresPairs[1];
            }
        }
        /// <summary>
        /// Index 2, the pair named L1-PE; the same cast rule applies.
        /// </summary>
        public RisoWiresPairMIC10k1 L1_PE
        {
            get
            {
                return (RisoWiresPairMIC10k1)m_WiresPairs[2];
            }
        }
    }
}
