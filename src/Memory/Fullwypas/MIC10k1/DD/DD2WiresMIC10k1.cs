/*
 * Wraps only valuesDD[0] as one DD measurement with ID MIC10k1_DD_DDISO, named from "DD" and
 * "DDISO"; an empty array throws.
 */
using Telbetor.Memory.Common.Riso;

namespace Telbetor.Memory.Fullwypas.MIC10k1.DD
{
  class DD2WiresMIC10k1
  {
    private DDmeasurement m_DD_ISO;

    public DD2WiresMIC10k1(float[] valuesDD)
    {
        m_DD_ISO = new DDmeasurement(valuesDD[0], ResultID.MIC10k1_DD_DDISO);
        m_DD_ISO.PairName = new TextWithSubscripts(new string[] { "DD", "DDISO" });
        m_DD_ISO.PairFullName = new TextWithSubscripts(new string[] { "DD", "DDISO" });
    }

    public DDmeasurement L_N
    {
        get { return m_DD_ISO; }
    }
  }
}
