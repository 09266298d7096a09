/*
 * Decodes one insulation-resistance wire pair from a raw block. The block holds four measurement
 * points (main, then T1, T2 and T3) followed by a 4-byte capacitance float. The constructor copies
 * each point's bytes into one reused buffer, reads the capacitance, and then derives the AB1 and
 * AB2 ratios from neighbouring time points. The instance properties only read these fields.
 */
using System;

namespace Telbetor.Memory.MIC30.Riso
{
  internal class RisoWiresPairMIC30 : Telbetor.Memory.Common.Riso.RisoWiresPair
  {
    public RisoWiresPairMIC30(byte[] data, ResultID baseID)
      : base(baseID)
    {
      m_MeasurementPoint = new MeasurementPointMIC30Riso[4];
      byte[] MPData = new byte[MeasurementPointMIC30Riso.DataSize];
      for (int i = 0; i < 4; ++i)
      {
        Array.Copy(data, i * MPData.Length, MPData, 0, MPData.Length);
        m_MeasurementPoint[i] = new MeasurementPointMIC30Riso(MPData);
      }
      m_Capacitance = BitConverter.ToSingle(data, m_CapacitanceOffset);
      // AB1 is T2 / T1 and is set only when both points hold data and T1 is positive, so 150 / 100
      // gives 1.5; otherwise it stays null. AB2 follows the same rule for T3 / T2.
      if (T1MeasurementPoint.Empty == false && T2MeasurementPoint.Empty == false && T1MeasurementPoint.Resistance > 0.0f)
      {
        m_AB1 = T2MeasurementPoint.Resistance / T1MeasurementPoint.Resistance;
      }
      if (T2MeasurementPoint.Empty == false && T3MeasurementPoint.Empty == false && T2MeasurementPoint.Resistance > 0.0f)
      {
        m_AB2 = T3MeasurementPoint.Resistance / T2MeasurementPoint.Resistance;
      }
    }

    /// <summary>
    /// A pair counts as empty when its main point is empty, whatever the T points hold.
    /// </summary>
    public bool Empty
    {
      get
      {
        return MainMeasurementPoint.Empty;
      }
    }

    public MeasurementPointMIC30Riso MainMeasurementPoint
    {
      get
      {
        return m_MeasurementPoint[0];
      }
    }
    public MeasurementPointMIC30Riso T1MeasurementPoint
    {
      get
      {
        return m_MeasurementPoint[1];
      }
    }
    public MeasurementPointMIC30Riso T2MeasurementPoint
    {
      get
      {
        return m_MeasurementPoint[2];
      }
    }
    public MeasurementPointMIC30Riso T3MeasurementPoint
    {
      get
      {
        return m_MeasurementPoint[3];
      }
    }

    public float Capacitance
    {
      get
      {
        return m_Capacitance;
      }
    }

    public float? AB1
    {
      get
      {
        return m_AB1;
      }
    }

    public float? AB2
    {
      get
      {
        return m_AB2;
      }
    }

    protected MeasurementPointMIC30Riso[] m_MeasurementPoint;
    protected float m_Capacitance;
    protected float? m_AB1;
    protected float? m_AB2;


    //--------------------------------
    //	Constants
    //--------------------------------

    public static int DataSize
    {
      get
      {
        return RisoWiresPairMIC30.m_DataSize;
      }
    }

    /// <summary>
    /// Static initializers run in textual order, so m_DataSize must stay declared before
    /// m_CapacitanceOffset. The capacitance offset then points at the last four bytes, four point
    /// sizes into the block.
    /// </summary>
    protected static int m_DataSize = 4 * MeasurementPointMIC30Riso.DataSize + 4;
    protected static int m_CapacitanceOffset = m_DataSize - 4;
  }

}
