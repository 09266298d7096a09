/*
 * Splits a 10-byte Rcont slot into three values, all read through BitConverter in host byte order.
 * It takes a 16-bit flags word at offset 0 and two single-precision floats at offsets 2 and 6. The
 * properties only expose the results.
 */
using System;

namespace Telbetor.Memory.MIC50XX.Rcont
{
    internal class MeasurementPoint
    {
        private ushort m_Flags;
        private float m_Resistance;
        private float m_LimitResistance;

        public MeasurementPoint(byte[] data)
        {
            // A null array, or any length other than 10, leaves all three values at zero instead
            // of throwing.
            if (data != null && data.Length == 10)
            {
                m_Flags = BitConverter.ToUInt16(data, 0);
                m_Resistance = BitConverter.ToSingle(data, 2);
                m_LimitResistance = BitConverter.ToSingle(data, 6);
            }
        }     

        public ushort Flags
        {
            get
            {
                return m_Flags;
            }
        }

        public float Resistance
        {
            get
            {
                return m_Resistance;
            }
        }

        public float LimitResistance
        {
            get
            {
                return m_LimitResistance;
            }
        }        
    }
}
