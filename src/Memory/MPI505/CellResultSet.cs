/*
 * Splits one cell's array of stored result slots into typed result sets by fixed position. Slots 0
 * to 4 each become one impedance, continuity or insulation result when present and not empty. The
 * 11 slots from index 32 are passed together to the RCD result set. Any field whose slot is
 * missing stays null, so callers must check each field before use.
 */
using System;
using Telbetor.Memory.MPI505.Riso;

namespace Telbetor.Memory.MPI505
{
    /// <summary>
    /// Class of set of cell results 
    /// </summary>
    internal class CellResultSet
    {
        /// <summary>
        /// ZL_N result
        /// </summary>
        public Z.ResultSetMPI505ZL_N ZLN_LL;

        /// <summary>
        /// ZL_PE results
        /// </summary>
        public Z.ResultSetMPI505ZL_PE ZL_PE;

        /// <summary>
        /// ZL_PE RCD results
        /// </summary>
        public Z.ResultSetMPI505ZL_PERCD ZL_PE_RCD;

        /// <summary>
        /// RCONT results
        /// </summary>
        public Rcont.ResultSetMPI505RCONT RCONT;

        /// <summary>
        /// RISO results
        /// </summary>
        public Riso.ResultSetMPI505RISO RISO;

        /// <summary>
        /// RCD results
        /// </summary>
        public RCD.ResultSetMPI505RCD RCD;

        /// <summary>
        /// Constructor of a cell
        /// </summary>
        /// <param name="slots">result data</param>
        public CellResultSet(ResultsSetData[] slots, string softwareVersion)
        {
            // A null slots array is reported as FetchException with INVALIDPARAMETERS, before any
            // slot is read.
            if (slots == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            this.ZLN_LL = null;
            this.ZL_PE_RCD = null;
            this.RCD = null;
            this.RCONT = null;

            // Each slot is skipped when it is null or IsEmpty reports it empty, which leaves the
            // matching field null.
            ResultsSetData tmp = slots[0];
            if (tmp != null && tmp.IsEmpty() == false)
            {
                this.ZLN_LL = new Telbetor.Memory.MPI505.Z.ResultSetMPI505ZL_N(tmp.Data, tmp.TimeStamp, softwareVersion);
            }

            tmp = slots[1];
            if (tmp != null && tmp.IsEmpty() == false)
            {
                this.ZL_PE = new Telbetor.Memory.MPI505.Z.ResultSetMPI505ZL_PE(tmp.Data, tmp.TimeStamp, softwareVersion);
            }

            tmp = slots[2];
            if (tmp != null && tmp.IsEmpty() == false)
            {
                this.ZL_PE_RCD = new Telbetor.Memory.MPI505.Z.ResultSetMPI505ZL_PERCD(tmp.Data, tmp.TimeStamp, softwareVersion);
            }

            tmp = slots[3];
            if (tmp != null && tmp.IsEmpty() == false)
            {
                this.RCONT = new Telbetor.Memory.MPI505.Rcont.ResultSetMPI505RCONT(tmp.Data, tmp.TimeStamp, softwareVersion);
            }

            tmp = slots[4];
            if (tmp != null && tmp.IsEmpty() == false)
            {
                this.RISO = new Telbetor.Memory.MPI505.Riso.ResultSetMPI505RISO(tmp.Data, tmp.TimeStamp, softwareVersion);
            }

            // Copies slots[32] through slots[42], so slots must have at least 43 entries or
            // Array.Copy throws ArgumentException.
            ResultsSetData[] RCDresults = new ResultsSetData[11];
            Array.Copy(slots, 32, RCDresults, 0, RCDresults.Length);
            // Only the first RCD slot decides whether an RCD set is built, and its timestamp is
            // used for the whole set. IsEmpty is not checked here, unlike the slots above.
            if (RCDresults[0] != null)
            {
                this.RCD = new Telbetor.Memory.MPI505.RCD.ResultSetMPI505RCD(RCDresults, RCDresults[0].TimeStamp, softwareVersion);
            }
        }
    }
}
