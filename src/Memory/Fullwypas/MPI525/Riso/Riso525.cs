namespace Telbetor.Memory.Fullwypas.MPI525.Riso
{
	/// <summary>
	/// Расширенная модификация набора результатов сопротивления изоляции для МПИ-520/1.
	/// Содержит 10 пар типа 'L1-N', 'L1-PE', 'N-PE', 'L2-N', 'L3-N', 'L1-L2', 'L1-L3', 
	/// 'L2-L3', 'L2-PE', 'L3-PE'.
	/// </summary>_____________________________________________________________
	internal class RisoCableISO5WiresMPI525 : RisoCableMPI525
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>_____________________________________________________________
		/// <param name="wires">Массив результатов измерений сопротивления изоляции для разных пар проводов.</param>
		public RisoCableISO5WiresMPI525(RisoWiresPairMPI525[] wires)
			: base(wires, ResultID.MPI525_AUTOISO_RNPE_RISO)
		{
			// Indexes 0 to 9 fix the pair order. The caller must pass at least 10 pairs in this
			// order, or this throws. The properties below read the same indexes, so all three
			// lists must change together.
			m_WiresPairs[0].PairName = new TextWithSubscripts("R", "L1-N");
			m_WiresPairs[1].PairName = new TextWithSubscripts("R", "L1-PE");
			m_WiresPairs[2].PairName = new TextWithSubscripts("R", "N-PE");
			m_WiresPairs[3].PairName = new TextWithSubscripts("R", "L2-N");
			m_WiresPairs[4].PairName = new TextWithSubscripts("R", "L3-N");
			m_WiresPairs[5].PairName = new TextWithSubscripts("R", "L1-L2");
			m_WiresPairs[6].PairName = new TextWithSubscripts("R", "L1-L3");
			m_WiresPairs[7].PairName = new TextWithSubscripts("R", "L2-L3");
			m_WiresPairs[8].PairName = new TextWithSubscripts("R", "L2-PE");
			m_WiresPairs[9].PairName = new TextWithSubscripts("R", "L3-PE");

			// The full name is the short name plus the AutoISO marker. Keep each index in step
			// with the short name above.
			m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "L1-N", "(AutoISO®)");
			m_WiresPairs[1].PairFullName = new TextWithSubscripts("R", "L1-PE", "(AutoISO®)");
			m_WiresPairs[2].PairFullName = new TextWithSubscripts("R", "N-PE", "(AutoISO®)");
			m_WiresPairs[3].PairFullName = new TextWithSubscripts("R", "L2-N", "(AutoISO®)");
			m_WiresPairs[4].PairFullName = new TextWithSubscripts("R", "L3-N", "(AutoISO®)");
			m_WiresPairs[5].PairFullName = new TextWithSubscripts("R", "L1-L2", "(AutoISO®)");
			m_WiresPairs[6].PairFullName = new TextWithSubscripts("R", "L1-L3", "(AutoISO®)");
			m_WiresPairs[7].PairFullName = new TextWithSubscripts("R", "L2-L3", "(AutoISO®)");
			m_WiresPairs[8].PairFullName = new TextWithSubscripts("R", "L2-PE", "(AutoISO®)");
			m_WiresPairs[9].PairFullName = new TextWithSubscripts("R", "L3-PE", "(AutoISO®)");
		}

		/// <summary>
		/// Сопротивление изоляции между фазой 'L1' и 'N'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L1_N { get { return (RisoWiresPairMPI525)m_WiresPairs[0]; } }

		/// <summary>
		/// Сопротивление изоляции между фазой 'L1' и 'PE'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L1_PE { get { return (RisoWiresPairMPI525)m_WiresPairs[1]; } }

		/// <summary>
		/// Сопротивление изоляции между 'N' и 'PE'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 N_PE { get { return (RisoWiresPairMPI525)m_WiresPairs[2]; } }

		/// <summary>
		/// Сопротивление изоляции между 'L2' и 'N'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L2_N { get { return (RisoWiresPairMPI525)m_WiresPairs[3]; } }

		/// <summary>
		/// Сопротивление изоляции между 'L3' и 'N'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L3_N { get { return (RisoWiresPairMPI525)m_WiresPairs[4]; } }

		/// <summary>
		/// Сопротивление изоляции между 'L1' и 'L2'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L1_L2 { get { return (RisoWiresPairMPI525)m_WiresPairs[5]; } }

		/// <summary>
		/// Сопротивление изоляции между 'L1' и 'L3'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L1_L3 { get { return (RisoWiresPairMPI525)m_WiresPairs[6]; } }

		/// <summary>
		/// Сопротивление изоляции между 'L2' и 'L3'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L2_L3 { get { return (RisoWiresPairMPI525)m_WiresPairs[7]; } }

		/// <summary>
		/// Сопротивление изоляции между 'L2' и 'PE'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L2_PE { get { return (RisoWiresPairMPI525)m_WiresPairs[8]; } }

		/// <summary>
		/// Сопротивление изоляции между 'L3' и 'PE'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L3_PE { get { return (RisoWiresPairMPI525)m_WiresPairs[9]; } }
	}

	/// <summary>
	/// Расширенная модификация набора результатов сопротивления изоляции для МПИ-520/1.
	/// Содержит 3 пары типа 'L1-N', 'L1-PE', 'N-PE'.
	/// </summary>_____________________________________________________________
	internal class RisoCableISO3WiresMPI525 : RisoCableMPI525
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>_____________________________________________________________
		/// <param name="wires">Массив результатов измерений сопротивления изоляции для разных пар проводов.</param>
		public RisoCableISO3WiresMPI525(RisoWiresPairMPI525[] wires)
			: base(wires, ResultID.MPI525_AUTOISO_RNPE_RISO)
		{
			// This variant names only the first three pairs, so the array needs at least 3
			// entries. It passes the same result id as the 10-pair variant, so the two differ only
			// in how many pairs are named.
			m_WiresPairs[0].PairName = new TextWithSubscripts("R", "L1-N");
			m_WiresPairs[1].PairName = new TextWithSubscripts("R", "L1-PE");
			m_WiresPairs[2].PairName = new TextWithSubscripts("R", "N-PE");

			// The full names must stay index-aligned with the short names above and with the
			// properties below.
			m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "L1-N", "(AutoISO®)");
			m_WiresPairs[1].PairFullName = new TextWithSubscripts("R", "L1-PE", "(AutoISO®)");
			m_WiresPairs[2].PairFullName = new TextWithSubscripts("R", "N-PE", "(AutoISO®)");
		}

		/// <summary>
		/// Сопротивление изоляции между 'L1' и 'N'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L1_N { get { return (RisoWiresPairMPI525)m_WiresPairs[0]; } }

		/// <summary>
		/// Сопротивление изоляции между 'L1' и 'PE'.
		/// </summary>_____________________________________________________________
		public RisoWiresPairMPI525 L1_PE { get { return (RisoWiresPairMPI525)m_WiresPairs[1]; } }

		/// <summary>
		/// Сопротивление изоляции между 'N' и 'PE'.
		/// </summary>
		public RisoWiresPairMPI525 N_PE { get { return (RisoWiresPairMPI525)m_WiresPairs[2]; } }
	}
}
