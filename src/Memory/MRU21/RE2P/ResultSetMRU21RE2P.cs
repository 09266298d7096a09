/*
 * Decodes an MRU-21 RE2P record on top of the base MRU-21 result set, which supplies m_Flags. RE
 * is a float at offset 4, with negatives clamped to 0; UN, Up and the noise state are copied out
 * of the flag sections.
 */
using System;

namespace Telbetor.Memory.MRU21.RE2P
{
    class ResultSetMRU21RE2P : ResultSetMRU21
    {
        #region Results

        #region Resistance result

        public float RE;

        /// <summary>
        /// Field initializers run before the base constructor, so this offset is already set when
        /// the constructor body reads it.
        /// </summary>
        protected int RE_RESULT_OFFSET = 4;

        #endregion

        #region Additional resistance results

        public float UN;

		public ResultSetMRU21.MeasurementVoltage m_eUp;

        #endregion

        #region Resistance results

        protected Noise m_eNoise;

        #endregion

        #endregion

        #region Construction

        public ResultSetMRU21RE2P(byte[] data, String softwareVersion)
            : base(data, softwareVersion)
        {
            RE = BitConverter.ToSingle(data, RE_RESULT_OFFSET);

            // NaN fails the < 0 test and is kept.
            if (RE < 0)
            {
                RE = 0;
            }

            // UN holds the raw value of the UNFlag section, widened to float.
            UN = m_Flags[ResultSetMRU21.UNFlag];

			m_eUp = (ResultSetMRU21.MeasurementVoltage)m_Flags[UpFlag];
			m_eNoise = (ResultSetMRU21.Noise)m_Flags[NoiseFlag];

        }

        #endregion
        #region Accesible results

        public Noise NoiseResult
        {
            get
            {
                return m_eNoise;
            }
        }

		public ResultSetMRU21.MeasurementVoltage Up
        {
            get
            {
                return m_eUp;
            }
        }

        #endregion
    }
}
