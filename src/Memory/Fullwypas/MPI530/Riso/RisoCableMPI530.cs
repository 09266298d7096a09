/*
 * Defines the MPI-530 insulation-resistance result types. RisoWiresPairMPI530 holds one measured
 * pair's resistance, test voltage and flags. The RisoCable subclasses wrap arrays of such pairs
 * for a two-wire test, the 3-, 4- and 5-wire AutoISO tests and two Unishuko layouts. Each cable
 * constructor passes the pair array, a base ResultID and a number to RisoCable, then labels the
 * pairs by index with TextWithSubscripts names. The typed properties cast m_WiresPairs entries
 * back to RisoWiresPairMPI530, so callers must pass arrays in the index order shown and long
 * enough to cover every labelled index.
 */
using Telbetor.Memory.Common.Riso;
using Telbetor.Memory.Fullwypas.MPI52X;

namespace Telbetor.Memory.Fullwypas.MPI530.Riso
{
    /// <summary>
    /// Dane o pomiarze pojedynczego Riso
    /// </summary>
    internal class RisoWiresPairMPI530 : RisoWiresPair
    {
        /// <summary>
        /// Converts the three decoded booleans into MPI52X enum values. NoiseType is set to null
        /// because this constructor takes no input for the kind of noise.
        /// </summary>
        public RisoWiresPairMPI530(float riso, float uiso, bool noise, bool limit, bool overflow)
        {
            this.Riso = riso;
            this.Uiso = uiso;
            this.Noise = noise ? NoiseMPI52X.NOISE : NoiseMPI52X.NO_NOISE;
            this.NoiseType = null;
            this.Limit = limit ? LimitMPI52X.LIMIT : LimitMPI52X.NO_LIMIT;
            this.Overflow = overflow ? OverflowMPI52X.OVERFLOW : OverflowMPI52X.NO_OVERFLOW;
        }
        
        /// <summary>
        /// Pomiar Riso
        /// </summary>
        public float Riso;
        /// <summary>
        /// Napięcie testowe Riso
        /// </summary>
        public float Uiso;
        /// <summary>
        /// Informacja o występowaniu szumu
        /// </summary>
        public NoiseMPI52X Noise;
        /// <summary>
        /// Informacja o rodzaju szumu
        /// </summary>
        public NoiseVoltageTypeMPI52X? NoiseType;
        /// <summary>
        /// Informacja o przekroczeniu zakresu dla napięcia testowego
        /// </summary>
        public LimitMPI52X Limit;
        /// <summary>
        /// Informacja o przekroczeniu zakresu pomiaru
        /// </summary>
        public OverflowMPI52X Overflow;
    }

    /// <summary>
    /// Pomiar Riso dwuprzewodowy
    /// </summary>
    internal class RisoCable2WiresMPI530 : RisoCable
    {
        /// <summary>
        /// The constructor writes m_WiresPairs[0], so an empty array throws during construction.
        /// </summary>
        public RisoWiresPairMPI530 Pair { get { return (RisoWiresPairMPI530)m_WiresPairs[0]; } }

        /// <summary>
        /// The third base argument is 6 here, while every other cable in this file passes 7.
        /// </summary>
        public RisoCable2WiresMPI530(RisoWiresPairMPI530[] wires) : base( wires, ResultID.MPI530_RISO_RISO, 6 )
        {
            // PairName and PairFullName are identical here. Only the AutoISO cables add an
            // "(AutoISO®)" part to the full name.
            m_WiresPairs[0].PairName = new TextWithSubscripts(new string[] { "R", "ISO" });
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new string[] { "R", "ISO" });
        }
    }

    /// <summary>
    /// Pomiar Riso AutoISO®
    /// </summary>
    internal class RisoCableAutoISO_MPI530 : RisoCable
    {
        /// <summary>
        /// Because this constructor is protected, only subclasses can create an instance. Each of
        /// the 3-, 4- and 5-wire subclasses fixes its own base ResultID and passes it in.
        /// </summary>
        protected RisoCableAutoISO_MPI530(RisoWiresPairMPI530[] wires, ResultID baseID) : base( wires, baseID, 7 )
        {
        }
    }

    /// <summary>
    /// Pomiar Riso trójprzewodowy Auto ISO®
    /// </summary>
    internal class RisoCableISO3WiresMPI530 : RisoCableAutoISO_MPI530
    {
        /// <summary>
        /// The properties map to fixed indexes: 0 is N-PE, 1 is L1-PE and 2 is L1-N. The array must
        /// be filled in that order.
        /// </summary>
        public RisoWiresPairMPI530 N_PE { get { return (RisoWiresPairMPI530)m_WiresPairs[0]; } }
        public RisoWiresPairMPI530 L1_PE { get { return (RisoWiresPairMPI530)m_WiresPairs[1]; } }
        public RisoWiresPairMPI530 L1_N { get { return (RisoWiresPairMPI530)m_WiresPairs[2]; } }

        /// <summary>
        /// The 3-wire and 5-wire cables share MPI530_AUTOISO_RNPE_RISO as base ID, matching their
        /// shared first pair, N-PE. The 4-wire cable starts with L1-N and uses
        /// MPI530_AUTOISO_RL1N_RISO.
        /// </summary>
        public RisoCableISO3WiresMPI530(RisoWiresPairMPI530[] wires) : base( wires, ResultID.MPI530_AUTOISO_RNPE_RISO )
        {
            m_WiresPairs[0].PairName = new TextWithSubscripts(new string[] { "R", "N-PE" });
            m_WiresPairs[1].PairName = new TextWithSubscripts(new string[] { "R", "L1-PE" });
            m_WiresPairs[2].PairName = new TextWithSubscripts(new string[] { "R", "L1-N" });
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new string[] { "R", "N-PE", "(AutoISO®)" });
            m_WiresPairs[1].PairFullName = new TextWithSubscripts(new string[] { "R", "L1-PE", "(AutoISO®)" });
            m_WiresPairs[2].PairFullName = new TextWithSubscripts(new string[] { "R", "L1-N", "(AutoISO®)" });
        }
    }

    /// <summary>
    /// Pomiar Riso czteroprzewodowy Auto ISO®
    /// </summary>
    internal class RisoCableISO4WiresMPI530 : RisoCableAutoISO_MPI530
    {
        /// <summary>
        /// The 4-wire layout has no PE pair: indexes 0 to 2 are phase-to-neutral and 3 to 5 are
        /// phase-to-phase, six entries in all.
        /// </summary>
        public RisoWiresPairMPI530 L1_N { get { return (RisoWiresPairMPI530)m_WiresPairs[0]; } }
        public RisoWiresPairMPI530 L2_N { get { return (RisoWiresPairMPI530)m_WiresPairs[1]; } }
        public RisoWiresPairMPI530 L3_N { get { return (RisoWiresPairMPI530)m_WiresPairs[2]; } }
        public RisoWiresPairMPI530 L1_L2 { get { return (RisoWiresPairMPI530)m_WiresPairs[3]; } }
        public RisoWiresPairMPI530 L1_L3 { get { return (RisoWiresPairMPI530)m_WiresPairs[4]; } }
        public RisoWiresPairMPI530 L2_L3 { get { return (RisoWiresPairMPI530)m_WiresPairs[5]; } }

        public RisoCableISO4WiresMPI530(RisoWiresPairMPI530[] wires) : base( wires, ResultID.MPI530_AUTOISO_RL1N_RISO )
        {
            m_WiresPairs[0].PairName = new TextWithSubscripts(new string[] { "R", "L1-N" });
            m_WiresPairs[1].PairName = new TextWithSubscripts(new string[] { "R", "L2-N" });
            m_WiresPairs[2].PairName = new TextWithSubscripts(new string[] { "R", "L3-N" });
            m_WiresPairs[3].PairName = new TextWithSubscripts(new string[] { "R", "L1-L2" });
            m_WiresPairs[4].PairName = new TextWithSubscripts(new string[] { "R", "L1-L3" });
            m_WiresPairs[5].PairName = new TextWithSubscripts(new string[] { "R", "L2-L3" });
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new string[] { "R", "L1-N", "(AutoISO®)" });
            m_WiresPairs[1].PairFullName = new TextWithSubscripts(new string[] { "R", "L2-N", "(AutoISO®)" });
            m_WiresPairs[2].PairFullName = new TextWithSubscripts(new string[] { "R", "L3-N", "(AutoISO®)" });
            m_WiresPairs[3].PairFullName = new TextWithSubscripts(new string[] { "R", "L1-L2", "(AutoISO®)" });
            m_WiresPairs[4].PairFullName = new TextWithSubscripts(new string[] { "R", "L1-L3", "(AutoISO®)" });
            m_WiresPairs[5].PairFullName = new TextWithSubscripts(new string[] { "R", "L2-L3", "(AutoISO®)" });
        }
    }

    /// <summary>
    /// Pomiar Riso pięcioprzewodowy Auto ISO®
    /// </summary>
    internal class RisoCableISO5WiresMPI530 : RisoCableAutoISO_MPI530
    {
        /// <summary>
        /// Indexes 0 to 2 repeat the 3-wire order. Then come L2-N and L3-N, the three
        /// phase-to-phase pairs and, last, L2-PE and L3-PE at 8 and 9.
        /// </summary>
        public RisoWiresPairMPI530 N_PE { get { return (RisoWiresPairMPI530)m_WiresPairs[0]; } }
        public RisoWiresPairMPI530 L1_PE { get { return (RisoWiresPairMPI530)m_WiresPairs[1]; } }
        public RisoWiresPairMPI530 L1_N { get { return (RisoWiresPairMPI530)m_WiresPairs[2]; } }
        public RisoWiresPairMPI530 L2_N { get { return (RisoWiresPairMPI530)m_WiresPairs[3]; } }
        public RisoWiresPairMPI530 L3_N { get { return (RisoWiresPairMPI530)m_WiresPairs[4]; } }
        public RisoWiresPairMPI530 L1_L2 { get { return (RisoWiresPairMPI530)m_WiresPairs[5]; } }
        public RisoWiresPairMPI530 L1_L3 { get { return (RisoWiresPairMPI530)m_WiresPairs[6]; } }
        public RisoWiresPairMPI530 L2_L3 { get { return (RisoWiresPairMPI530)m_WiresPairs[7]; } }
        public RisoWiresPairMPI530 L2_PE { get { return (RisoWiresPairMPI530)m_WiresPairs[8]; } }
        public RisoWiresPairMPI530 L3_PE { get { return (RisoWiresPairMPI530)m_WiresPairs[9]; } }

        /// <summary>
        /// Ten pairs are labelled, so an array with fewer than ten entries throws here.
        /// </summary>
        public RisoCableISO5WiresMPI530(RisoWiresPairMPI530[] wires) : base( wires, ResultID.MPI530_AUTOISO_RNPE_RISO )
        {
            m_WiresPairs[0].PairName = new TextWithSubscripts(new string[] { "R", "N-PE" });
            m_WiresPairs[1].PairName = new TextWithSubscripts(new string[] { "R", "L1-PE" });
            m_WiresPairs[2].PairName = new TextWithSubscripts(new string[] { "R", "L1-N" });
            m_WiresPairs[3].PairName = new TextWithSubscripts(new string[] { "R", "L2-N" });
            m_WiresPairs[4].PairName = new TextWithSubscripts(new string[] { "R", "L3-N" });
            m_WiresPairs[5].PairName = new TextWithSubscripts(new string[] { "R", "L1-L2" });
            m_WiresPairs[6].PairName = new TextWithSubscripts(new string[] { "R", "L1-L3" });
            m_WiresPairs[7].PairName = new TextWithSubscripts(new string[] { "R", "L2-L3" });
            m_WiresPairs[8].PairName = new TextWithSubscripts(new string[] { "R", "L2-PE" });
            m_WiresPairs[9].PairName = new TextWithSubscripts(new string[] { "R", "L3-PE" });
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new string[] { "R", "N-PE", "(AutoISO®)" });
            m_WiresPairs[1].PairFullName = new TextWithSubscripts(new string[] { "R", "L1-PE", "(AutoISO®)" });
            m_WiresPairs[2].PairFullName = new TextWithSubscripts(new string[] { "R", "L1-N", "(AutoISO®)" });
            m_WiresPairs[3].PairFullName = new TextWithSubscripts(new string[] { "R", "L2-N", "(AutoISO®)" });
            m_WiresPairs[4].PairFullName = new TextWithSubscripts(new string[] { "R", "L3-N", "(AutoISO®)" });
            m_WiresPairs[5].PairFullName = new TextWithSubscripts(new string[] { "R", "L1-L2", "(AutoISO®)" });
            m_WiresPairs[6].PairFullName = new TextWithSubscripts(new string[] { "R", "L1-L3", "(AutoISO®)" });
            m_WiresPairs[7].PairFullName = new TextWithSubscripts(new string[] { "R", "L2-L3", "(AutoISO®)" });
            m_WiresPairs[8].PairFullName = new TextWithSubscripts(new string[] { "R", "L2-PE", "(AutoISO®)" });
            m_WiresPairs[9].PairFullName = new TextWithSubscripts(new string[] { "R", "L3-PE", "(AutoISO®)" });
        }
    }

    /// <summary>
    /// Klasa pomiaru SPE
    /// </summary>
    internal class RisoCableUnishukoMPI530 : RisoCable
    {
        /// <summary>
        /// Same index order as the 3-wire AutoISO cable (N-PE, L-PE, L-N), but labelled with L
        /// instead of L1 and without the AutoISO suffix.
        /// </summary>
        public RisoWiresPairMPI530 N_PE { get { return (RisoWiresPairMPI530)m_WiresPairs[0]; } }
        public RisoWiresPairMPI530 L_PE { get { return (RisoWiresPairMPI530)m_WiresPairs[1]; } }
        public RisoWiresPairMPI530 L_N { get { return (RisoWiresPairMPI530)m_WiresPairs[2]; } }

        /// <summary>
        /// Unlike the other cables, the base ResultID comes from the caller, so the caller decides
        /// which result IDs this layout maps to.
        /// </summary>
        public RisoCableUnishukoMPI530(RisoWiresPairMPI530[] wires, ResultID baseID) : base( wires, baseID, 7 )
        {
            m_WiresPairs[0].PairName = new TextWithSubscripts(new string[] { "R", "N-PE" });
            m_WiresPairs[1].PairName = new TextWithSubscripts(new string[] { "R", "L-PE" });
            m_WiresPairs[2].PairName = new TextWithSubscripts(new string[] { "R", "L-N" });
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new string[] { "R", "N-PE" });
            m_WiresPairs[1].PairFullName = new TextWithSubscripts(new string[] { "R", "L-PE" });
            m_WiresPairs[2].PairFullName = new TextWithSubscripts(new string[] { "R", "L-N" });
        }
    }

    /// <summary>
    /// Single-pair Unishuko result labelled LN-PE in both the short and the full name.
    /// </summary>
    internal class RisoCableUnishuko_LN_PE_MPI530 : RisoCable
    {
        public RisoWiresPairMPI530 LN_PE
        {
            get { return (RisoWiresPairMPI530)m_WiresPairs[0]; }
        }

        /// <summary>
        /// Wraps the one pair into a one-element array itself, so callers pass a single pair, and
        /// always uses MPI530_UNISHUKO_LNPE_RISO as base ID.
        /// </summary>
        public RisoCableUnishuko_LN_PE_MPI530(RisoWiresPairMPI530 wire) : base(new RisoWiresPairMPI530[] { wire }, ResultID.MPI530_UNISHUKO_LNPE_RISO, 7)
        {
            m_WiresPairs[0].PairName = new TextWithSubscripts(new string[] { "R", "LN-PE" });
            m_WiresPairs[0].PairFullName = new TextWithSubscripts(new string[] { "R", "LN-PE" });
        }
    }
}
