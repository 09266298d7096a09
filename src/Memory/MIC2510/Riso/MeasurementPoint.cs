namespace Telbetor.Memory.MIC2510.Riso
{
    using System;

    /// <summary>
    /// Single measurement point of 500V insulation measurement.
    /// </summary>
    internal class MeasurementPoint
    {
        protected float m_Resistance, m_Current;
        protected TimePoint m_TimePoint;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementPoint"/> class.
        /// </summary>
        /// <param name="data">Data frame.</param>
        public MeasurementPoint(byte[] data)
        {
            // Frame layout is DataSize (10) bytes: resistance float at 0, current float at 4, time
            // word at 8. A shorter array makes BitConverter throw. Byte order follows the host.
            m_TimePoint = new TimePoint(BitConverter.ToUInt16(data, 8));
            // The time word is decoded first because its Empty flag decides whether the floats are
            // read at all. An empty point reports zero resistance and current whatever the slot
            // bytes hold.
            if (!m_TimePoint.Empty)
            {
                m_Resistance = BitConverter.ToSingle(data, 0);
                m_Current = BitConverter.ToSingle(data, 4);
            }
            else
            {
                m_Resistance = 0;
                m_Current = 0;
            }
         }
        
        /// <summary>
        /// Gets the resistance.
        /// </summary>
        /// <value>The resistance.</value>
        public float Resistance
        {
            get
            {
                return m_Resistance;
            }
        }

        /// <summary>
        /// Gets the current.
        /// </summary>
        /// <value>The current.</value>
        public float Current
        {
            get
            {
                return m_Current;
            }
        }

        /// <summary>
        /// Gets the time.
        /// </summary>
        /// <value>The time.</value>
        public ushort Time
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
        /// Must equal the bytes read in the constructor: 4 + 4 + 2 = 10.
        /// </summary>
        public static int DataSize
        {
            get
            {
                return 10;
            }
        }
    }
}
