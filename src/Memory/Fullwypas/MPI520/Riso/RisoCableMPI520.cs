/*
 * MPI520 cable layouts built on the shared RisoCable base. The protected constructor passes the
 * wire pairs, a base result ID and the constant 7 for every MPI520 cable. Subclasses fix the base
 * ID and label their pairs.
 */
using System;
using Telbetor.Memory.Common.Riso;

namespace Telbetor.Memory.Fullwypas.MPI520.Riso
{
    class RisoCableMPI520 : RisoCable
    {
        protected RisoCableMPI520(RisoWiresPairMPI520[] wires, ResultID baseID)
            : base(wires, baseID, 7)
        {
        }
    }

    class RisoCable2WiresMPI520 : RisoCableMPI520
    {
        public RisoCable2WiresMPI520(RisoWiresPairMPI520[] wires)
            : base(wires, ResultID.MPI520_RISO_RISO)
        {
            // The two-wire variant uses slot 0 only, so the base must hold at least one pair
            // there. It gives that pair the same short and full name: R with subscript ISO.
            m_WiresPairs[0].PairName = new TextWithSubscripts(new string[] { "R", "ISO" });
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new string[] { "R", "ISO" });
        }

        public RisoWiresPairMPI520 Pair
        {
            // The cast returns the base's stored pair as the MPI520 pair type.
            get { return (RisoWiresPairMPI520)m_WiresPairs[0]; }
        }
    }
}
