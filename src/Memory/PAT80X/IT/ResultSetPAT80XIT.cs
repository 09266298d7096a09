/*
 * Decodes an IT result from raw cell bytes: a float value at offset 0 and a 16-bit limit code at
 * offset 4, which is scaled to a limit.
 */
using System;

namespace Telbetor.Memory.PAT80X.IT
{
    class ResultSetPAT80XIT : ResultSetPAT80X
    {
        // Results
        public float IT;
        public float Limit;

        // ResultSetPAT80XIT constructor
        public ResultSetPAT80XIT(byte[] data, long timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
                throw new FetchException(ErrorID.INVALIDPARAMETERS);

            IT = BitConverter.ToSingle(data, 0);
            Limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }
        // Returns value of IT limit
        protected float GetLimit(ushort Limit)
        {
            // Codes 1 to 990 give limits 0.00001 to 0.0099; for example, code 500 yields 0.005.
            if (Limit < 1 || Limit > 990)
                throw new ArgumentException("Uknown IT limit value!");

            return 0.00001f * Limit;
        }
    }
}
