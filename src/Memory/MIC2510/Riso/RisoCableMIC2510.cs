/*
 * MIC2510 cables add a name and a typed view of the base class's wire-pair array. The five-wire
 * subclass passes MIC2510_AUTOISO_NPE_RISO as the base ID, so the base constructor numbers the
 * pairs first. It then sets the cable name and a short and a full subscripted label on each pair,
 * indexed by WireIndex. Named properties return each pair by that index.
 */
using System;

using Telbetor.Memory.Common.Riso;

namespace Telbetor.Memory.MIC2510.Riso
{
  internal class RisoCableMIC2510 : RisoCable
	{
	  protected string m_Name = string.Empty;
      /// <summary>
      /// Taking RisoWiresPairMIC2510[] here makes the stored array's runtime type match the cast in
      /// WiresPairs.
      /// </summary>
      protected RisoCableMIC2510(RisoWiresPairMIC2510[] wires, ResultID baseID, int resultsCountPerWiresPair) : base(wires, baseID, resultsCountPerWiresPair)
      {
      }

      public RisoWiresPairMIC2510[] WiresPairs
      {
        get
        {
          // The cast returns the same array object, not a copy, so changes through it reach
          // m_WiresPairs.
          return (RisoWiresPairMIC2510[])m_WiresPairs;
        }
      }

      public string Name
      {
        get
        {
          return m_Name;
        }
      }
	}

  internal class RisoGroundedCableISO5WiresMIC2510: RisoCableMIC2510
  {
    /// <summary>
    /// Indexes into m_WiresPairs. With the base numbering, L1-G gets the base ID and PE-G gets the
    /// base ID plus 4 × resultsCountPerWiresPair.
    /// </summary>
    public enum WireIndex
    {
      AUTOISO_RL1E             = 0,
      AUTOISO_RL2E             = 1,
      AUTOISO_RL3E             = 2,
      AUTOISO_RNE              = 3,
      AUTOISO_RPEE             = 4
    }
    
    /// <summary>
    /// Labels are written to indices 0–4, so the array needs at least five entries, and each of
    /// those must be non-null.
    /// </summary>
    public RisoGroundedCableISO5WiresMIC2510(RisoWiresPairMIC2510[] wires, int resultsCountPerWiresPair) : base(wires, ResultID.MIC2510_AUTOISO_NPE_RISO, resultsCountPerWiresPair)
    {
      m_Name = "Cable 5-wire AUTO-ISO®";
      m_WiresPairs[(int)WireIndex.AUTOISO_RL1E].PairName = new TextWithSubscripts("R", "L1-G");
      m_WiresPairs[(int)WireIndex.AUTOISO_RL2E].PairName = new TextWithSubscripts("R", "L2-G");
      m_WiresPairs[(int)WireIndex.AUTOISO_RL3E].PairName = new TextWithSubscripts("R", "L3-G");
      m_WiresPairs[(int)WireIndex.AUTOISO_RNE].PairName = new TextWithSubscripts("R", "N-G");
      m_WiresPairs[(int)WireIndex.AUTOISO_RPEE].PairName = new TextWithSubscripts("R", "PE-G");


      m_WiresPairs[(int)WireIndex.AUTOISO_RL1E].PairFullName = new TextWithSubscripts("R", "L1-G", "(AutoISO®)");
      m_WiresPairs[(int)WireIndex.AUTOISO_RL2E].PairFullName = new TextWithSubscripts("R", "L2-G", "(AutoISO®)");
      m_WiresPairs[(int)WireIndex.AUTOISO_RL3E].PairFullName = new TextWithSubscripts("R", "L3-G", "(AutoISO®)");
      m_WiresPairs[(int)WireIndex.AUTOISO_RNE].PairFullName = new TextWithSubscripts("R", "N-G", "(AutoISO®)");
      m_WiresPairs[(int)WireIndex.AUTOISO_RPEE].PairFullName = new TextWithSubscripts("R", "PE-G", "(AutoISO®)");
    }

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

    public RisoWiresPairMIC2510 N_G
    {
      get
      {
        return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RNE];
      }
    }

    public RisoWiresPairMIC2510 PE_G
    {
      get
      {
        return (RisoWiresPairMIC2510)m_WiresPairs[(int)WireIndex.AUTOISO_RPEE];
      }
    }
  }
}
