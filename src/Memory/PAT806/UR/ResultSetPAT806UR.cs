/*
 * Decodes a PAT806 UR record: a float reading from bytes 0–3 and a UInt16 limit from bytes 4–5,
 * which is accepted only within 5–170.
 */
using Telbetor.Memory;
using System;
using System.Diagnostics.Contracts;

namespace Telbetor.Memory.PAT806.UR
{
    internal class ResultSetPAT806UR : PAT80X.ResultSetPAT80X
    {
        public float UR;
        public UInt16 Limit;

        public ResultSetPAT806UR(byte[] data, Int64 timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            UR = BitConverter.ToSingle(data, 0);
            Limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        /// <summary>
        /// An out-of-range limit raises ArgumentException, unlike the FetchException used for null
        /// data.
        /// </summary>
        protected UInt16 GetLimit(UInt16 Limit)
        {
            if (Limit < 5 || Limit > 170)
            {
                throw new ArgumentException("Uknown UR limit value!");
            }

            return Limit;
        }
    }
}
