/*
 * Decodes a differential-current record: a float current at offset 0 and a 16-bit limit code at
 * offset 4, which is scaled to a limit value. A null array or an out-of-range code throws.
 */
using Telbetor.Memory;
using System;

namespace Telbetor.Memory.PAT80X.IDELTA
{
    class ResultSetPAT80XIDELTA : ResultSetPAT80X
    {
        #region Public fields

        public float IDELTA;

        public float Limit;

        #endregion

        #region Constructors

        public ResultSetPAT80XIDELTA(byte[] data, long timeStamp, string softwareVersion) : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            this.IDELTA = BitConverter.ToSingle(data, 0);
            this.Limit = GetLimit(BitConverter.ToUInt16(data, 4));
        }

        #endregion

        /// <summary>
        /// The code must lie from 1 to 990 and is multiplied by 1e-5. For example, 990 gives 0.0099
        /// and 1 gives 0.00001. A code of 0 or 991 throws ArgumentException.
        /// </summary>
        protected float GetLimit(ushort Limit)
        {
            if (Limit < 1 || Limit > 990)
            {
                throw new ArgumentException("Uknown IDELTA limit value!");
            }

            return 1e-05f * Limit;
        }
    }
}
