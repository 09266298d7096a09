/*
 * Names the six wire pairs of a four-wire cable result and exposes them as typed properties by
 * fixed position. The constructor hands the pairs and a fixed result identifier to the base class.
 * It then gives each pair a short name and a full name ending in "(AutoISO®)", and the properties
 * later read the same slots.
 */
using Telbetor.Memory.Common;

namespace Telbetor.Memory.Fullwypas.MPI520.Riso
{
    internal class RisoCableISO4WiresMPI520 : RisoCableMPI520
    {
        /// <summary>
        /// The array passed in must yield at least six pairs at indexes 0 to 5, or the naming steps
        /// below fail.
        /// </summary>
        public RisoCableISO4WiresMPI520(RisoWiresPairMPI520[] wires) : base(wires, ResultID.MPI520_AUTOISO_RL1N_RISO)
        {
            m_WiresPairs[0].PairName = new TextWithSubscripts("R", "L1-N");
            m_WiresPairs[1].PairName = new TextWithSubscripts("R", "L2-N");
            m_WiresPairs[2].PairName = new TextWithSubscripts("R", "L3-N");
            m_WiresPairs[3].PairName = new TextWithSubscripts("R", "L1-L2");
            m_WiresPairs[4].PairName = new TextWithSubscripts("R", "L1-L3");
            m_WiresPairs[5].PairName = new TextWithSubscripts("R", "L2-L3");
            m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "L1-N", "(AutoISO®)");
            m_WiresPairs[1].PairFullName = new TextWithSubscripts("R", "L2-N", "(AutoISO®)");
            m_WiresPairs[2].PairFullName = new TextWithSubscripts("R", "L3-N", "(AutoISO®)");
            m_WiresPairs[3].PairFullName = new TextWithSubscripts("R", "L1-L2", "(AutoISO®)");
            m_WiresPairs[4].PairFullName = new TextWithSubscripts("R", "L1-L3", "(AutoISO®)");
            m_WiresPairs[5].PairFullName = new TextWithSubscripts("R", "L2-L3", "(AutoISO®)");
        }

        /// <summary>
        /// Each property casts its slot, so every stored pair must be a RisoWiresPairMPI520, or the
        /// getter throws InvalidCastException.
        /// </summary>
        public RisoWiresPairMPI520 L1_N => (RisoWiresPairMPI520)m_WiresPairs[0];
        public RisoWiresPairMPI520 L2_N => (RisoWiresPairMPI520)m_WiresPairs[1];
        public RisoWiresPairMPI520 L3_N => (RisoWiresPairMPI520)m_WiresPairs[2];
        public RisoWiresPairMPI520 L1_L2 => (RisoWiresPairMPI520)m_WiresPairs[3];
        public RisoWiresPairMPI520 L1_L3 => (RisoWiresPairMPI520)m_WiresPairs[4];
        public RisoWiresPairMPI520 L2_L3 => (RisoWiresPairMPI520)m_WiresPairs[5];
    }
}
