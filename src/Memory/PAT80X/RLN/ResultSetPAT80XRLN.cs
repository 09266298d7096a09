/*
 * Keeps the IEC status code from byte 7 of an RLN record and exposes one boolean accessor per
 * known status.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.PAT80X.RLN
{
	internal class ResultSetPAT80XRLN : ResultSetPAT80X
	{
		private IECStatus m_IECStatus;

		#region Constructors
		public ResultSetPAT80XRLN(byte[] data, long timeStamp, string softwareVersion)
			: base(timeStamp, softwareVersion)
		{
			if (data == null)
			{
				throw new FetchException(ErrorID.INVALIDPARAMETERS);
			}
			// The byte is cast without a range check, so a code outside 0 and 20 to 23, such as 5,
			// makes every accessor return false.
			m_IECStatus = (IECStatus)data[7];
		}
		#endregion

		#region Accesors

		public bool IsIECStatusOK
		{
			get
			{
				return m_IECStatus == IECStatus.OK;
			}
		}

		public bool IsIECStatusLOpen
		{
			get
			{
				return m_IECStatus == IECStatus.L_OPEN;
			}
		}

		public bool IsIECStatusNOpen
		{
			get
			{
				return m_IECStatus == IECStatus.N_OPEN;
			}
		}

		public bool IsIECStatusLNShort
		{
			get
			{
				return m_IECStatus == IECStatus.L_N_SHORT;
			}
		}

		public bool IsIECStatusLNSwap
		{
			get
			{
				return m_IECStatus == IECStatus.L_N_SWAP;
			}
		}

		#endregion

		private enum IECStatus
		{
			OK = 0,
			L_OPEN = 20,
			N_OPEN = 21,
			L_N_SHORT = 22,
			L_N_SWAP = 23
		}
	}
}
