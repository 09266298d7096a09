/*
 * Holds static range tables for formatting this meter's voltage, frequency, impedance and Ik
 * readings, with impedance and Ik tables in both 2P and 4P variants. Adjacent rows share their
 * boundaries, and a row's unit changes where its fourth argument changes.
 */
using System;

namespace Telbetor.Memory.MZC310S
{
  internal class MZC310SRanges
  {
    public static NumericResultRangeFormat[] MZC310SVoltageRanges = new NumericResultRangeFormat[] {
      new NumericResultRangeFormat(       0,    440.5F, "V", 1,    0)
    };

    /// <summary>
    /// A single row, from 45 to 65.05 Hz.
    /// </summary>
    public static NumericResultRangeFormat[] MZC310SFrequencyRanges = new NumericResultRangeFormat[] {
      new NumericResultRangeFormat(45,      65.05F, "Hz", 1,  1)
    };

    public static NumericResultRangeFormat[] MZC310SZsRsXs2PRanges = new NumericResultRangeFormat[] {
      new NumericResultRangeFormat(       0,   19.995F, "Ω", 1,		2),
      new NumericResultRangeFormat( 19.995F,  199.95F,  "Ω", 1,		1)
    };

    /// <summary>
    /// Spans 1.15 to 40050 A, with kA rows from 1999.5 upward.
    /// </summary>
    public static NumericResultRangeFormat[] MZC310SIk2PRanges = new NumericResultRangeFormat[] {
      new NumericResultRangeFormat(1.15F,  1.9995F,	"A", 1,		3),
      new NumericResultRangeFormat(1.9995F,  19.995F,	"A", 1,		2),
      new NumericResultRangeFormat(19.995F,  199.95F,	"A", 1,		1),
      new NumericResultRangeFormat(199.95F,  1999.5F,	"A", 1,		0),
      new NumericResultRangeFormat(1999.5F,  19995, "kA", 1000,	2),
      new NumericResultRangeFormat(19995F,    40050, "kA", 1000,	1)
    };

    /// <summary>
    /// The bounds end at 1.9995, and these rows use mΩ with 0.001 as the fourth argument, where the
    /// other tables use 1 or 1000.
    /// </summary>
    public static NumericResultRangeFormat[] MZC310SZsRsXs4PRanges = new NumericResultRangeFormat[] {
      new NumericResultRangeFormat(0,    0.19995F, "mΩ", 0.001F,    1),
      new NumericResultRangeFormat(0.19995F,  1.9995F, "mΩ", 0.001F,    0)
    };

    /// <summary>
    /// Starts at 115 A, a hundred times the floor of the 2P table, and ends at 230500.
    /// </summary>
    public static NumericResultRangeFormat[] MZC310SIk4PUlnRanges = new NumericResultRangeFormat[] {
      new NumericResultRangeFormat(115,         199.95F, "A", 1,  1),
      new NumericResultRangeFormat(199.95F,  1999.5F,  "A", 1,  0),
      new NumericResultRangeFormat(1999.5F,  19995,   "kA", 1000,  2),
      new NumericResultRangeFormat(19995,   199950,   "kA", 1000,  1),
      new NumericResultRangeFormat(199950,  230500,   "kA", 1000,  0)
    };

    /// <summary>
    /// Matches the Uln table in every row except the last upper bound, which is 400500 instead of
    /// 230500.
    /// </summary>
    public static NumericResultRangeFormat[] MZC310SIk4PUllRanges = new NumericResultRangeFormat[] {
      new NumericResultRangeFormat(115,  199.95F, "A", 1,  1),
      new NumericResultRangeFormat(199.95F,  1999.5F, "A", 1,  0),
      new NumericResultRangeFormat(1999.5F,  19995,   "kA", 1000,  2),
      new NumericResultRangeFormat(19995,   199950,   "kA", 1000,  1),
      new NumericResultRangeFormat(199950,  400500,   "kA", 1000,  0)
    };
  }
}
