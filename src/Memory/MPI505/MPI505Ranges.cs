/*
 * Defines the display ranges for a second meter's stored results, in the same row layout as
 * MPI502Ranges: lower bound, upper bound, unit string, the unit's SI prefix multiplier as scale,
 * and an integer. That integer shrinks as the bounds grow within one unit and restarts when the
 * unit changes. Multi-row tables chain each upper bound to the next row's lower bound. Besides the
 * voltage, Zs, Ik, continuity and RCD tables, the class adds insulation tables whose rows step
 * from kΩ through MΩ to GΩ.
 */
using System;

namespace Telbetor.Memory.MPI505
{
	/// <summary>
	/// Has no access modifier, so the class is internal. Its public static arrays are not readonly
	/// and are shared by every caller.
	/// </summary>
	class MPI505Ranges
	{
		/// <summary>
		/// A single row from 0.0 to 440.5 with integer 0, where MPI502VoltageRanges uses two rows
		/// ending at 500.5.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505VoltageRanges = new NumericResultRangeFormat[] 
		{
			new NumericResultRangeFormat(
				0.0f
				, 440.5f
				, "V" 
				, 1.0f
				, 0
			)
		};
		/// <summary>
		/// Three rows split at 19.995 and 199.95 with integers 2, 1 and 0. For example, 150.0 lands
		/// in the middle row and 1500.0 in the last.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505ZsRanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 19.995f
					, "Ω" 
					, 1.0f
					, 2
				)
				,new NumericResultRangeFormat(
					19.995f
					, 199.95f
					, "Ω" 
					, 1.0f
					, 1
				)
				,new NumericResultRangeFormat(
					199.95f
					, 1999.5f
					, "Ω" 
					, 1.0f
					, 0
				)
			};
		/// <summary>
		/// Covers only 0.0 to 199.95 with no negative rows, unlike MPI502RsXsRanges.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RsXsRanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 19.995f
					, "Ω" 
					, 1.0f
					, 2
				)
				,new NumericResultRangeFormat(
					19.995f
					, 199.95f
					, "Ω" 
					, 1.0f
					, 1
				)
			};
		/// <summary>
		/// Has the same six rows as the other Ik tables. From 1999.5 the unit is kA with scale 1000
		/// and the integer returns to 2, so 2500.0 reads as 2.5 kA in the fifth row.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505IkRanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.058f
					, 1.9995f
					, "A" 
					, 1.0f
					, 3
				)
				,new NumericResultRangeFormat(
					1.9995f
					, 19.995f
					, "A" 
					, 1.0f
					, 2
				)
				,new NumericResultRangeFormat(
					19.995f
					, 199.95f
					, "A" 
					, 1.0f
					, 1
				)
				,new NumericResultRangeFormat(
					199.95f
					, 1999.5f
					, "A" 
					, 1.0f
					, 0
				)
				,new NumericResultRangeFormat(
					1999.5f
					, 19995f
					, "kA" 
					, 1000.0f
					, 2
				)
				,new NumericResultRangeFormat(
					19995f
					, 40050f
					, "kA" 
					, 1000.0f
					, 1
				)
			};
		/// <summary>
		/// Uses the same split points as MPI505ZsRanges but ends at 400.5 instead of 1999.5.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RcontRanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 19.995f
					, "Ω" 
					, 1.0f
					, 2
				)
				,new NumericResultRangeFormat(
					19.995f
					, 199.95f
					, "Ω" 
					, 1.0f
					, 1
				)
				,new NumericResultRangeFormat(
					199.95f
					, 400.5f
					, "Ω" 
					, 1.0f
					, 0
				)
			};
		/// <summary>
		/// A single row ending at 50.05 V, where MPI502RCDUbRanges reaches 99.95 V.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RCDUbRanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 50.05f
					, "V" 
					, 1.0f
					, 1
				)
			};
					
		/// <summary>
		/// Bounds are in ohms with unit kΩ and scale 1000. Here 5005.0, and 1665.0 in the 30 mA
		/// table, correspond to 5.005 kΩ and 1.665 kΩ.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RCDRe10mARanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 5005.0f
					, "kΩ" 
					, 1000.0f
					, 2
				)
			};
		public static NumericResultRangeFormat[] MPI505RCDRe30mARanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 1665.0f
					, "kΩ" 
					, 1000.0f
					, 2
				)
			};
		/// <summary>
		/// The Re tables from here on use plain Ω with integer 0.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RCDRe100mARanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 500.5f
					, "Ω" 
					, 1.0f
					, 0
				)
			};
		public static NumericResultRangeFormat[] MPI505RCDRe300mARanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 166.5f
					, "Ω" 
					, 1.0f
					, 0
				)
			};
		public static NumericResultRangeFormat[] MPI505RCDRe500mARanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 100.5f
					, "Ω" 
					, 1.0f
					, 0
				)
			};
		/// <summary>
		/// The only 1000 mA Re table; across 100, 300, 500 and 1000 mA the ceiling falls from 500.5
		/// to 166.5, 100.5 and 50.5 Ω.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RCDRe1000mARanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 50.5f
					, "Ω" 
					, 1.0f
					, 0
				)
			};

		// отличается от MPI512
		public static NumericResultRangeFormat[] MPI505RCDtaGeneral_x05_x1_Ranges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 0.3005f, "ms", 0.001f, 0),
		};
		/// <summary>
		/// Times are in seconds with unit ms and scale 0.001, so 0.1505 corresponds to 150.5 ms and
		/// the x5 table's 0.0405 to 40.5 ms.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RCDtaGeneral_x2_Ranges =
			new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0.0f, 0.1505f, "ms", 0.001f, 0),
		};
		public static NumericResultRangeFormat[] MPI505RCDtaGeneral_x5_Ranges =
			new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0.0f, 0.0405f, "ms", 0.001f, 0),
		};

		// отличается от MPI512
		public static NumericResultRangeFormat[] MPI505RCDtaSelective_x05_x1_Ranges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 0.5005f, "ms", 0.001f, 0),
		};
		/// <summary>
		/// The selective ceilings of 500.5, 200.5 and 150.5 ms exceed the general ones at every
		/// multiplier.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RCDtaSelective_x2_Ranges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 0.2005f, "ms", 0.001f, 0),
		};
		public static NumericResultRangeFormat[] MPI505RCDtaSelective_x5_Ranges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 0.1505f, "ms", 0.001f, 0),
		};

		// отличается от MPI512
		public static NumericResultRangeFormat[] MPI505RCDIaSin10mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0033f, 0.01005f, "mA", 0.001f, 1),
		};
		/// <summary>
		/// Currents are in amperes with unit mA and scale 0.001, so 0.009 to 0.03005 corresponds to
		/// 9 to 30.05 mA.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RCDIaSin30mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.009f, 0.03005f, "mA", 0.001f, 1),
		};
		public static NumericResultRangeFormat[] MPI505RCDIaSin100mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.033f, 0.1005f, "mA", 0.001f, 0),
		};
		public static NumericResultRangeFormat[] MPI505RCDIaSin300mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.09f, 0.3005f, "mA", 0.001f, 0),
		};
		public static NumericResultRangeFormat[] MPI505RCDIaSin500mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.15f, 0.5005f, "mA", 0.001f, 0),
		};
		/// <summary>
		/// Bounds 0.15 to 1.0005 correspond to 150 to 1000.5 mA.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RCDIaSin1000mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.15f, 1.0005f, "mA", 0.001f, 0),
		};
		// отличается от MPI512
		public static NumericResultRangeFormat[] MPI505RCDIaPuls10mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.004f, 0.02005f, "mA", 0.001f, 1),
		};
		public static NumericResultRangeFormat[] MPI505RCDIaPuls30mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.012f, 0.04205f, "mA", 0.001f, 1),
		};
		public static NumericResultRangeFormat[] MPI505RCDIaPuls100mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.04f, 0.1405f, "mA", 0.001f, 0),
		};
		public static NumericResultRangeFormat[] MPI505RCDIaPuls300mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.12f, 0.4205f, "mA", 0.001f, 0),
		};
		/// <summary>
		/// Reaches 0.7005, that is 700.5 mA, the highest pulse ceiling in this class.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505RCDIaPuls500mARanges =
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.12f, 0.7005f, "mA", 0.001f, 0),
		};

		/// <summary>
		/// Bounds are in ohms. The first row shows kΩ with scale 1000 and integer 0 up to 1999500,
		/// that is 1999.5 kΩ. Three MΩ rows follow, with integers 2, 1 and 0, split at 19995000 and
		/// 199950000. For example, 5000000 falls in the second row and reads as 5 MΩ with integer
		/// 2. The 100 V, 250 V and 500 V tables differ only in their top bound: 500500000,
		/// 1000500000 and 1999500000.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505Riso100VRanges = 
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 1999500f, "kΩ", 1000.0f, 0),
				new NumericResultRangeFormat(1999500f, 19995000f, "MΩ", 1000000.0f, 2),
				new NumericResultRangeFormat(19995000f, 199950000f, "MΩ", 1000000.0f, 1),
				new NumericResultRangeFormat(199950000f, 500500000f, "MΩ", 1000000.0f, 0)
		};
		public static NumericResultRangeFormat[] MPI505Riso250VRanges = 
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 1999500f, "kΩ", 1000.0f, 0),
				new NumericResultRangeFormat(1999500f, 19995000f, "MΩ", 1000000.0f, 2),
				new NumericResultRangeFormat(19995000f, 199950000f, "MΩ", 1000000.0f, 1),
				new NumericResultRangeFormat(199950000f, 1000500000f, "MΩ", 1000000.0f, 0)
		};
		public static NumericResultRangeFormat[] MPI505Riso500VRanges = 
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 1999500f, "kΩ", 1000.0f, 0),
				new NumericResultRangeFormat(1999500f, 19995000f, "MΩ", 1000000.0f, 2),
				new NumericResultRangeFormat(19995000f, 199950000f, "MΩ", 1000000.0f, 1),
				new NumericResultRangeFormat(199950000f, 1999500000f, "MΩ", 1000000.0f, 0)
		};
		/// <summary>
		/// Adds a fifth row in GΩ with scale 1e9, running from 1999500000 to 3005000000, that is
		/// 1.9995 to 3.005 GΩ, with the integer back at 2.
		/// </summary>
		public static NumericResultRangeFormat[] MPI505Riso1000VRanges = 
			new NumericResultRangeFormat[]{
				new NumericResultRangeFormat(0.0f, 1999500f, "kΩ", 1000.0f, 0),
				new NumericResultRangeFormat(1999500f, 19995000f, "MΩ", 1000000.0f, 2),
				new NumericResultRangeFormat(19995000f, 199950000f, "MΩ", 1000000.0f, 1),
				new NumericResultRangeFormat(199950000f, 1999500000f, "MΩ", 1000000.0f, 0),
				new NumericResultRangeFormat(1999500000f, 3005000000f, "GΩ", 1000000000.0f, 2)
		};

		// отличается от MPI512
		public static NumericResultRangeFormat[] MPI505RisoUisoRanges = 
			new NumericResultRangeFormat[] 
			{
				new NumericResultRangeFormat(
					0.0f
					, 999.5f
					, "V" 
					, 1.0f
					, 0
				)
				,new NumericResultRangeFormat(
					999.5f
					, 1200f
					, "kV" 
					, 1000.0f
					, 2
				)
			};
	}
}
