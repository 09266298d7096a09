/*
 * Labels and exposes the ten wire-pair results of a five-wire AutoISO insulation measurement:
 * every pairing among L1, L2, L3, N and PE. The WireIndex enum fixes the position of each pair in
 * m_WiresPairs. Both the constructor, which sets names, and the properties, which return typed
 * pairs, index through it. The array held by the base class must therefore contain at least ten
 * pairs in the enum's order. The constructor passes the first pair's result ID and the per-pair
 * result count on to the base class.
 */
using System;
namespace Telbetor.Memory.MIC2510.Riso
{
    class RisoCableISO5WiresMIC2510 : RisoCableMIC2510
    {
        #region Declarations

        /// <summary>
        /// Positions 0 to 9 of the pair array. Phase-to-phase pairs come first, then each phase to
        /// N, then each phase to PE, and N-PE last. Reordering these values changes which stored
        /// result each label and property refers to.
        /// </summary>
        public enum WireIndex
        {
            AUTOISO_RL1L2 = 0,
            AUTOISO_RL1L3 = 1,
            AUTOISO_RL2L3 = 2,
            AUTOISO_RL1N = 3,
            AUTOISO_RL2N = 4,
            AUTOISO_RL3N = 5,
            AUTOISO_RL1PE = 6,
            AUTOISO_RL2PE = 7,
            AUTOISO_RL3PE = 8,
            AUTOISO_RNPE = 9
        };
        #endregion

        #region Constructors
        /// <summary>
        /// resultsCountPerWiresPair is forwarded unchanged to the base class. Its meaning is set
        /// there.
        /// </summary>
        public RisoCableISO5WiresMIC2510(RisoWiresPairMIC2510[] wires, int resultsCountPerWiresPair) :
            base(wires, ResultID.MIC2510_AUTOISO_L1L2_RISO, resultsCountPerWiresPair)
        {
            /* Set properties */
            m_Name = "5-wire AUTO-ISO®";
            // The short label for each pair is "R" with the conductor pair as subscript, matching
            // the enum name at the same index.
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1L2].PairName = new TextWithSubscripts("R", "L1-L2");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1L3].PairName = new TextWithSubscripts("R", "L1-L3");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2L3].PairName = new TextWithSubscripts("R", "L2-L3");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1N].PairName = new TextWithSubscripts("R", "L1-N");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2N].PairName = new TextWithSubscripts("R", "L2-N");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL3N].PairName = new TextWithSubscripts("R", "L3-N");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1PE].PairName = new TextWithSubscripts("R", "L1-PE");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2PE].PairName = new TextWithSubscripts("R", "L2-PE");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL3PE].PairName = new TextWithSubscripts("R", "L3-PE");
            m_WiresPairs[(int)WireIndex.AUTOISO_RNPE].PairName = new TextWithSubscripts("R", "N-PE");

            // Full labels repeat the same subscripts with an "(AutoISO®)" suffix, so the two name
            // sets stay aligned index by index.
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1L2].PairFullName = new TextWithSubscripts("R", "L1-L2", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1L3].PairFullName = new TextWithSubscripts("R", "L1-L3", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2L3].PairFullName = new TextWithSubscripts("R", "L2-L3", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1N].PairFullName = new TextWithSubscripts("R", "L1-N", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2N].PairFullName = new TextWithSubscripts("R", "L2-N", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL3N].PairFullName = new TextWithSubscripts("R", "L3-N", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1PE].PairFullName = new TextWithSubscripts("R", "L1-PE", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2PE].PairFullName = new TextWithSubscripts("R", "L2-PE", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL3PE].PairFullName = new TextWithSubscripts("R", "L3-PE", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RNPE].PairFullName = new TextWithSubscripts("R", "N-PE", "(AutoISO®)");
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Each property casts one fixed entry to RisoWiresPairMIC2510. The cast throws if that
        /// entry has another type.
        /// </summary>
        public RisoWiresPairMIC2510 L1_L2
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL1L2];
            }
        }
        public RisoWiresPairMIC2510 L1_L3
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL1L3];
            }
        }
        public RisoWiresPairMIC2510 L2_L3
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL2L3];
            }
        }
        /// <summary>
        /// The phase-to-neutral accessors cover indices 3 to 5.
        /// </summary>
        public RisoWiresPairMIC2510 L1_N
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL1N];
            }
        }
        public RisoWiresPairMIC2510 L2_N
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL2N];
            }
        }
        public RisoWiresPairMIC2510 L3_N
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL3N];
            }
        }
        /// <summary>
        /// The phase-to-PE accessors cover indices 6 to 8.
        /// </summary>
        public RisoWiresPairMIC2510 L1_PE
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL1PE];
            }
        }
        public RisoWiresPairMIC2510 L2_PE
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL2PE];
            }
        }
        public RisoWiresPairMIC2510 L3_PE
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL3PE];
            }
        }
        /// <summary>
        /// N-PE is index 9, the last entry, so fewer than ten pairs makes this getter fail.
        /// </summary>
        public RisoWiresPairMIC2510 N_PE
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RNPE];
            }
        }
        #endregion
    }
}
