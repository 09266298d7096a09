/*
 * Decodes a PAT806 UP record: a float reading from bytes 0–3 and a UInt16 limit from bytes 4–5,
 * which is accepted only within 5–240.
 */
using Telbetor.Memory;
using System;
using System.Diagnostics.Contracts;

namespace Telbetor.Memory.PAT806.UP
{
    internal class ResultSetPAT806UP : PAT80X.ResultSetPAT80X
    {
        public float UP;
        public UInt16 Limit;

        public ResultSetPAT806UP(byte[] data, Int64 timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            UP = BitConverter.ToSingle(data, 0);
            Limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        /// <summary>
        /// An out-of-range limit raises ArgumentException, unlike the FetchException used for null
        /// data.
        /// </summary>
        protected UInt16 GetLimit(UInt16 Limit)
        {
            if (Limit < 5 || Limit > 240) 
            { 
                throw new ArgumentException("Uknown UP limit value!"); 
            }

            return Limit;
        }
    }
}
