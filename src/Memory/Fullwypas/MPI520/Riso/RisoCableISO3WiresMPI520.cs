using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.Fullwypas.MPI520.Riso
{
	/// <summary>
	/// TN power grid
	/// </summary>
	internal class RisoCableISO3WiresMPI520 : RisoCableMPI520
	{
		/// <summary>
		/// creates a wire pairs for TN grid: NPEn and L1(x)PE. 
		/// </summary>
		/// <param name="wires">Array to be set. It should be RisoWiresPairMPI520[] array from CellResultSetMPI520 result set</param>
		public RisoCableISO3WiresMPI520(RisoWiresPairMPI520[] wires)
			:base(wires, ResultID.MPI520_AUTOISO_RNPE_RISO)
		{
			// NOTE: Order of adding is important !!
			m_WiresPairs[0].PairName = new TextWithSubscripts("R", "N-PE");
			// Index 1 is what L1_PE returns and index 2 is what L1_N returns, so each name must
			// stay on the index its accessor reads.
			m_WiresPairs[1].PairName = new TextWithSubscripts("R", "L1-PE");
			m_WiresPairs[2].PairName = new TextWithSubscripts("R", "L1-N");
			// Full names repeat the short labels with the (AutoISO®) suffix; keep indices 0 to 2
			// matching the short names above.
			m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "N-PE", "(AutoISO®)");
			m_WiresPairs[1].PairFullName = new TextWithSubscripts("R", "L1-PE", "(AutoISO®)");
			m_WiresPairs[2].PairFullName = new TextWithSubscripts("R", "L1-N", "(AutoISO®)");
		}

		/// <summary>
		/// Accesor for N-PE measurement wire pair
		/// </summary>
		public RisoWiresPairMPI520 N_PE { get { return (RisoWiresPairMPI520)m_WiresPairs[0]; } }
		/// <summary>
		/// Accesor for L1-PE measurement wire pair
		/// </summary>
		public RisoWiresPairMPI520 L1_PE { get { return (RisoWiresPairMPI520)m_WiresPairs[1]; } }
		/// <summary>
		/// Accesor for L1-N measurement wire pair
		/// </summary>
		public RisoWiresPairMPI520 L1_N { get { return (RisoWiresPairMPI520)m_WiresPairs[2]; } }
	}
}
