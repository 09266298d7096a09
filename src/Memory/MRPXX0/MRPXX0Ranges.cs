/*
 * Holds the display range tables that ResultsGeneratorMRPXX0 passes to ResultFormater.Format, one
 * table per measured quantity of the two meter models. Each NumericResultRangeFormat entry gives a
 * lower and an upper value bound, a display unit, a factor that goes with that unit and a decimal
 * count. The factor is 1000 for kΩ and kA entries, 0.001 for the MRP200 t_A entry and 1 otherwise.
 * Tables with several entries list them in ascending order, and each upper bound is repeated as
 * the next entry's lower bound. All fields are public static arrays, so every caller works on the
 * same instances.
 */
using System;

namespace Telbetor.Memory.MRPXX0
{
	/// <summary>
	/// Only static tables; the class is never instantiated in the generator, which reads the fields
	/// directly.
	/// </summary>
	class MRPXX0Ranges
	{
		#region MRP120 Result Ranges
		/// <summary>
		/// In every MRP120 table the upper bound, divided by the factor, equals a round number plus
		/// half of the last shown digit. E.g. 50.05 with 1 decimal, or 5005 / 1000 = 5.005 with 2
		/// decimals.
		/// </summary>
		public static NumericResultRangeFormat[] MRP120RCDUbRanges =					// U_b
		{
			new NumericResultRangeFormat(0.0f, 50.05f, "V", 1.0f, 1)
		};
		public static NumericResultRangeFormat[] MRP120RCDRe10mARanges =				// R_E_10mA
		{
			new NumericResultRangeFormat(0.0f, 5005.0f, "kΩ", 1000.0f, 2)
		};
		public static NumericResultRangeFormat[] MRP120RCDRe30mARanges =				// R_E_30mA
		{
			new NumericResultRangeFormat(0.0f, 1665.0f, "kΩ", 1000.0f, 2)
		};
		public static NumericResultRangeFormat[] MRP120RCDRe100mARanges =				// R_E_100mA
		{
			new NumericResultRangeFormat(0.0f, 500.5f, "Ω", 1.0f, 0)
		};
		public static NumericResultRangeFormat[] MRP120RCDRe300mARanges =				// R_E_300mA
		{
			new NumericResultRangeFormat(0.0f, 166.5f, "Ω", 1.0f, 0)
		};
		public static NumericResultRangeFormat[] MRP120RCDRe500mARanges =				// R_E_500mA
		{
			new NumericResultRangeFormat(0.0f, 100.5f, "Ω", 1.0f, 0)
		};
		/// <summary>
		/// MRP120 t_A values are plain milliseconds with factor 1. The MRP200 version below holds
		/// the same span in a different base.
		/// </summary>
		public static NumericResultRangeFormat[] MRP120RCDtaRanges =					// t_A
		{
			new NumericResultRangeFormat(0.0f, 500.5f, "ms", 1.0f, 0)
		};
		/// <summary>
		/// The I_A tables start above zero; each lower bound is a fixed fraction of the nominal
		/// current in the field name. The lower bound for 10 mA is 3.3.
		/// </summary>
		public static NumericResultRangeFormat[] MRP120RCDIaSin10mARanges =				// I_A_SIN_10mA
		{
			new NumericResultRangeFormat(3.3f, 10.05f, "mA", 1.0f, 1)
		};
		public static NumericResultRangeFormat[] MRP120RCDIaSin30mARanges =				// I_A_SIN_30mA
		{
			new NumericResultRangeFormat(9.0f, 30.05f, "mA", 1.0f, 1)
		};
		public static NumericResultRangeFormat[] MRP120RCDIaSin100mARanges =			// I_A_SIN_100mA
		{
			new NumericResultRangeFormat(33.0f, 100.5f, "mA", 1.0f, 0)
		};
		public static NumericResultRangeFormat[] MRP120RCDIaSin300mARanges =			// I_A_SIN_300mA
		{
			new NumericResultRangeFormat(90.0f, 300.5f, "mA", 1.0f, 0)
		};
		public static NumericResultRangeFormat[] MRP120RCDIaSin500mARanges =			// I_A_SIN_500mA
		{
			new NumericResultRangeFormat(150.0f, 500.5f, "mA", 1.0f, 0)
		};
		#endregion

		#region MRP200 Result Ranges
		/// <summary>
		/// Four ranges change the decimal count as the value grows. A value of 1500 falls in the
		/// last entry and is shown through the 1000 factor as about 1.50 kΩ. That follows the same
		/// half-step pattern: 1995 / 1000 = 1.995 with 2 decimals.
		/// </summary>
		public static NumericResultRangeFormat[] MRP200RsRanges = // R_S
			{
				new NumericResultRangeFormat(0.0f, 9.995f, "Ω", 1.0f, 2),
				new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1.0f, 1),
				new NumericResultRangeFormat(99.95f, 999.5f, "Ω", 1.0f, 0),
				new NumericResultRangeFormat(999.5f, 1995.0f, "kΩ", 1000.0f, 2)
			};

		/// <summary>
		/// Up to 23050, which is 23.05 kA with 1 decimal after the factor 1000. The lowest bound is
		/// 0.220 rather than 0.
		/// </summary>
		public static NumericResultRangeFormat[] MRP200IkRanges = // I_K
			{
				new NumericResultRangeFormat(0.220f, 9.995f, "A", 1.0f, 2),
				new NumericResultRangeFormat(9.995f, 99.95f, "A", 1.0f, 1),
				new NumericResultRangeFormat(99.95f, 999.5f, "A", 1.0f, 0),
				new NumericResultRangeFormat(999.5f, 9995.0f, "kA", 1000.0f, 2),
				new NumericResultRangeFormat(9995.0f, 23050.0f, "kA", 1000.0f, 1)
			};

		/// <summary>
		/// Every MRP200 RCD table except t_A has the same bounds, units and decimals as its MRP120
		/// counterpart.
		/// </summary>
		public static NumericResultRangeFormat[] MRP200RCDUbRanges = // U_b
			{
				new NumericResultRangeFormat(0.0f, 50.05f, "V", 1.0f, 1)
			};

		public static NumericResultRangeFormat[] MRP200RCDRe10mARanges = // R_E_10mA
			{
				new NumericResultRangeFormat(0.0f, 5005.0f, "kΩ", 1000.0f, 2)
			};

		public static NumericResultRangeFormat[] MRP200RCDRe30mARanges = // R_E_30mA
			{
				new NumericResultRangeFormat(0.0f, 1665.0f, "kΩ", 1000.0f, 2)
			};

		public static NumericResultRangeFormat[] MRP200RCDRe100mARanges = // R_E_100mA
			{
				new NumericResultRangeFormat(0.0f, 500.5f, "Ω", 1.0f, 0)
			};

		public static NumericResultRangeFormat[] MRP200RCDRe300mARanges = // R_E_300mA
			{
				new NumericResultRangeFormat(0.0f, 166.5f, "Ω", 1.0f, 0)
			};

		public static NumericResultRangeFormat[] MRP200RCDRe500mARanges = // R_E_500mA
			{
				new NumericResultRangeFormat(0.0f, 100.5f, "Ω", 1.0f, 0)
			};

		/// <summary>
		/// Bounds here are in seconds: 0.5005 / 0.001 = 500.5, shown in ms with no decimals. The
		/// generator reports the raw value with unit "s".
		/// </summary>
		public static NumericResultRangeFormat[] MRP200RCDtaRanges = // t_A
			{
				new NumericResultRangeFormat(0.0f, 0.5005f, "ms", 0.001f, 0)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaSin10mARanges = // I_A_SIN_10mA
			{
				new NumericResultRangeFormat(3.3f, 10.05f, "mA", 1.0f, 1)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaSin30mARanges = // I_A_SIN_30mA
			{
				new NumericResultRangeFormat(9.0f, 30.05f, "mA", 1.0f, 1)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaSin100mARanges = // I_A_SIN_100mA
			{
				new NumericResultRangeFormat(33.0f, 100.5f, "mA", 1.0f, 0)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaSin300mARanges = // I_A_SIN_300mA
			{
				new NumericResultRangeFormat(90.0f, 300.5f, "mA", 1.0f, 0)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaSin500mARanges = // I_A_SIN_500mA
			{
				new NumericResultRangeFormat(150.0f, 500.5f, "mA", 1.0f, 0)
			};

		/// <summary>
		/// Pulse tables exist only for 10, 30, 100 and 300 mA. The generator maps a 500 mA pulse or
		/// DC test to an "error" text instead of a range.
		/// </summary>
		public static NumericResultRangeFormat[] MRP200RCDIaPuls10mARanges = // I_A_PULS_10mA
			{
				new NumericResultRangeFormat(4.0f, 20.05f, "mA", 1.0f, 1)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaPuls30mARanges = // I_A_PULS_30mA
			{
				new NumericResultRangeFormat(12.0f, 42.05f, "mA", 1.0f, 1)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaPuls100mARanges = // I_A_PULS_100mA
			{
				new NumericResultRangeFormat(40.0f, 140.5f, "mA", 1.0f, 0)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaPuls300mARanges = // I_A_PULS_300mA
			{
				new NumericResultRangeFormat(120.0f, 420.5f, "mA", 1.0f, 0)
			};

		/// <summary>
		/// The DC tables share the pulse tables' lower bounds but have higher upper bounds. For
		/// example, 30 mA gives 60.05 here against 42.05 for pulse.
		/// </summary>
		public static NumericResultRangeFormat[] MRP200RCDIaDC10mARanges = // I_A_DC_10mA
			{
				new NumericResultRangeFormat(4.0f, 20.05f, "mA", 1.0f, 1)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaDC30mARanges = // I_A_DC_30mA
			{
				new NumericResultRangeFormat(12.0f, 60.05f, "mA", 1.0f, 1)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaDC100mARanges = // I_A_DC_100mA
			{
				new NumericResultRangeFormat(40.0f, 200.5f, "mA", 1.0f, 0)
			};

		public static NumericResultRangeFormat[] MRP200RCDIaDC300mARanges = // I_A_DC_300mA
			{
				new NumericResultRangeFormat(120.0f, 600.5f, "mA", 1.0f, 0)
			};
		#endregion	
	}
}
