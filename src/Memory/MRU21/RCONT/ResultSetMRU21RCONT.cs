/*
 * Reads an MRU21 RCONT result: R as a float at byte 4, plus the auto-zero and noise flags that the
 * base constructor decodes into m_Flags.
 */
using System;

namespace Telbetor.Memory.MRU21.RCONT
{
    class ResultSetMRU21RCONT : ResultSetMRU21
    {
        protected int R_RESULT_OFFSET = 4;
        
        public float R = 0;
        
        public ResultSetMRU21.AutoZero AutoZeroResult = default;
        public ResultSetMRU21.Noise NoiseResult = default;

        public ResultSetMRU21RCONT(byte[] data, string softwareVersion)
            : base(data, softwareVersion)
        {
            R = BitConverter.ToSingle(data, R_RESULT_OFFSET);

            // The flag values are cast straight to the enums without any range check.
            AutoZeroResult = (ResultSetMRU21.AutoZero)m_Flags[ResultSetMRU21.AutoZeroFlag];
            NoiseResult = (ResultSetMRU21.Noise)m_Flags[ResultSetMRU21.NoiseFlag];
        }
    }
}
