/*
 * Names the four wire pairs of a 4-wire AUTO-ISO cable measurement and exposes them as typed
 * properties. The base RisoCableMIC2510 receives the pairs and the MIC2510_AUTOISO_NPE_RISO result
 * ID. This constructor then sets short and full display names for each pair by its WireIndex
 * position.
 */
using System;

namespace Telbetor.Memory.MIC2510.Riso
{
    class RisoGroundedCableISO4WiresMIC2510 : RisoCableMIC2510
    {
        /// <summary>
        /// Positions of the pairs in m_WiresPairs. At least four pairs must be present, or indexing
        /// them fails.
        /// </summary>
        public enum WireIndex
        {
            AUTOISO_RL1E = 0,
            AUTOISO_RL2E = 1,
            AUTOISO_RL3E = 2,
            AUTOISO_RNE = 3
        }

        public RisoGroundedCableISO4WiresMIC2510(RisoWiresPairMIC2510[] wires, int resultsCountPerWiresPair)
            : base(wires, ResultID.MIC2510_AUTOISO_NPE_RISO, resultsCountPerWiresPair)
        {
            m_Name = "Cable 4-wire AUTO-ISO®";
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1E].PairName = new TextWithSubscripts("R", "L1-G");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2E].PairName = new TextWithSubscripts("R", "L2-G");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL3E].PairName = new TextWithSubscripts("R", "L3-G");
            m_WiresPairs[(int)WireIndex.AUTOISO_RNE].PairName = new TextWithSubscripts("R", "PEN-G");

            // Each full name carries the same subscript text as the short name plus an AutoISO
            // suffix.
            m_WiresPairs[(int)WireIndex.AUTOISO_RL1E].PairFullName = new TextWithSubscripts("R", "L1-G", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL2E].PairFullName = new TextWithSubscripts("R", "L2-G", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RL3E].PairFullName = new TextWithSubscripts("R", "L3-G", "(AutoISO®)");
            m_WiresPairs[(int)WireIndex.AUTOISO_RNE].PairFullName = new TextWithSubscripts("R", "PEN-G", "(AutoISO®)");
        }
        
        /// <summary>
        /// Each property casts the stored pair back to RisoWiresPairMIC2510. A pair of any other
        /// type would make the cast throw InvalidCastException.
        /// </summary>
        public RisoWiresPairMIC2510 L1_G
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL1E];
            }
        }

        public RisoWiresPairMIC2510 L2_G
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL2E];
            }
        }

        public RisoWiresPairMIC2510 L3_G
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RL3E];
            }
        }

        /// <summary>
        /// N_G returns the PEN-G pair stored at index AUTOISO_RNE.
        /// </summary>
        public RisoWiresPairMIC2510 N_G
        {
            get
            {
                return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RNE];
            }
        }
    }
}
