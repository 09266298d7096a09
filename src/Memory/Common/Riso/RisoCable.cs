/*
 * Holds a cable's wire pairs and gives each non-null pair a BaseID spaced by the per-pair ID
 * count, so base B with a count of 3 gives pair 2 the ID B+6.
 */
using System;

namespace Telbetor.Memory.Common.Riso
{
  internal abstract class RisoCable 
  {
	  protected RisoWiresPair[] m_WiresPairs;

	  public RisoCable(RisoWiresPair[] wires, ResultID baseID, int wiresPairIDsCount)
	  {
		  m_WiresPairs = wires;

		  for (int i = 0; i < m_WiresPairs.Length; i++)
		  {
			  if (m_WiresPairs[i] != null)
				  m_WiresPairs[i].BaseID = (ResultID)((int)baseID + i * wiresPairIDsCount);
		  }
	  }

  }
}
