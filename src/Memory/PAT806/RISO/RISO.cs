/*
 * Decodes stored insulation-resistance results. MeasurementPoint turns one 8-byte record into four
 * values: a resistance, a limit scaled from a 1–99 code, a nominal voltage mapped from a 1–3 code,
 * and an info flag. ResultSetPAT806Riso slices a cell's bytes into one or three such records,
 * depending on the Riso3x flag it is given. A wrong length raises FetchException, and a bad code
 * raises ArgumentException; either one aborts construction.
 */
using System;

namespace Telbetor.Memory.PAT806.RISO
{
    internal class MeasurementPoint
    {
        private float m_RISO;
        private float m_Limit;
        private float m_Unom;
        private bool m_Info;


        /// <summary>
        /// Record layout: bytes 0–3 hold a float in host byte order, bytes 4–5 a UInt16 limit code,
        /// byte 6 the voltage code, and byte 7 the info flag, where any nonzero byte reads as true.
        /// </summary>
        public MeasurementPoint(byte[] data)
        {
            if (data != null && data.Length == 8)
            {
                m_RISO = BitConverter.ToSingle(data, 0);
                m_Limit = GetLimit(BitConverter.ToUInt16(data, 4));
                m_Unom = GetUnom(Convert.ToUInt16(data[6]));
                m_Info = Convert.ToBoolean(data[7]);
            }
            else
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
        }


        /// <summary>
        /// Codes 1, 2 and 3 give 100, 250 and 500, and any other code throws, so Unom only ever
        /// holds one of these three exact values.
        /// </summary>
        protected float GetUnom(UInt16 Unom)
        {
            switch (Unom)
            {
                case 1: return 100.0f;
                case 2: return 250.0f;
                case 3: return 500.0f;
                default: throw new ArgumentException("Uknown RISO nominal voltage!");
            }
        }

        /// <summary>
        /// For example, code 20 gives 20 × 100000 = 2,000,000, so valid limits run from 100,000 to
        /// 9,900,000.
        /// </summary>
        protected float GetLimit(UInt16 Limit)
        {
            if (Limit < 1 || Limit > 99)
            {
                throw new ArgumentException("Uknown RISO limit value!");
            }

            return Limit * 100000.0f;
        }


        public float RISO
        {
            get { return m_RISO; }
        }

        public float Limit
        {
            get { return m_Limit; }
        }

        public float Unom
        {
            get { return m_Unom; }
        }

        public bool Info
        {
            get { return m_Info; }
        }
    }


    internal class ResultSetPAT806Riso : PAT80X.ResultSetPAT80X
    {
        public bool Riso3x;
        public MeasurementPoint RISO1;
        public MeasurementPoint RISO2;
        public MeasurementPoint RISO3;

        public ResultSetPAT806Riso(byte[] data, long timeStamp, string softwareVersion, bool Riso3x) : base(timeStamp, softwareVersion)
        {
            if (data != null)
            {
                // One buffer is reused for every record, which works because the MeasurementPoint
                // constructor copies the decoded values into its own fields.
                var bytesin = new byte[8];
                this.Riso3x = Riso3x;
                var iter = 1;
                // With Riso3x false, only RISO1 is set and RISO2 and RISO3 stay null. With it
                // true, data must hold at least 24 bytes or Array.Copy throws.
                if (Riso3x) iter = 3;
                for (var i = 0; i < iter; i++)
                {
                    // Record i starts at offset i*8, so the third record reads bytes 16–23.
                    Array.Copy(data, i * 8, bytesin, 0, 8);
                    switch (i)
                    {
                        case 0:
                            RISO1 = new MeasurementPoint(bytesin);
                            break;
                        case 1:
                            RISO2 = new MeasurementPoint(bytesin);
                            break;
                        case 2:
                            RISO3 = new MeasurementPoint(bytesin);
                            break;

                    }
                }
            }
            else
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
        }
    }
}
