/*
 * Holds static range tables for formatting loop-impedance results and the Ik currents derived from
 * them, in both normal and RCD modes.
 */
using System;

namespace Telbetor.Memory.MZC30XX
{
    internal class MZC30XXRanges
    {
			public static NumericResultRangeFormat[] MZC30XZsRsXsRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(0,		19.995F,	"Ω", 1,		2),
				new NumericResultRangeFormat(19.995F,	199.95F,	"Ω", 1,		1)
			};

			/// <summary>
			/// A single row, from -90 to 90.05 degrees.
			/// </summary>
			public static NumericResultRangeFormat[] MZC30XPhaseAngleRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(-90F,		90.05F,	"°", 1,		1)
			};

			/// <summary>
			/// Starts at 1.15 A, switches to kA at 1999.5 A and ends at 23050 A.
			/// </summary>
			public static NumericResultRangeFormat[] MZC30XIkRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(1.15F,	19.995F,	"A", 1,		2),
				new NumericResultRangeFormat(19.995F,	199.95F,	"A", 1,		1),
				new NumericResultRangeFormat(199.95F,	1999.5F,	"A", 1,		0),
				new NumericResultRangeFormat(1999.5F,   23050,		"kA", 1000,	1)
			};

			public static NumericResultRangeFormat[] MZC30XZsRCDRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(0,		1999.5F,	"Ω", 1,		0)
			};

			/// <summary>
			/// The RCD current table starts ten times lower, at 0.115 A, and ends at 230.5 A.
			/// </summary>
			public static NumericResultRangeFormat[] MZC30XIkRCDRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(0.115F,	1.9995F,	"A", 1,		3),
				new NumericResultRangeFormat(1.9995F,	19.995F,	"A", 1,		2),
				new NumericResultRangeFormat(19.995F,	199.95F,	"A", 1,		1),
				new NumericResultRangeFormat(199.95F,	230.5F,	"A", 1,		0)
			}; 
    }
}
