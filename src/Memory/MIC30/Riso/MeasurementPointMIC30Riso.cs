/*
 * Decodes one fixed 16-byte point of an insulation resistance measurement. The point holds three
 * floats for resistance, current and voltage, a ushort time and a ushort flag word. The flag word
 * is read first and decides whether the rest is parsed; an empty point keeps all numeric values at
 * zero. The flag properties forward to the FlagsMIC30Riso wrapper, and BitConverter reads every
 * field in the machine's byte order.
 */
namespace Telbetor.Memory.MIC30.Riso
{
    using System;
    
    /// <summary>
    /// Measurement point of 1ph insulation resistance measurement.
    /// </summary>
    internal class MeasurementPointMIC30Riso
    {
        /// <summary>
        /// Byte layout of a point: 0-3 resistance, 4-7 current, 8-11 voltage, 12-13 time and 14-15
        /// flags. The last field ends at byte 16, which equals DataSize.
        /// </summary>
        protected const int m_ResistanceOffset = 0;
        protected const int m_CurrentOffset = 4;
        protected const int m_VoltageOffset = 8;
        protected const int m_TimeOffset = 12;
        protected const int m_FlagsOffset = 14;

        protected float m_Resistance, m_Current, m_Voltage;
        protected ushort m_Time;
        /// <summary>
        /// Size of one point in bytes, matching the offsets above.
        /// </summary>
        protected static int m_DataSize = 16;

        protected FlagsMIC30Riso m_Flags;

        /// <summary>
        /// Initializes a new instance of the <see cref="MeasurementPointMIC30Riso"/> class.
        /// </summary>
        /// <param name="data">Data frame.</param>
        public MeasurementPointMIC30Riso(byte[] data)
        {
            // The array must hold at least m_FlagsOffset + 2 = 16 bytes from index 0, otherwise
            // BitConverter throws; a null array throws as well.
            m_Flags = new FlagsMIC30Riso(BitConverter.ToUInt16(data, m_FlagsOffset));
            if (!m_Flags.Empty)
            {
                m_Resistance = BitConverter.ToSingle(data, m_ResistanceOffset);
                m_Current = BitConverter.ToSingle(data, m_CurrentOffset);
                m_Voltage = BitConverter.ToSingle(data, m_VoltageOffset);
                m_Time = BitConverter.ToUInt16(data, m_TimeOffset);
            }
            else
            {
                // Zeroing stops an empty point from reporting whatever bytes the frame holds in
                // those positions.
                m_Resistance = 0;
                m_Current = 0;
                m_Voltage = 0;
                m_Time = 0;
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
        /// Gets the voltage.
        /// </summary>
        /// <value>The voltage.</value>
        public float Voltage
        {
            get
            {
                return m_Voltage;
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
                return m_Time;
            }
        }

        /// <summary>
        /// This property and the flag properties below always come from the flag word, even when
        /// the numeric values were zeroed.
        /// </summary>
        public bool Empty
        {
            get
            {
                return m_Flags.Empty;
            }
        }

        public bool WS04
        {
            get
            {
                return m_Flags.WS04;
            }
        }

        public bool HiLE
        {
            get
            {
                return m_Flags.HiLE;
            }
        }

        public bool Noise
        {
            get
            {
                return m_Flags.Noise;
            }
        }
        public bool Limit
        {
            get
            {
                return m_Flags.Limit;
            }
        }

        /// <summary>
        /// 16 bytes: three 4-byte floats plus two 2-byte fields.
        /// </summary>
        public static int DataSize
        {
            get
            {
                return MeasurementPointMIC30Riso.m_DataSize;
            }
        }

    }
}
