/*
 * Turns the raw slots of one MPI502 memory cell into typed result sets. Each field stays null when
 * its slot is missing or empty.
 */
using System;
using Telbetor.Memory.MPI502.Z;
using Telbetor.Memory.MPI502.RCD;
using Telbetor.Memory.MPI502.Rcont;

namespace Telbetor.Memory.MPI502
{
    class CellResultSet
    {
        public ResultSetMPI502ZL_N ZLN_LL;
        public ResultSetMPI502ZL_PE ZL_PE;
        public ResultSetMPI502ZL_PERCD ZL_PE_RCD;
        public ResultSetMPI502RCD RCD;
        public ResultSetMPI502RCONT RCONT;

        /// <summary>
        /// Slots are read by fixed index 0 to 4, so the array must hold at least five entries.
        /// Slots 1 and 2 compete: slot 2 is parsed first, and slot 1 is parsed as ZL_PE only if
        /// slot 2's ZLPERCD is UNUSED, in which case the RCD-based result is dropped. Otherwise,
        /// including when slot 2 is empty, slot 1 is ignored. The losing slot is set to null in the
        /// caller's own array.
        /// </summary>
        public CellResultSet(ResultsSetData[] slots, string softwareVersion)
        {
            if (slots == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            ZLN_LL = null;
            ZL_PE_RCD = null;
            RCD = null;
            RCONT = null;
            ResultsSetData oneSlot = slots[0];
            if (oneSlot != null && !oneSlot.IsEmpty())
            {
                ZLN_LL = new ResultSetMPI502ZL_N(oneSlot.Data, oneSlot.TimeStamp, softwareVersion);
            }
            oneSlot = slots[2];
            if (oneSlot != null && !oneSlot.IsEmpty())
            {
                ZL_PE_RCD = new ResultSetMPI502ZL_PERCD(oneSlot.Data, oneSlot.TimeStamp, softwareVersion);
            }
            if (ZL_PE_RCD != null && ZL_PE_RCD.ZLPERCD == Z_LPE_RCD.UNUSED)
            {
                oneSlot = slots[1];
                if (oneSlot != null && !oneSlot.IsEmpty())
                {
                    ZL_PE = new ResultSetMPI502ZL_PE(oneSlot.Data, oneSlot.TimeStamp, softwareVersion);
                }
                ZL_PE_RCD = null;
                slots[2] = null;
            }
            else
                slots[1] = null;
            oneSlot = slots[3];
            if (oneSlot != null && !oneSlot.IsEmpty())
            {
                RCONT = new ResultSetMPI502RCONT(oneSlot.Data, oneSlot.TimeStamp, softwareVersion);
            }
            oneSlot = slots[4];
            if (oneSlot != null && !oneSlot.IsEmpty())
            {
                RCD = new ResultSetMPI502RCD(oneSlot.Data, oneSlot.TimeStamp, softwareVersion);
            }
        }
    }
}
