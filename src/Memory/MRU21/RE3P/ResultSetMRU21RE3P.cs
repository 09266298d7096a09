/*
 * Extends the RE2P decoding with RH and RS, floats at offsets 8 and 12 whose negative values are
 * clamped to 0. It also copies the electrode section from m_Flags into Delta and the UNErrFlag
 * section into Error. Base class fields are filled first, so RE, UN, Up and noise are already set
 * here.
 */
using System;

namespace Telbetor.Memory.MRU21.RE3P
{
    using MRU21.RE2P;

	class ResultSetMRU21RE3P : ResultSetMRU21RE2P
    {
        #region Results

        #region Resistance result

        public float RH;
        public float RS;
        protected int RH_RESULT_OFFSET = 8;
        protected int RS_RESULT_OFFSET = 12;

        #endregion
        #region Additional results

        public float Delta;


        public ResultSetMRU21.Err Error;

        #endregion

        #endregion

		#region Construction
        
        public ResultSetMRU21RE3P(byte[] data, String softwareVersion)
            : base(data, softwareVersion)
        {
            RH = BitConverter.ToSingle(data, RH_RESULT_OFFSET);

			if (RH < 0)
			{
				RH = 0;
			}

            RS = BitConverter.ToSingle(data, RS_RESULT_OFFSET);

			if (RS < 0)
			{
				RS = 0;
			}


			Delta = m_Flags[ElectrodesErrorFlag];
			Error = (ResultSetMRU21.Err)m_Flags[ResultSetMRU21.UNErrFlag];

        }

        #endregion
    }
}
