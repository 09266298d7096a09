/*
 * Decodes a PAT80X RISO result from raw bytes: a float at offset 0, a 16-bit limit code at offset
 * 4 and a 16-bit nominal voltage code at offset 6. The two codes are mapped by GetLimit and
 * GetUnom, and either one throws on an unknown code.
 */
using System;

namespace Telbetor.Memory.PAT80X.RISO
{
    internal class ResultSetPAT80XRISO : ResultSetPAT80X
    {
        public float RISO;
        public float Limit;
        public float Unom; // V DC

        public ResultSetPAT80XRISO(byte[] data, long timeStamp, String softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            this.RISO = BitConverter.ToSingle(data, 0);
            Limit = GetLimit(BitConverter.ToUInt16(data, 4));
            Unom = GetUnom(BitConverter.ToUInt16(data, 6));
        }

        /// <summary>
        /// Maps code 1, 2 or 3 to 100, 250 or 500; any other code, including 0, throws.
        /// </summary>
        protected float GetUnom(UInt16 Unom)
        {
            switch (Unom)
            {
                case 1:
                    return 100;
                case 2:
                    return 250;
                case 3:
                    return 500;
                default:
                    throw new ArgumentException("Uknown RISO nominal voltage!");
            }
        }

        /// <summary>
        /// Accepts codes 1 to 99 and multiplies them by 100000, so code 5 gives 500000.
        /// </summary>
        protected float GetLimit(UInt16 Limit)
        {
            if (Limit < 1 || Limit > 99)
            {
                throw new ArgumentException("Uknown RISO limit value!");
            }

            return Limit * 100000;
        }
    }
}
