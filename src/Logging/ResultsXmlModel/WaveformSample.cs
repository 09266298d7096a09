/*
 * Holds one waveform value with an optional timestamp. Time throws when no time was given, so
 * callers should check HasTime first.
 */
using System;
using System.Runtime.InteropServices;

namespace Telbetor.Logging.ResultsXmlModel
{
    [ComVisible(false)]
    public class WaveformSample
    {
        private float m_Value;

        /// <summary>
        /// Stays null when the value-only constructor is used, which is what HasTime reports.
        /// </summary>
        private long? m_Time = null;

        public WaveformSample(float value)
        {
            m_Value = value;
        }

        public WaveformSample(float value, long time)
        {
            m_Value = value;
            m_Time = time;
        }

        public float Value
        {
            get { return m_Value; }
        }

        public bool HasTime
        {
            get { return m_Time.HasValue; }
        }

        public long Time
        {
            get {
                if (m_Time.HasValue)
                {
                    return m_Time.Value;
                }

                // The single-string constructor treats this text as the parameter name, not as the
                // message.
                throw new ArgumentNullException("Time is not set to any value!");
            }
        }
    }
}
