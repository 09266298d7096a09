/*
 * Reads the basic MIC30 result flags from the first 16-bit word of a cell slot, taken in the
 * machine's byte order.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC30.Basic
{
    class ResultSetMIC30Basic : ResultSet
    {
        public bool Empty = false;
        public FAC Fac = FAC.SCAN;
        public bool RcontMeasured = false;
        public bool RisoMeasured = false;

        public ResultSetMIC30Basic(byte[] data, int timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            UInt16 flags = BitConverter.ToUInt16(data, 0x00);
            // Either of the two top bits marks the set empty, for example 0x4000 or 0x8000. Bit
            // 0x0800 selects FAC value 1; otherwise the value is 0.
            Empty = (flags & 0xC000) > 0;
            Fac = (FAC)((flags & 0x0800) > 0 ? 0x01 : 0x00);
            RcontMeasured = (flags & 0x0080) > 0;
            RisoMeasured = (flags & 0x0040) > 0;
        }
    }
}
