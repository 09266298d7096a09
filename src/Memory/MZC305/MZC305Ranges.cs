/*
 * Holds the voltage range table for display formatting, split at 249.95 V and ending at 750.5 V.
 */
namespace Telbetor.Memory.MZC305
{
    internal class MZC305Ranges
    {
			public static NumericResultRangeFormat[] MZC305VoltageRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(  0,  249.95F,  "V", 1, 1),
				new NumericResultRangeFormat(249.95F,  750.5F,  "V", 1, 0)
			};
    }
}
