/*
 * Holds the static display-range tables for the meters' results, one array of
 * NumericResultRangeFormat bands per quantity. The per-meter jagged arrays group four tables in
 * the order given by RangesIndex, so a caller can pick a table by meter and quantity. Each band
 * gives lower and upper bounds, a unit label, a scale for that unit and a final small integer.
 */
using System;

namespace Telbetor.Memory.MICXX00
{
	internal class MICXX00Ranges
	{
		/// <summary>
		/// Each value is the position of its table inside MIC1000Ranges and MIC2500Ranges, so
		/// reordering either array breaks lookups by this index.
		/// </summary>
		public enum RangesIndex
		{
			RisoRanges = 0,
			RRanges = 1,
			AbRanges = 2,
			UisoRanges = 3
		}

		/// <summary>
		/// (float)10e2 is 1000, 10e5 is 1e6 and 10e8 is 1e9, matching kΩ, MΩ and GΩ. kΩ has two
		/// bands (last argument 2, 1) and MΩ and GΩ three each (3, 2, 1). Edges step tenfold at
		/// 9.9995 × 10^n, and the top band ends at 1.1005e11.
		/// </summary>
		public static NumericResultRangeFormat[] MIC1000RisoRanges = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, 99995.0f, "kΩ", (float)10e2, 2 ),
			new NumericResultRangeFormat(99995.0f, 999950.0f, "kΩ", (float)10e2, 1),
			new NumericResultRangeFormat(999950.0f, (float)9.9995e6, "MΩ", (float)10e5, 3),
			new NumericResultRangeFormat((float)9.9995e6, 	(float)9.9995e7, "MΩ", (float)10e5, 2),
			new NumericResultRangeFormat((float)9.9995e7, 	(float)9.9995e8, "MΩ", (float)10e5, 1),
			new NumericResultRangeFormat((float)9.9995e8, 	(float)9.9995e9, "GΩ", (float)10e8, 3),
			new NumericResultRangeFormat((float)9.9995e9, 	(float)9.9995e10, "GΩ", (float)10e8, 2),
			new NumericResultRangeFormat((float)9.9995e10, (float)1.1005e11, "GΩ", (float)10e8, 1)
		};

		/// <summary>
		/// A single band from 0 to 399.95 Ω with scale 1.
		/// </summary>
		public static NumericResultRangeFormat[] MIC1000RRanges = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, (float)3.9995e2, "Ω", 1.0f, 1)
		};

		public static NumericResultRangeFormat[] MIC1000AbRanges = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, 100.0f, "", 1.0f, 2)
		};

		/// <summary>
		/// Up to 999.95 the value stays in volts, with the last argument going 3, 2, 1. Above that
		/// it is shown in kV with scale 1000, capped at 1100.
		/// </summary>
		public static NumericResultRangeFormat[] MIC1000UisoRanges = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, 9.9995f, "V", 1.0f, 3),
			new NumericResultRangeFormat(9.9995f, 99.995f, "V", 1.0f, 2),
			new NumericResultRangeFormat(99.995f, 999.95f, "V", 1.0f, 1),
			new NumericResultRangeFormat(999.95f, 1100.0f, "kV", 1000.0f, 3)
		};

		/// <summary>
		/// Entries must follow the RangesIndex order: resistance, R, absorption, voltage.
		/// </summary>
		public static NumericResultRangeFormat[][] MIC1000Ranges = new NumericResultRangeFormat[][]
		{
			MIC1000RisoRanges,
			MIC1000RRanges,
			MIC1000AbRanges,
			MIC1000UisoRanges
		};

		/// <summary>
		/// The same bands as the 1000 table up to 9.9995e10, plus a GΩ band to 9.9995e11 with last
		/// argument 1 and a ninth GΩ band with last argument 0 up to 1.1005e12.
		/// </summary>
		public static NumericResultRangeFormat[] MIC2500RisoRanges = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, (float)99.995e3, "kΩ", (float)10e2, 2 ),
			new NumericResultRangeFormat((float)99.995e3, 999950.0f, "kΩ", (float)10e2, 1),
			new NumericResultRangeFormat(999950.0f, (float)9.9995e6, "MΩ", (float)10e5, 3),
			new NumericResultRangeFormat((float)9.9995e6, 	(float)9.9995e7, "MΩ", (float)10e5, 2),
			new NumericResultRangeFormat((float)9.9995e7, 	(float)9.9995e8, "MΩ", (float)10e5, 1),
			new NumericResultRangeFormat((float)9.9995e8, 	(float)9.9995e9, "GΩ", (float)10e8, 3),
			new NumericResultRangeFormat((float)9.9995e9, 	(float)9.9995e10, "GΩ", (float)10e8, 2),
			new NumericResultRangeFormat((float)9.9995e10, (float)9.9995e11, "GΩ", (float)10e8, 1),
			new NumericResultRangeFormat((float)9.9995e11, (float)1.1005e12, "GΩ", (float)10e8, 0)
		};

		public static NumericResultRangeFormat[] MIC2500RRanges = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, (float)3.9995e2, "Ω", 1.0f, 1)
		};

		public static NumericResultRangeFormat[] MIC2500AbRanges = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, 100.0f, "", 1.0f, 2)
		};

		/// <summary>
		/// Matches the 1000 voltage table except that the kV band reaches 2750 instead of 1100.
		/// </summary>
		public static NumericResultRangeFormat[] MIC2500UisoRanges = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, 9.9995f, "V", 1.0f, 3),
			new NumericResultRangeFormat(9.9995f, 99.995f, "V", 1.0f, 2),
			new NumericResultRangeFormat(99.995f, 999.95f, "V", 1.0f, 1),
			new NumericResultRangeFormat(999.95f, 2750.0f, "kV", 1000.0f, 3)
		};

		public static NumericResultRangeFormat[][] MIC2500Ranges = new NumericResultRangeFormat[][]
		{
			MIC2500RisoRanges,
			MIC2500RRanges,
			MIC2500AbRanges,
			MIC2500UisoRanges
		};

		/// <summary>
		/// Uses exact scales such as 1e3f instead of the 10eN forms. A single kΩ band reaches
		/// 999.95e3, and a TΩ band tops out at 5.0005e12.
		/// </summary>
		public static NumericResultRangeFormat[] MIC5000ResistanceRanges = new NumericResultRangeFormat[]
		{
			//looking at the internal MIC10002500 code it seems that thepoint value is determined by lower bound of a range
			//such that if value is 99.995x10e3 it will be considered to be in the next range
			new NumericResultRangeFormat(0.0f, 	999.95e3f, "kΩ", 	1e3f, 1),
			new NumericResultRangeFormat(999.95e3f, 	9.9995e6f, "MΩ", 1e6f, 3),
			new NumericResultRangeFormat(9.9995e6f, 	9.9995e7f, "MΩ", 1e6f, 2),
			new NumericResultRangeFormat(9.9995e7f, 	9.9995e8f, "MΩ", 1e6f, 1),
			new NumericResultRangeFormat(9.9995e8f, 	9.9995e9f, "GΩ", 1e+09f, 3),
			new NumericResultRangeFormat(9.9995e9f, 	9.9995e10f, "GΩ", 1e+09f, 2),
			new NumericResultRangeFormat(9.9995e10f, 	9.9995e11f, "GΩ", 1e+09f, 1),
			new NumericResultRangeFormat(9.9995e11f, 	5.0005e12f, "TΩ", 1e+12f, 3)
		};

		/// <summary>
		/// Current bands run through nA and μA, three each with last argument 3, 2, 1, then a
		/// single mA band ending at 2.0005e-3 A.
		/// </summary>
		public static NumericResultRangeFormat[] MIC5000CurrentRanges = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, 	9.9995e-9f, "nA", 1e-9f, 3),
			new NumericResultRangeFormat(9.9995e-9f, 	9.9995e-8f, "nA", 1e-9f, 2),
			new NumericResultRangeFormat(9.9995e-8f, 	9.9995e-7f, "nA", 1e-9f, 1),
			new NumericResultRangeFormat(9.9995e-7f, 	9.9995e-6f, "μA", 1e-6f, 3),
			new NumericResultRangeFormat(9.9995e-6f, 	9.9995e-5f, "μA", 1e-6f, 2),
			new NumericResultRangeFormat(9.9995e-5f, 	0.99995e-3f, "μA", 1e-6f, 1),
			new NumericResultRangeFormat(0.99995e-3f, 	2.0005e-3f, "mA", 1e-3f, 3)
		};

		/// <summary>
		/// A single unitless band from 0 to 100 with last argument 2.
		/// </summary>
		public static NumericResultRangeFormat[] MIC5000AbsorptionCoefficients = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, 100.0f, "", 1.0f, 2)
		};

		/// <summary>
		/// One volt band from 0 to 10000 with last argument 0.
		/// </summary>
		public static NumericResultRangeFormat[] MIC5000LastVoltage = new NumericResultRangeFormat[]
		{
			new NumericResultRangeFormat(0.0f, 10000.0f, "V", 1.0f, 0)
		};
	}
}
