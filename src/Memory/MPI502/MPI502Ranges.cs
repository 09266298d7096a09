/*
 * Defines the display ranges for one meter's stored results, as one static array per quantity,
 * with RCD results also split by the current or multiplier in the field name. Each row gives a
 * lower bound, an upper bound, a unit string, a scale and an integer. The scale always equals the
 * SI prefix multiplier of the unit string. The integer shrinks as the magnitude of the bounds
 * grows. In every multi-row table, each row's upper bound is repeated as the next row's lower
 * bound, so rows run in ascending order with no gaps.
 */
using System;

namespace Telbetor.Memory.MPI502
{
	/// <summary>
	/// Holds only static fields, none of them readonly, so replacing or editing an array here
	/// changes it for every reader of the class.
	/// </summary>
	internal class MPI502Ranges
	{
		/// <summary>
		/// The integer drops from 1 to 0 at 299.95. For example, 120.0 lies in the first row and
		/// 450.0 in the second, and nothing above 500.5 is covered.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502VoltageRanges = 
			new NumericResultRangeFormat[] {
				new NumericResultRangeFormat(0.0f, 299.95f, "V", 1.0f, 1),
				new NumericResultRangeFormat(299.95f, 500.5f, "V", 1.0f, 0),
		};
		/// <summary>
		/// A single row covers 0.0 to 65.5 Hz, so every frequency in that span gets the same unit
		/// and integer 1.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502Frequency =
			new NumericResultRangeFormat[] {
				new NumericResultRangeFormat( 0.0f, 65.5f, "Hz", 1.0f, 1),
		};
		/// <summary>
		/// Splits at 19.995 and 199.95 with integers 2, 1 and 0. For example, 12.3 lands in the
		/// first row and 250.0 in the third.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502ZsReRanges = 
			new NumericResultRangeFormat[] {
				new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1.0f, 2),
				new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1.0f, 1),
				new NumericResultRangeFormat(199.95f, 1999.5f, "Ω", 1.0f, 0),
		};

		/// <summary>
		/// Covers -199.95 to 199.95 in ascending order, with the rows mirrored around 0.0. The two
		/// middle rows meet at 0.0 and both carry 2, while the outer rows carry 1.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502RsXsRanges = 
			new NumericResultRangeFormat[] {
				new NumericResultRangeFormat(-199.95f, -19.995f, "Ω", 1.0f, 1),
				new NumericResultRangeFormat(-19.995f, 0.0f, "Ω", 1.0f, 2),
				new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1.0f, 2),
				new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1.0f, 1),
		};

		/// <summary>
		/// Starts at 0.058 rather than zero, so smaller values lie outside every row. From 1999.5
		/// up the unit is kA with scale 1000, so the top bound 40050 corresponds to 40.05 kA.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502IkRanges = 
			new NumericResultRangeFormat[] {
				new NumericResultRangeFormat(0.058f, 1.9995f, "A", 1.0f, 3),
				new NumericResultRangeFormat(1.9995f, 19.995f, "A", 1.0f, 2),
				new NumericResultRangeFormat(19.995f, 199.95f, "A", 1.0f, 1),
				new NumericResultRangeFormat(199.95f, 1999.5f, "A", 1.0f, 0),
				new NumericResultRangeFormat(1999.5f, 19995f, "kA", 1000.0f, 2),
				new NumericResultRangeFormat(19995f, 40050f, "kA", 1000.0f, 1),
		};

		/// <summary>
		/// Uses the same split points as the ZsRe table above but stops at 400.5.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502RcontRanges = 
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1.0f, 2),
				new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1.0f, 1),
				new NumericResultRangeFormat(199.95f, 400.5f, "Ω", 1.0f, 0),
		};

		// отличается от MPI512 
		public static NumericResultRangeFormat[] MPI502RCDUbRanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 99.95f, "V", 1.0f, 1),
		};

		/// <summary>
		/// Bounds are in ohms while the unit is kΩ with scale 1000, so 5005.0 corresponds to 5.005
		/// kΩ and the 30 mA table's 1665.0 to 1.665 kΩ.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502RCDRe10mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 5005.0f, "kΩ", 1000.0f, 2),
		};
		public static NumericResultRangeFormat[] MPI502RCDRe30mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 1665.0f, "kΩ", 1000.0f, 2),
		};
		/// <summary>
		/// From here the Re tables switch to plain Ω with integer 0, and their top bound falls from
		/// 500.5 to 166.5 and then 100.5.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502RCDRe100mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 500.5f, "Ω", 1.0f, 0),
		};
		public static NumericResultRangeFormat[] MPI502RCDRe300mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 166.5f, "Ω", 1.0f, 0),
		};
		public static NumericResultRangeFormat[] MPI502RCDRe500mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 100.5f, "Ω", 1.0f, 0),
		};

		// отличается от MPI512
		public static NumericResultRangeFormat[] MPI502RCDIaSin30mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.009f, 0.03005f, "mA", 0.001f, 1),
		};
		/// <summary>
		/// Currents are stored in amperes with unit mA and scale 0.001, so 0.0033 to 0.01005
		/// corresponds to 3.3 to 10.05 mA.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502RCDIaSin10mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0033f, 0.01005f, "mA", 0.001f, 1),
		};
		public static NumericResultRangeFormat[] MPI502RCDIaSin100mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.033f, 0.1005f, "mA", 0.001f, 0),
		};
		public static NumericResultRangeFormat[] MPI502RCDIaSin300mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.09f, 0.3005f, "mA", 0.001f, 0),
		};
		public static NumericResultRangeFormat[] MPI502RCDIaSin500mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.15f, 0.5005f, "mA", 0.001f, 0),
		};
		// отличается от MPI512
		public static NumericResultRangeFormat[] MPI502RCDIaPuls30mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.012f, 0.04205f, "mA", 0.001f, 1),
		};
		/// <summary>
		/// The pulse tables start and end higher than the matching Sin tables. For example, the 30
		/// mA pair runs 0.012 to 0.04205 against 0.009 to 0.03005, that is 12 to 42.05 mA.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502RCDIaPuls10mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.004f, 0.02005f, "mA", 0.001f, 1),
		};
		public static NumericResultRangeFormat[] MPI502RCDIaPuls100mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.04f, 0.1405f, "mA", 0.001f, 0),
		};
		public static NumericResultRangeFormat[] MPI502RCDIaPuls300mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.12f, 0.4205f, "mA", 0.001f, 0),
		};

		// отличается от MPI512
		public static NumericResultRangeFormat[] MPI502RCDtaGeneralShort_x05_x1_Ranges =
			new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0.0f, 0.3005f, "ms", 0.001f, 0),
		};
		/// <summary>
		/// Times are stored in seconds with unit ms and scale 0.001, so 0.1505 corresponds to 150.5
		/// ms. The general ceilings run 300.5, 150.5 and 40.5 ms for x05_x1, x2 and x5.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502RCDtaGeneralShort_x2_Ranges =
			new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0.0f, 0.1505f, "ms", 0.001f, 0),
		};
		public static NumericResultRangeFormat[] MPI502RCDtaGeneralShort_x5_Ranges =
			new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0.0f, 0.0405f, "ms", 0.001f, 0),
		};

		// отличается от MPI512
		public static NumericResultRangeFormat[] MPI502RCDtaSelective_x05_x1_Ranges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 0.5005f, "ms", 0.001f, 0),
		};
		/// <summary>
		/// Follows the same layout as the general time tables with higher ceilings: 500.5, 200.5
		/// and 150.5 ms.
		/// </summary>
		public static NumericResultRangeFormat[] MPI502RCDtaSelective_x2_Ranges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 0.2005f, "ms", 0.001f, 0),
		};
		public static NumericResultRangeFormat[] MPI502RCDtaSelective_x5_Ranges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 0.1505f, "ms", 0.001f, 0),
		};

	}
}
