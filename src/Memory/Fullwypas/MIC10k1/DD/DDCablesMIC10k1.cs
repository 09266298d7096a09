/*
 * Turns the first five DD values into measurements for the cable pairs L1-G, L2-G, L3-G, N-G and
 * PE-G, each exposed through a property with a fixed index.
 */
using Telbetor.Memory.Common.Riso;

namespace Telbetor.Memory.Fullwypas.MIC10k1.DD
{
  class DDCablesMIC10k1
  {
    private DDmeasurement[] m_ValuesDD;

    public DDCablesMIC10k1(float[] valuesDD)
    {
      // IDs are assigned consecutively from MIC10k1_DD_DDL1G, so index i gets that ID plus i; the
      // enum must keep the five cable IDs adjacent and in CableName order.
      ResultID resultID = ResultID.MIC10k1_DD_DDL1G;
      m_ValuesDD = new DDmeasurement[5];
      for (int i = 0; i < 5; i++)
      {
            float valueDD = valuesDD[i];
            ResultID id = resultID;
            resultID++;
            DDmeasurement DdMeasurement = new DDmeasurement(valueDD, id);
            DdMeasurement.PairName = new TextWithSubscripts(new string[] { "DD", PairNames.CableName(i) });
            DdMeasurement.PairFullName = new TextWithSubscripts(new string[] { "DD", PairNames.CableName(i), "(AutoISO®)" });
            m_ValuesDD[i] = DdMeasurement;
      }
    }

    public DDmeasurement L1_G
    {
        get { return m_ValuesDD[0]; }
    }

    public DDmeasurement L2_G
    {
        get { return m_ValuesDD[1]; }
    }

    public DDmeasurement L3_G
    {
        get { return m_ValuesDD[2]; }
    }

    public DDmeasurement N_G
    {
        get { return m_ValuesDD[3]; }
    }

    public DDmeasurement PE_G
    {
        get { return m_ValuesDD[4]; }
    }
  }
}
