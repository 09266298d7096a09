/*
 * Decodes a PAT80X ISUB result from raw bytes: a float at offset 0 and a 16-bit limit code at
 * offset 4, both read with BitConverter in machine byte order.
 */
using System;

namespace Telbetor.Memory.PAT80X.ISUB
{
    internal class ResultSetPAT80XISUB : ResultSetPAT80X
    {
        public float ISUB;
        public float Limit;

        public ResultSetPAT80XISUB(byte[] data, long timeStamp, String softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            this.ISUB = BitConverter.ToSingle(data, 0);
            Limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        /// <summary>
        /// Accepts codes 1 to 990 and scales them by 0.00001, so code 500 gives 0.005; any other
        /// code throws ArgumentException.
        /// </summary>
        protected float GetLimit(UInt16 Limit)
        {
            if (Limit < 1 || Limit > 990)
            {
                throw new ArgumentException("Uknown ISUB limit value!");
            }

            return Limit * 0.00001f;
        }
    }
}
