/*
 * Models a four-pair insulation-resistance cable for one meter family: the base class keeps the
 * wire pairs it is given, and the grounded subclass labels each slot and returns it through a
 * typed property. Slots 0 to 3 hold the L1, L2, L3 and PEN pairs against G, each with a short
 * label and an AutoISO® full label.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI525.Riso
{
  internal class RisoCableMPI525 : Common.Riso.RisoCable
  {
    /// <summary>
    /// Protected, so only subclasses build it; each subclass supplies its own base result ID, while
    /// the third base argument is the same fixed value for every caller.
    /// </summary>
    protected RisoCableMPI525(RisoWiresPairMPI525[] wires, ResultID baseID)
      : base(wires, baseID, 14)
    {
    }
  }

  internal class RisoGroundedCableISO4WiresMPI525 : RisoCableMPI525
  {
    public RisoGroundedCableISO4WiresMPI525(RisoWiresPairMPI525[] wires)
      : base(wires, ResultID.MPI525_AUTOISO_RNPE_RISO)
    {
      // The wires array needs at least four entries, or these indexed assignments throw.
      m_WiresPairs[0].PairName = new TextWithSubscripts("R", "L1-G");
      m_WiresPairs[1].PairName = new TextWithSubscripts("R", "L2-G");
      m_WiresPairs[2].PairName = new TextWithSubscripts("R", "L3-G");
      m_WiresPairs[3].PairName = new TextWithSubscripts("R", "PEN-G");
      m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "L1-G", "(AutoISO®)");
      m_WiresPairs[1].PairFullName = new TextWithSubscripts("R", "L2-G", "(AutoISO®)");
      m_WiresPairs[2].PairFullName = new TextWithSubscripts("R", "L3-G", "(AutoISO®)");
      m_WiresPairs[3].PairFullName = new TextWithSubscripts("R", "PEN-G", "(AutoISO®)");
    }

    public RisoWiresPairMPI525 L1_G
    {
      get
      {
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

    public RisoWiresPairMPI525 N_G
    {
      get
      {
        return (RisoWiresPairMPI525)m_WiresPairs[3];
      }
    }
  }
}
