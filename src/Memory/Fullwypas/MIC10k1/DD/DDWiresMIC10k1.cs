/*
 * Turns the first ten DD values into measurements for the wire pairs listed by
 * PairNames.WiresName, and exposes each through a property indexed to match that list.
 */
using Telbetor.Memory.Common.Riso;

namespace Telbetor.Memory.Fullwypas.MIC10k1.DD
{
  class DDWiresMIC10k1
  {
    private DDmeasurement[] m_ValuesDD;

    public DDWiresMIC10k1(float[] valuesDD)
    {
      // IDs run consecutively from MIC10k1_DD_DDNPE: index 0 (N-PE) gets that ID and index 9
      // (L3-PE) gets it plus 9, so the enum order must match WiresName.
      ResultID resultID = ResultID.MIC10k1_DD_DDNPE;
      m_ValuesDD = new DDmeasurement[10];
      for (int i = 0; i < 10; i++)
      {
            float valueDD = valuesDD[i];
            ResultID id = resultID;
            resultID++;
            DDmeasurement DdMeasurement = new DDmeasurement(valueDD, id);
            DdMeasurement.PairName = new TextWithSubscripts(new string[] { "DD", PairNames.WiresName(i) });
            DdMeasurement.PairFullName = new TextWithSubscripts(new string[] { "DD", PairNames.WiresName(i), "(AutoISO®)" });
            m_ValuesDD[i] = DdMeasurement;
      }
    }

    public DDmeasurement N_PE
    {
        get { return m_ValuesDD[0]; }
    }

    public DDmeasurement L1_PE
    {
        get { return m_ValuesDD[1]; }
    }

    public DDmeasurement L1_N
    {
        get { return m_ValuesDD[2]; }
    }

    public DDmeasurement L2_N
    {
        get { return m_ValuesDD[3]; }
    }

    public DDmeasurement L3_N
    {
        get { return m_ValuesDD[4]; }
    }

    public DDmeasurement L1_L2
    {
        get { return m_ValuesDD[5]; }
    }

    public DDmeasurement L1_L3
    {
        get { return m_ValuesDD[6]; }
    }

    public DDmeasurement L2_L3
    {
        get { return m_ValuesDD[7]; }
    }

    /// <summary>
    /// L2-PE and L3-PE sit at indexes 8 and 9, after the line-to-line pairs, which follows
    /// WiresName rather than the position of L1_PE.
    /// </summary>
    public DDmeasurement L2_PE
    {
        get { return m_ValuesDD[8]; }
    }

    public DDmeasurement L3_PE
    {
        get { return m_ValuesDD[9]; }
    }

  }
}
