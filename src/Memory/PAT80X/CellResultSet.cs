/*
 * Builds the PAT80X results of one memory cell from its nine slots, using the metadata in slot 8
 * to decide which tests to read. Tests are taken in a fixed order: RLN, RPE, RISO, ISUB, IPE,
 * IDELTA, IT, then POWER. Each scheduled test is parsed from its slot, stamped with the metadata
 * time stamp, and given its pass and scheduled flags from the metadata. Parsing stops early on a
 * failed test, or after the first scheduled test of a SINGLE run, so the later fields stay null.
 */
using System;
using Telbetor.Memory.PAT80X.RLN;
using Telbetor.Memory.PAT80X.RPE;
using Telbetor.Memory.PAT80X.RISO;
using Telbetor.Memory.PAT80X.ISUB;
using Telbetor.Memory.PAT80X.IPE;
using Telbetor.Memory.PAT80X.IDELTA;
using Telbetor.Memory.PAT80X.IT;
using Telbetor.Memory.PAT80X.POWER;
using Telbetor.Memory.PAT80X.CELLMETADATA;

namespace Telbetor.Memory.PAT80X
{
    class CellResultSet
    {
        public ResultSetPAT80XRLN RLN;
        public ResultSetPAT80XRPE RPE;
        public ResultSetPAT80XRISO RISO;
        public ResultSetPAT80XISUB ISUB;
        public ResultSetPAT80XIPE IPE;
        public ResultSetPAT80XIDELTA IDELTA;
        public ResultSetPAT80XIT IT;
        public ResultSetPAT80XPOWER POWER;
        public PAT80XCellMetadata CELLMETADATA;

        /// <summary>
        /// These are indexes into the slots array, not byte offsets, so slots must hold at least
        /// nine entries.
        /// </summary>
        protected int RLNOffset = 0;
        protected int RPEOffset = 1;
        protected int RISOOffset = 2;
        protected int ISUBOffset = 3;
        protected int IPEOffset = 4;
        protected int IDELTAOffset = 5;
        protected int ITOffset = 6;
        protected int POWEROffset = 7;
        protected int CELLMETADATAOffset = 8;

        public CellResultSet(ResultsSetData[] slots, string softwareVersion)
        {
            if (slots == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            // A missing or empty metadata slot leaves every result null.
            if (slots[CELLMETADATAOffset] != null)
            {
                // Metadata is parsed with a time stamp of 0. Its own TimeStamp then stamps every
                // test result, and the slots' time stamps are not used.
                this.CELLMETADATA = new PAT80XCellMetadata(slots[CELLMETADATAOffset].Data, 0, softwareVersion);
                if (!this.CELLMETADATA.IsEmpty)
                {
                    // The slot of a scheduled test is read without a null check, so that slot must
                    // be present.
                    if (CELLMETADATA.IsScheduledRLN)
                    {
                        RLN = new ResultSetPAT80XRLN(slots[RLNOffset].Data, this.CELLMETADATA.TimeStamp, softwareVersion);
                        RLN.IsPass = CELLMETADATA.IsPassRLN;
                        RLN.IsScheduled = CELLMETADATA.IsScheduledRLN;
                        // RLN is handled unlike the other tests: a failed RLN stops the sequence
                        // only when its IsIECStatusLNSwap is false. A failure with that status set
                        // still goes on to RPE.
                        if (CELLMETADATA.GetTestType() == PAT80XCellMetadata.TestType.SINGLE)
                        {
                            return;
                        }
                        else if (!RLN.IsPass && !RLN.IsIECStatusLNSwap)
                        {
                            return;
                        }
                    }
                    // Example for a non-SINGLE run: RLN is scheduled and passes, and RPE is
                    // scheduled and fails. RLN and RPE are then set, while RISO through POWER
                    // remain null even if scheduled.
                    if (CELLMETADATA.IsScheduledRPE)
                    {
                        RPE = new ResultSetPAT80XRPE(slots[RPEOffset].Data, this.CELLMETADATA.TimeStamp, softwareVersion);
                        RPE.IsPass = CELLMETADATA.IsPassRPE;
                        RPE.IsScheduled = CELLMETADATA.IsScheduledRPE;
                        // From RPE to IT the same rule repeats: stop on failure or when the run
                        // type is SINGLE, otherwise fall through to the next scheduled test.
                        if (!CELLMETADATA.IsPassRPE || CELLMETADATA.GetTestType() == PAT80XCellMetadata.TestType.SINGLE)
                        {
                            return;
                        }
                    }
                    if (CELLMETADATA.IsScheduledRISO)
                    {
                        RISO = new ResultSetPAT80XRISO(slots[RISOOffset].Data, this.CELLMETADATA.TimeStamp, softwareVersion);
                        RISO.IsPass = CELLMETADATA.IsPassRISO;
                        RISO.IsScheduled = CELLMETADATA.IsScheduledRISO;
                        if (!CELLMETADATA.IsPassRISO || CELLMETADATA.GetTestType() == PAT80XCellMetadata.TestType.SINGLE)
                        {
                            return;
                        }
                    }
                    // Unscheduled tests are skipped without stopping, so a later scheduled test is
                    // still read.
                    if (CELLMETADATA.IsScheduledISUB)
                    {
                        ISUB = new ResultSetPAT80XISUB(slots[ISUBOffset].Data, this.CELLMETADATA.TimeStamp, softwareVersion);
                        ISUB.IsPass = CELLMETADATA.IsPassISUB;
                        ISUB.IsScheduled = CELLMETADATA.IsScheduledISUB;
                        if (!CELLMETADATA.IsPassISUB || CELLMETADATA.GetTestType() == PAT80XCellMetadata.TestType.SINGLE)
                        {
                            return;
                        }
                    }
                    if (CELLMETADATA.IsScheduledIPE)
                    {
                        IPE = new ResultSetPAT80XIPE(slots[IPEOffset].Data, this.CELLMETADATA.TimeStamp, softwareVersion);
                        IPE.IsPass = CELLMETADATA.IsPassIPE;
                        IPE.IsScheduled = CELLMETADATA.IsScheduledIPE;
                        if (!CELLMETADATA.IsPassIPE || CELLMETADATA.GetTestType() == PAT80XCellMetadata.TestType.SINGLE)
                        {
                            return;
                        }
                    }
                    if (CELLMETADATA.IsScheduledIDELTA)
                    {
                        IDELTA = new ResultSetPAT80XIDELTA(slots[IDELTAOffset].Data, this.CELLMETADATA.TimeStamp, softwareVersion);
                        IDELTA.IsPass = CELLMETADATA.IsPassIDELTA;
                        IDELTA.IsScheduled = CELLMETADATA.IsScheduledIDELTA;
                        if (!CELLMETADATA.IsPassIDELTA || CELLMETADATA.GetTestType() == PAT80XCellMetadata.TestType.SINGLE)
                        {
                            return;
                        }
                    }
                    if (CELLMETADATA.IsScheduledIT)
                    {
                        IT = new ResultSetPAT80XIT(slots[ITOffset].Data, this.CELLMETADATA.TimeStamp, softwareVersion);
                        IT.IsPass = CELLMETADATA.IsPassIT;
                        IT.IsScheduled = CELLMETADATA.IsScheduledIT;
                        if (!CELLMETADATA.IsPassIT || CELLMETADATA.GetTestType() == PAT80XCellMetadata.TestType.SINGLE)
                        {
                            return;
                        }
                    }
                    // POWER is the last test; its pass and scheduled flags are copied in, and the
                    // constructor ends after it.
                    if (CELLMETADATA.IsScheduledPOWER)
                    {
                        POWER = new ResultSetPAT80XPOWER(slots[POWEROffset].Data, this.CELLMETADATA.TimeStamp, softwareVersion);
                        POWER.IsPass = CELLMETADATA.IsPassPOWER;
                        POWER.IsScheduled = CELLMETADATA.IsScheduledPOWER;
                        if (CELLMETADATA.IsPassPOWER && CELLMETADATA.GetTestType() == PAT80XCellMetadata.TestType.SINGLE)
                        {
                            return;
                        }
                    }
                }
            }
        }
    }
}
