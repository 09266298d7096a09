/*
 * Holds static range tables used when formatting MIE500 readings. Each table is an array of
 * NumericResultRangeFormat entries built from two bounds, a unit and two more numbers. In the
 * multi-entry tables each upper bound equals the next entry's lower bound, so the entries cover
 * one span without gaps.
 */
using System;

namespace Telbetor.Memory.MIE500
{
	/// <summary>
	/// Has only static members, and the empty public constructor adds nothing.
	/// </summary>
	internal class MIE500Ranges
	{
		public MIE500Ranges()
		{

		}

		/// <summary>
		/// Three entries covering 0 to 200.5 Ω, split at 9.995 and 99.95.
		/// </summary>
		public static NumericResultRangeFormat[] MIE500ZsRanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0, 9.995f, "Ω", 1, 2),
			new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1, 1),
			new NumericResultRangeFormat(99.95f, 200.5f, "Ω", 1, 0)};

		/// <summary>
		/// Starts at 1.15 A rather than 0. The last two entries switch to kA with 1000 as the
		/// fourth argument and reach 23050.
		/// </summary>
		public static NumericResultRangeFormat[] MIE500IkRanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(1.15f, 9.995f, "A", 1, 2),
			new NumericResultRangeFormat(9.995f, 99.95f, "A", 1, 1),
			new NumericResultRangeFormat(99.95f, 999.5f, "A", 1, 0),
			new NumericResultRangeFormat(999.5f, 9995f, "kA", 1000, 2),
			new NumericResultRangeFormat(9995f, 23050f, "kA", 1000, 1)};

		/// <summary>
		/// The RCD tables from here on each hold a single entry.
		/// </summary>
		public static NumericResultRangeFormat[] MIE500RCDUbRanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0, 50.05f, "V", 1, 1)};

		/// <summary>
		/// The Re tables differ by the current in their names: the 10 and 30 mA ones use kΩ with
		/// 1000, while 100, 300 and 500 mA use Ω with 1.
		/// </summary>
		public static NumericResultRangeFormat[] MIE500RCDRe10mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0, 5005f, "kΩ", 1000, 2)};

		public static NumericResultRangeFormat[] MIE500RCDRe30mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0, 1665f, "kΩ", 1000, 2)};

		public static NumericResultRangeFormat[] MIE500RCDRe100mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0, 500.5f, "Ω", 1, 0)};

		public static NumericResultRangeFormat[] MIE500RCDRe300mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0, 166.5f, "Ω", 1, 0)};

		public static NumericResultRangeFormat[] MIE500RCDRe500mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0, 100.5f, "Ω", 1, 0)};

		public static NumericResultRangeFormat[] MIE500RCDtaRanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(0, 500.5f, "ms", 1, 0)};

		/// <summary>
		/// The Ia tables have nonzero lower bounds, here 3.3 to 10.05 mA.
		/// </summary>
		public static NumericResultRangeFormat[] MIE500RCDIaSin10mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(3.3f, 10.05f, "mA", 1, 1)};

		public static NumericResultRangeFormat[] MIE500RCDIaSin30mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(9, 30.05f, "mA", 1, 1)};

		public static NumericResultRangeFormat[] MIE500RCDIaSin100mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(33, 100.5f, "mA", 1, 0)};

		public static NumericResultRangeFormat[] MIE500RCDIaSin300mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(90, 300.5f, "mA", 1, 0)};

		public static NumericResultRangeFormat[] MIE500RCDIaSin500mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(150, 500.5f, "mA", 1, 0)};

		public static NumericResultRangeFormat[] MIE500RCDIaPuls10mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(4, 20.05f, "mA", 1, 1)};

		/// <summary>
		/// The pulse tables reach higher upper bounds than the matching sine tables, such as 42.05
		/// mA here against 30.05 mA for the 30 mA sine table.
		/// </summary>
		public static NumericResultRangeFormat[] MIE500RCDIaPuls30mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(12, 42.05f, "mA", 1, 1)};

		public static NumericResultRangeFormat[] MIE500RCDIaPuls100mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(40, 140.5f, "mA", 1, 0)};

		public static NumericResultRangeFormat[] MIE500RCDIaPuls300mARanges = new NumericResultRangeFormat[]{
			new NumericResultRangeFormat(120, 420.5f, "mA", 1, 0)};
	}
}
