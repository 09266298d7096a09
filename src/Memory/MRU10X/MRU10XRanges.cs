/*
 * Holds static range tables that ResultFormater.Format picks from to display MRU10X
 * earth-resistance, resistivity and electrode-distance values. Adjacent rows share boundaries, so
 * each table covers one unbroken span. The resistance rows switch from Ω to kΩ at 999.5, where the
 * fourth argument becomes 1000.
 */
using System;

namespace Telbetor.Memory.MRU10X
{
    internal class MRU10XRanges
    {
			public static NumericResultRangeFormat[] MRU10XEarthResistanceRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(0, 9.995F, "Ω", 1, 2),
				new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1, 1),
				new NumericResultRangeFormat(99.95F, 999.5F, "Ω", 1, 0),
				new NumericResultRangeFormat(999.5F, 9995, "kΩ", 1000, 2),
				new NumericResultRangeFormat(9995, 20050, "kΩ", 1000, 1)
			};

			public static NumericResultRangeFormat[] MRU10XRoRanges = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(0, 9.995F, "Ωm", 1, 2),
				new NumericResultRangeFormat(9.995F, 99.95F, "Ωm", 1, 1),
				new NumericResultRangeFormat(99.95F, 999.5F, "Ωm", 1, 0),
				new NumericResultRangeFormat(999.5F, 9995, "kΩm", 1000, 2),
				new NumericResultRangeFormat(9995, 99950, "kΩm", 1000, 1),
				new NumericResultRangeFormat(99950, 999500, "kΩm", 1000, 0)
			};

			/// <summary>
			/// A single row, spanning 1 to 50.5 m.
			/// </summary>
			public static NumericResultRangeFormat[] MRU10XElectrodeDistance = new NumericResultRangeFormat[] { 
				new NumericResultRangeFormat(1, 50.5F, "m", 1, 0)
			};
    }
}
