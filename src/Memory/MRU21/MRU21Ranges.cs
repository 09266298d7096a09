/*
 * Holds static range tables for formatting this meter's readings through ResultFormater.Format.
 * Adjacent rows in each table share their boundaries.
 */
namespace Telbetor.Memory.MRU21
{
    internal class MRU21Ranges
    {
			/// <summary>
			/// Tops out at 1995, and rows above 999.5 are shown in kΩ.
			/// </summary>
			public static NumericResultRangeFormat[] MRU21ReRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(  0,    9.995F,  "Ω", 1,    2),
				new NumericResultRangeFormat(  9.995F,  99.95F,  "Ω", 1,    1),
				new NumericResultRangeFormat( 99.95F,  999.5F,   "Ω", 1,    0),
				new NumericResultRangeFormat(999.5F,  1995F,    "kΩ", 1000, 2)
			};

			/// <summary>
			/// Symmetric about zero, so negative values also have a row. The middle row spans
			/// -9.995 to 9.995, and the outer rows step the last argument down to 1 and then to 0.
			/// </summary>
			public static NumericResultRangeFormat[] MRU21RcontRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(-199.5F,  -99.95F,  "Ω", 1,    0),
				new NumericResultRangeFormat(-99.95F,   -9.995F, "Ω",  1,   1),
				new NumericResultRangeFormat( -9.995F,  9.995F,  "Ω",  1,   2),
				new NumericResultRangeFormat(  9.995F,  99.95F,  "Ω",  1,   1),
				new NumericResultRangeFormat( 99.95F,  199.5F,   "Ω",  1,   0)
			};

			/// <summary>
			/// Starts at 0 in Ω, switches to kΩ at 999.5 and reaches 50000.05.
			/// </summary>
			public static NumericResultRangeFormat[] MRU21RHRSRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(     0,  999.5F,   "Ω", 1,    0),
				new NumericResultRangeFormat( 999.5F,  9995F,  "kΩ", 1000, 2),
				new NumericResultRangeFormat(9995F,  50000.05F,   "kΩ",  1000, 1)
			};

			public static NumericResultRangeFormat[] MRU21NoiseVoltageRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(   0,   100.5F, "V", 1,  0)
			};
    }
}
