/*
 * Labels the three pairs of a 3-wire AutoISO® insulation cable and returns each one through a
 * typed property. WireIndex fixes which slot of the base class's pair array holds L1-N, L1-PE and
 * N-PE, so the constructor and the properties agree on positions.
 */
using System;

namespace Telbetor.Memory.MIC2510.Riso
{
  internal class RisoCableISO3WiresMIC2510 : RisoCableMIC2510
  {
    public enum WireIndex
    {
      AUTOISO_RL1N = 0,
      AUTOISO_RL1PE = 1,
      AUTOISO_RNPE = 2
    }

    /// <summary>
    /// The wires array needs at least three entries. The L1-N result ID is passed as the base ID,
    /// and resultsCountPerWiresPair is forwarded unchanged.
    /// </summary>
    public RisoCableISO3WiresMIC2510(RisoWiresPairMIC2510[] wires, int resultsCountPerWiresPair)
      : base(wires, ResultID.MIC2510_AUTOISO_L1N_RISO, resultsCountPerWiresPair)
    {
      m_Name = "3-wire AUTO-ISO®";
      m_WiresPairs[(int)WireIndex.AUTOISO_RL1N].PairName = new TextWithSubscripts("R", "L1-N");
      m_WiresPairs[(int)WireIndex.AUTOISO_RL1PE].PairName = new TextWithSubscripts("R", "L1-PE");
      m_WiresPairs[(int)WireIndex.AUTOISO_RNPE].PairName = new TextWithSubscripts("R", "N-PE");
      m_WiresPairs[(int)WireIndex.AUTOISO_RL1N].PairFullName = new TextWithSubscripts("R", "L1-N", "(AutoISO®)");
      m_WiresPairs[(int)WireIndex.AUTOISO_RL1PE].PairFullName = new TextWithSubscripts("R", "L1-PE", "(AutoISO®)");
      m_WiresPairs[(int)WireIndex.AUTOISO_RNPE].PairFullName = new TextWithSubscripts("R", "N-PE", "(AutoISO®)");
    }

    public RisoWiresPairMIC2510 L1_N
    {
      get
      {
        // The cast expects the base array to hold the MIC2510 pair objects that were passed to the
        // constructor.
        return (RisoWiresPairMIC2510)m_WiresPairs[(int)RisoCableISO3WiresMIC2510.WireIndex.AUTOISO_RL1N];
      }
    }

    public RisoWiresPairMIC2510 L1_PE
    {
      get
      {
        return (RisoWiresPairMIC2510)m_WiresPairs[(int)RisoCableISO3WiresMIC2510.WireIndex.AUTOISO_RL1PE];
      }
    }

    public RisoWiresPairMIC2510 N_PE
    {
      get
      {
        return (RisoWiresPairMIC2510)m_WiresPairs[(int)RisoCableISO3WiresMIC2510.WireIndex.AUTOISO_RNPE];
      }
    }
  }

}
