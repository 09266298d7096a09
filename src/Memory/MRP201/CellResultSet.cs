/*
 * Builds the MRP201 view of a cell from its slots. Only slot 0 is used: it becomes an RCD result
 * unless it is null or reports empty, in which case RCD stays null. Null slots throw
 * FetchException, and a zero-length array throws on the index.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MRP201
{
    class CellResultSet
    {
        public RCD.ResultSetMRP201RCD RCD;

        public CellResultSet(ResultsSetData[] slots, string softwareVersion)
        {
            if (slots == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            this.RCD = null;

            ResultsSetData rcd = slots[0];
            if (rcd != null)
            {
                this.RCD = !rcd.IsEmpty() ? new RCD.ResultSetMRP201RCD(rcd.Data, rcd.TimeStamp, softwareVersion) : null;
            }
        }
    }
}
