/*
 * Labels and exposes the three wire-pair results of a grounded three-wire AutoISO insulation
 * measurement. The constructor passes the array and a result ID to the base class, then names
 * entries 0 to 2 of m_WiresPairs. If m_WiresPairs has fewer than three entries, construction fails
 * on indexing. Each property returns one fixed entry, cast to RisoWiresPairMPI525.
 */
using System;
namespace Telbetor.Memory.Fullwypas.MPI525.Riso
{
    class RisoGroundedCableISO3WiresMPI525 : RisoCableMPI525
    {
        #region Constructors
        public RisoGroundedCableISO3WiresMPI525(RisoWiresPairMPI525[] wires) :
            base(wires, ResultID.MPI525_AUTOISO_RNPE_RISO)
        {
            // The short names are the "R" symbol with the pair as subscript. The full names below
            // add an "(AutoISO®)" suffix.
            m_WiresPairs[0].PairName = new TextWithSubscripts("R", "L1-G");
            m_WiresPairs[1].PairName = new TextWithSubscripts("R", "L2-G");
            m_WiresPairs[2].PairName = new TextWithSubscripts("R", "L3-G");

            m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "L1-G", "(AutoISO®)");
            m_WiresPairs[1].PairFullName = new TextWithSubscripts("R", "L2-G", "(AutoISO®)");
            m_WiresPairs[2].PairFullName = new TextWithSubscripts("R", "L3-G", "(AutoISO®)");
        }
        #endregion

        #region Public Properties
        public RisoWiresPairMPI525 L1_G
        {
            get
            {
                // The cast throws if the entry at this index is not a RisoWiresPairMPI525.
                return (RisoWiresPairMPI525)m_WiresPairs[0];
            }
        }
        public RisoWiresPairMPI525 L2_G
        {
            get
            {
                return (RisoWiresPairMPI525)m_WiresPairs[1];
            }
        }
        public RisoWiresPairMPI525 L3_G
        {
            get
            {
                return (RisoWiresPairMPI525)m_WiresPairs[2];
            }
        }

        #endregion
    }
}
