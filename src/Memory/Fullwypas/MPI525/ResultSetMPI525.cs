/*
 * Builds one set of decoded results from a fixed-order array of raw slots, one slot per
 * measurement kind. Each non-null slot is passed, with its timestamp and the software version, to
 * the parser for its kind. A null slot leaves that field null, so readers must check each field
 * before use.
 */
namespace Telbetor.Memory.Fullwypas.MPI525
{
    using Telbetor.Memory.Common;
    using Telbetor.Memory.Fullwypas.MPI52X.RCD;
    using Telbetor.Memory.Fullwypas.MPI52X.RE;
    using Telbetor.Memory.Fullwypas.MPI52X.Rcont;
    using Telbetor.Memory.Fullwypas.MPI52X.Z;
    using Telbetor.Memory.Fullwypas.MPI525.Riso;
    using System;

    internal class ResultSetMPI525
    {
        public ResultSetMPI52XRCD RCD;
        public ResultSetMPI52XRE RE;
        public ResultSetMPI525Riso RISO;
        public ResultSetMPI52XRCONT RCONT;
        public ResultSetMPI52XZL_N ZLN_LL;
        public ResultSetMPI52XZL_PE ZL_PE;
        public ResultSetMPI52XZL_PERCD ZL_PE_RCD;

        /// <summary>
        /// The slot order is fixed as 0 ZLN_LL, 1 ZL_PE, 2 ZL_PE_RCD, 3 RCD, 4 RE, 5 RISO and 6
        /// RCONT; the array needs at least seven entries or indexing throws.
        /// </summary>
        public ResultSetMPI525(ResultsSetData[] slots, string softwareVersion)
        {
            // A null array is rejected outright, while null entries inside it are allowed and
            // simply skipped.
            if (slots == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            ZLN_LL = null;
            ZL_PE = null;
            ZL_PE_RCD = null;
            RCD = null;
            RE = null;
            RISO = null;
            RCONT = null;
            ResultsSetData data = slots[0];
            if (data != null)
            {
                ZLN_LL = new ResultSetMPI52XZL_N(data.Data, data.TimeStamp, softwareVersion);
            }
            data = slots[1];
            if (data != null)
            {
                ZL_PE = new ResultSetMPI52XZL_PE(data.Data, data.TimeStamp, softwareVersion);
            }
            data = slots[2];
            if (data != null)
            {
                ZL_PE_RCD = new ResultSetMPI52XZL_PERCD(data.Data, data.TimeStamp, softwareVersion);
            }
            data = slots[3];
            if (data != null)
            {
                RCD = new ResultSetMPI52XRCD(data.Data, data.TimeStamp, softwareVersion);
            }
            data = slots[4];
            if (data != null)
            {
                RE = new ResultSetMPI52XRE(data.Data, data.TimeStamp, softwareVersion);
            }
            data = slots[5];
            if (data != null)
            {
                // Only this slot uses an MPI525-specific parser; the other slots share MPI52X
                // result types.
                RISO = new ResultSetMPI525Riso(data.Data, data.TimeStamp, softwareVersion);
            }
            data = slots[6];
            if (data != null)
            {
                RCONT = new ResultSetMPI52XRCONT(data.Data, data.TimeStamp, softwareVersion);
            }
        }
    }
}
