/*
 * Unpacks one memory cell's fixed slot array into typed result sets, one per measurement kind.
 * Each parser gets its slot's data, its timestamp and the meter's software version. A field whose
 * slot is null stays null, and the output generator uses that to tell which measurements the cell
 * holds.
 */
using System;
using Telbetor.Language;
using Telbetor.Memory.Fullwypas.MPI52X.RCD;
using Telbetor.Memory.Fullwypas.MPI52X.Z;

namespace Telbetor.Memory.Fullwypas.MPI520
{
    using MPI52X = Telbetor.Memory.Fullwypas.MPI52X;

    internal class ResultSetMPI520
    {
        public Riso.ResultSetMPI520Riso RISO;
        public ResultSetMPI52XZL_N ZLN_LL;
        public ResultSetMPI52XZL_PE ZL_PE;
        public ResultSetMPI52XZL_PERCD ZL_PE_RCD;
        public ResultSetMPI52XRCD RCD;
        public MPI52X.RE.ResultSetMPI52XRE RE;
        public MPI52X.Rcont.ResultSetMPI52XRCONT RCONT;
        /// <summary>
        /// Slot positions are fixed: 0 ZLN_LL, 1 ZL_PE, 2 ZL_PE_RCD, 3 RCD, 4 RE, 5 RISO, 6 RCONT.
        /// The array needs at least seven entries, or indexing throws.
        /// </summary>
        public ResultSetMPI520(ResultsSetData[] slots, string softwareVersion)
        {
            // A null array is rejected with a fetch error instead of producing an object with
            // every field empty.
            if (slots == null) throw new FetchException(ErrorID.INVALIDPARAMETERS);
            ZLN_LL = null;
            ZL_PE = null;
            ZL_PE_RCD = null;
            RCD = null;
            RE = null;
            RISO = null;
            RCONT = null;
            ResultsSetData d = slots[0];
            if (d != null)
            {
                ZLN_LL = new ResultSetMPI52XZL_N(d.Data, d.TimeStamp, softwareVersion);
            }
            d = slots[1];
            if (d != null)
            {
                ZL_PE = new ResultSetMPI52XZL_PE(d.Data, d.TimeStamp, softwareVersion);
            }
            d = slots[2];
            if (d != null)
            {
                ZL_PE_RCD = new ResultSetMPI52XZL_PERCD(d.Data, d.TimeStamp, softwareVersion);
            }
            d = slots[3];
            if (d != null)
            {
                RCD = new ResultSetMPI52XRCD(d.Data, d.TimeStamp, softwareVersion);
            }
            d = slots[4];
            if (d != null)
            {
                RE = new MPI52X.RE.ResultSetMPI52XRE(d.Data, d.TimeStamp, softwareVersion);
            }
            d = slots[5];
            if (d != null)
            {
                RISO = new Riso.ResultSetMPI520Riso(d.Data, d.TimeStamp, softwareVersion);
            }
            d = slots[6];
            if (d != null)
            {
                RCONT = new MPI52X.Rcont.ResultSetMPI52XRCONT(d.Data, d.TimeStamp, softwareVersion);
            }
        }
    }
}
