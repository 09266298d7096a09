/*
 * Holds one static numeric range format for each MRP201 RCD DC current setting: 10, 30, 100 and
 * 300 mA. The constructor does nothing, since all the data is static.
 */
using Telbetor.Memory;
using System;

namespace Telbetor.Memory.MRP201
{
    internal class MRP201Ranges
    {
        public MRP201Ranges()
        {
        }

        /// <summary>
        /// The bounds are 0.4 and 2 times the setting scaled by 0.001, with the upper one padded
        /// slightly (10 gives 0.004 to 0.02005). Only this range keeps one digit after the point.
        /// </summary>
        public static NumericResultRangeFormat[] MRP201RCDIaDC10mARanges = new []
        {
            new NumericResultRangeFormat(minValue: 0.004F, maxValue: 0.02005F,  unit: "mA", step: 0.001f, digitsAfterPoint: 1)
        };

        public static NumericResultRangeFormat[] MRP201RCDIaDC30mARanges = new[]
        {
            new NumericResultRangeFormat(minValue: 0.012F, maxValue: 0.0605F, unit: "mA", step: 0.001f, digitsAfterPoint: 0)
        };

        public static NumericResultRangeFormat[] MRP201RCDIaDC100mARanges = new[]
        {
            new NumericResultRangeFormat(minValue: 0.04f, maxValue: 0.2005f, unit: "mA", step: 0.001f, digitsAfterPoint: 0)
        };

        public static NumericResultRangeFormat[] MRP201RCDIaDC300mARanges = new[]
        {
            new NumericResultRangeFormat(minValue: 0.12f, maxValue: 0.6005f, unit: "mA", step: 0.001f, digitsAfterPoint: 0)
        };
    }
}
