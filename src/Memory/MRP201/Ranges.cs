/*
 * Fixed single-range tables for MRP-201 RCD DC trip current results, one table per rated current,
 * in the NumericResultRangeFormat form that ResultFormater takes.
 */
namespace Telbetor.Memory.MRP201
{
    internal class Ranges
    {
        public Ranges()
        {
        }

        /// <summary>
        /// Bounds are in amperes and displayed in mA through the 0.001 multiplicity. This table
        /// shows one decimal, while the others show whole milliamps; values at or above the
        /// exclusive upper bound fall outside the range.
        /// </summary>
        public static NumericResultRangeFormat[] MRP201RCDIaDC10mARanges = new NumericResultRangeFormat[]			
		{
			new NumericResultRangeFormat( 0.004f, 0.02005f, "mA", 0.001f, 1 )
		};

        public static NumericResultRangeFormat[] MRP201RCDIaDC30mARanges = new NumericResultRangeFormat[]			
		{
			new NumericResultRangeFormat( 0.012f, 0.0605f, "mA", 0.001f, 0 )
		};
        public static NumericResultRangeFormat[] MRP201RCDIaDC100mARanges = new NumericResultRangeFormat[]			
		{
			new NumericResultRangeFormat( 0.04f, 0.2005f, "mA", 0.001f, 0 )
		};

        public static NumericResultRangeFormat[] MRP201RCDIaDC300mARanges = new NumericResultRangeFormat[]			
		{
			new NumericResultRangeFormat( 0.12f, 0.6005f, "mA", 0.001f, 0 )
		};


    }
}
