/*
 * Holds the IEC wiring status of a stored line/neutral result. The constructor casts byte 7 of the
 * data to a private status enum, and five yes/no properties each test for one named status.
 */
using System;

namespace Telbetor.Memory.PAT806.RLN
{
    internal class ResultSetPAT806RLN : PAT80X.ResultSetPAT80X
    {
        private IECStatus m_IECStatus;


        public ResultSetPAT806RLN(byte[] data, long timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data != null)
            {
                // Data needs at least 8 bytes, or this index throws IndexOutOfRangeException. A
                // byte outside the listed enum values leaves all five properties false.
                m_IECStatus = (IECStatus)data[7];
            }
            else
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
        }

        #region EnumAndFlags
        private enum IECStatus
        {
            OK = 0x0,
            L_OPEN = 20,
            N_OPEN = 21,
            L_N_SHORT = 22,
            L_N_SWAP = 23
        }

        #endregion


        #region Properties
        public bool IsIECStatusOK { get { return (m_IECStatus == IECStatus.OK); } }
        public bool IsIECStatusLOpen { get { return (m_IECStatus == IECStatus.L_OPEN); } }
        public bool IsIECStatusNOpen { get { return (m_IECStatus == IECStatus.N_OPEN); } }
        public bool IsIECStatusLNShort { get { return (m_IECStatus == IECStatus.L_N_SHORT); } }
        public bool IsIECStatusLNSwap { get { return (m_IECStatus == IECStatus.L_N_SWAP); } }
        #endregion
    }
}
