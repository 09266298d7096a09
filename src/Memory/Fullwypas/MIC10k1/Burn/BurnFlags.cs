/*
 * Pairs a result ID, held by the RisoWiresPair base, with a read-only boolean that is set once at
 * construction.
 */
using Telbetor.Memory.Common.Riso;

namespace Telbetor.Memory.Fullwypas.MIC10k1.Burn
{
  class BurnFlags : RisoWiresPair
  {
    private bool m_PairFlag = false;

    public BurnFlags(bool flag, ResultID baseID)
      : base(baseID)
    {
      m_PairFlag = flag;
    }

    public bool PairFlag
    {
      get { return m_PairFlag; }
    }
  }
}
