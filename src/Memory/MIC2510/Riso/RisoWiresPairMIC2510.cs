/*
 * Decodes one MIC2510 insulation result for a wire pair from a byte block holding four floats, a
 * 16-bit time word and three measurement points, t1 to t3. From the points' resistances it derives
 * two ratios, AB1 and AB2. The time word's state is exposed through read-only properties.
 */
using System;
using Telbetor.Memory.Common.Riso;
namespace Telbetor.Memory.MIC2510.Riso
{
    class RisoWiresPairMIC2510 : RisoWiresPair
    {
        /// <summary>
        /// Byte position just after the four floats (bytes 0-15) and the 16-bit time word (bytes
        /// 16-17).
        /// </summary>
        protected const int FirstMeasurementPointDataOffset = 18;

        public float Uiso = 0;
        public float Riso = 0;
        public float IL = 0;
        public float Capacitance = 0;
        public MeasurementPoint MeasurementPoint_t1;
        public MeasurementPoint MeasurementPoint_t2;
        public MeasurementPoint MeasurementPoint_t3;
        
        protected float? m_AB1 = null;
        protected float? m_AB2 = null;

        protected TimePoint m_TimePoint;

        public RisoWiresPairMIC2510(byte[] data, ResultID baseID)
            : base(baseID)
        {
            Uiso = BitConverter.ToSingle(data, 0);
            Riso = BitConverter.ToSingle(data, 4);
            IL = BitConverter.ToSingle(data, 8);
            Capacitance = BitConverter.ToSingle(data, 12);
            m_TimePoint = new TimePoint(BitConverter.ToUInt16(data, 16));
            
            // One buffer of MeasurementPoint.DataSize bytes is filled three times from consecutive
            // blocks starting at byte 18. The data must be at least DataSize bytes long, or
            // Array.Copy throws.
            byte[] mpData = new byte[MeasurementPoint.DataSize];
            Array.Copy(data, FirstMeasurementPointDataOffset, mpData, 0, mpData.Length);
            MeasurementPoint_t1 = new MeasurementPoint(mpData);
            Array.Copy(data, FirstMeasurementPointDataOffset + mpData.Length, mpData, 0, mpData.Length);
            MeasurementPoint_t2 = new MeasurementPoint(mpData);
            Array.Copy(data, FirstMeasurementPointDataOffset + 2 * mpData.Length, mpData, 0, mpData.Length);
            MeasurementPoint_t3 = new MeasurementPoint(mpData);

            // AB1 is set only when t1 and t2 both hold values and t1's resistance is positive,
            // which avoids dividing by zero. For example, resistances of 100 and 250 give 2.5.
            // Otherwise AB1 stays null.
            if (!MeasurementPoint_t1.Empty && !MeasurementPoint_t2.Empty && MeasurementPoint_t1.Resistance > 0.0f)
            {
                m_AB1 = MeasurementPoint_t2.Resistance / MeasurementPoint_t1.Resistance;
            }
            // AB2 follows the same rule, with t2 as the divisor and t3 as the dividend.
            if (!MeasurementPoint_t2.Empty && !MeasurementPoint_t3.Empty && MeasurementPoint_t2.Resistance > 0.0f)
            {
                m_AB2 = MeasurementPoint_t3.Resistance / MeasurementPoint_t2.Resistance;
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
        
        public UInt16 Time
        {
            get
            {
                return m_TimePoint.Time;
            }
        }

        public bool Empty
        {
            get
            {
                return m_TimePoint.Empty;
            }
        }
        
        public bool HiLE
        {
            get
            {
                return m_TimePoint.HiLE;
            }
        }

        public bool Limit
        {
            get
            {
                return m_TimePoint.Limit;
            }
        }

        public bool Noise
        {
            get
            {
                return m_TimePoint.Noise;
            }
        }

        /// <summary>
        /// Hides the base DataSize. A block is 18 bytes plus three measurement points.
        /// </summary>
        public new static int DataSize
        {
            get
            {
                return RisoWiresPairMIC2510.FirstMeasurementPointDataOffset + 3 * MeasurementPoint.DataSize;
            }
        }
    }
}
