/*
 * Static display-range tables for MIC2510 results: Riso tables, one per voltage in their names,
 * and tables for Rcont, temperature, current, capacitance, an absorption coefficient and voltage.
 * Each row gives a lower and an upper bound in base units, a unit label, the factor that unit
 * stands for and a small integer. Rows in each table ascend, and each row's upper bound is the
 * next row's lower bound. Within one unit that integer falls from 3 to 1 as values grow. The
 * arrays are public, static and mutable, so every reader shares the same instances.
 */
using System;

using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC2510
{
	/// <summary>
	/// Holds only static tables and has no instance members.
	/// </summary>
	class MIC2510Ranges
	{
		/// <summary>
		/// Units change at 999.95 of the current unit, where a value shown with one decimal would
		/// round up to 1000.0. So 999.95e3 Ω moves from the kΩ row to the MΩ row, whose last
		/// argument is 3. For example, 5e6 Ω lies in the second row, and dividing by 1e6 gives 5
		/// MΩ. The top row ends at 1999.95e9 Ω.
		/// </summary>
		public static NumericResultRangeFormat[] MIC2510Riso100VRanges = new NumericResultRangeFormat[]
                                                                              {
                                                                                new NumericResultRangeFormat(0.0f, 999.95e3f, "kΩ", 1e3f, 1),
                                                                                new NumericResultRangeFormat(999.95e3f, 9.9995e6f, "MΩ", 1e6f, 3),
                                                                                new NumericResultRangeFormat(9.9995e6f, 99.995e6f, "MΩ", 1e6f, 2),
                                                                                new NumericResultRangeFormat(99.995e6f, 999.95e6f, "MΩ", 1e6f, 1),
                                                                                new NumericResultRangeFormat(999.95e6f, 9.9995e9f, "GΩ", 1e9f, 3),
                                                                                new NumericResultRangeFormat(9.9995e9f, 99.995e9f, "GΩ", 1e9f, 2),
                                                                                new NumericResultRangeFormat(99.995e9f, 1999.95e9f, "GΩ", 1e9f, 1)
                                                                              };
		
		/// <summary>
		/// The first six rows match the 100V table, and only the top GΩ row differs: it ends at
		/// 4999.95e9 Ω, which is 4999.95 in GΩ with one decimal.
		/// </summary>
		public static NumericResultRangeFormat[] MIC2510Riso250VRanges = new NumericResultRangeFormat[]
                                                                              {
                                                                                new NumericResultRangeFormat(0.0f, 999.95e3f, "kΩ", 1e3f, 1),
                                                                                new NumericResultRangeFormat(999.95e3f, 9.9995e6f, "MΩ", 1e6f, 3),
                                                                                new NumericResultRangeFormat(9.9995e6f, 99.995e6f, "MΩ", 1e6f, 2),
                                                                                new NumericResultRangeFormat(99.995e6f, 999.95e6f, "MΩ", 1e6f, 1),
                                                                                new NumericResultRangeFormat(999.95e6f, 9.9995e9f, "GΩ", 1e9f, 3),
                                                                                new NumericResultRangeFormat(9.9995e9f, 99.995e9f, "GΩ", 1e9f, 2),
                                                                                new NumericResultRangeFormat(99.995e9f, 4999.95e9f, "GΩ", 1e9f, 1)
                                                                              };
		
		/// <summary>
		/// After the same seven lower rows, a TΩ row with factor 1e12 and last argument 3 starts at
		/// 999.95e9 Ω. It ends at 1000.50e9 Ω, which divides to 1.0005 TΩ.
		/// </summary>
		public static NumericResultRangeFormat[] MIC2510Riso500VRanges = new NumericResultRangeFormat[]
                                                                              {
                                                                                new NumericResultRangeFormat(0.0f, 999.95e3f, "kΩ", 1e3f, 1),
                                                                                new NumericResultRangeFormat(999.95e3f, 9.9995e6f, "MΩ", 1e6f, 3),
                                                                                new NumericResultRangeFormat(9.9995e6f, 99.995e6f, "MΩ", 1e6f, 2),
                                                                                new NumericResultRangeFormat(99.995e6f, 999.95e6f, "MΩ", 1e6f, 1),
                                                                                new NumericResultRangeFormat(999.95e6f, 9.9995e9f, "GΩ", 1e9f, 3),
                                                                                new NumericResultRangeFormat(9.9995e9f, 99.995e9f, "GΩ", 1e9f, 2),
                                                                                new NumericResultRangeFormat(99.995e9f, 999.95e9f, "GΩ", 1e9f, 1),
                                                                                new NumericResultRangeFormat(999.95e9f, 1000.50e9f, "TΩ", 1e12f, 3)
                                                                              };

		/// <summary>
		/// One table serves both voltages in its name. It matches the 500V table except that the TΩ
		/// row ends at 2000.50e9 Ω, which is 2.0005 TΩ.
		/// </summary>
		public static NumericResultRangeFormat[] MIC2510Riso1000V2500VRanges = new NumericResultRangeFormat[]
                                                                              {
                                                                                new NumericResultRangeFormat(0.0f, 999.95e3f, "kΩ", 1e3f, 1),
                                                                                new NumericResultRangeFormat(999.95e3f, 9.9995e6f, "MΩ", 1e6f, 3),
                                                                                new NumericResultRangeFormat(9.9995e6f, 99.995e6f, "MΩ", 1e6f, 2),
                                                                                new NumericResultRangeFormat(99.995e6f, 999.95e6f, "MΩ", 1e6f, 1),
                                                                                new NumericResultRangeFormat(999.95e6f, 9.9995e9f, "GΩ", 1e9f, 3),
                                                                                new NumericResultRangeFormat(9.9995e9f, 99.995e9f, "GΩ", 1e9f, 2),
                                                                                new NumericResultRangeFormat(99.995e9f, 999.95e9f, "GΩ", 1e9f, 1),
                                                                                new NumericResultRangeFormat(999.95e9f, 2000.50e9f, "TΩ", 1e12f, 3)
                                                                              };

		/// <summary>
		/// Matches the 100V table except that the top GΩ row ends at 3999.95e9 Ω, and it has no TΩ
		/// row.
		/// </summary>
		public static NumericResultRangeFormat[] MIC2510RisoAutoISORanges = new NumericResultRangeFormat[]
                                                                              {
                                                                                new NumericResultRangeFormat(0.0f, 999.95e3f, "kΩ", 1e3f, 1),
                                                                                new NumericResultRangeFormat(999.95e3f, 9.9995e6f, "MΩ", 1e6f, 3),
                                                                                new NumericResultRangeFormat(9.9995e6f, 99.995e6f, "MΩ", 1e6f, 2),
                                                                                new NumericResultRangeFormat(99.995e6f, 999.95e6f, "MΩ", 1e6f, 1),
                                                                                new NumericResultRangeFormat(999.95e6f, 9.9995e9f, "GΩ", 1e9f, 3),
                                                                                new NumericResultRangeFormat(9.9995e9f, 99.995e9f, "GΩ", 1e9f, 2),
                                                                                new NumericResultRangeFormat(99.995e9f, 3999.95e9f, "GΩ", 1e9f, 1)
                                                                              };

		/// <summary>
		/// Five rows with factor 1, so values stay in Ω, and the last argument grows toward zero.
		/// Negative values switch rows at -199.5 and 0, and positive values at 19.95 and 195.0. For
		/// example, 12.3 falls in [0, 19.95) with 2, -150 falls in [-199.5, 0) with 1, and 500
		/// falls in [195.0, 999.5) with 0.
		/// </summary>
		public static NumericResultRangeFormat[] MIC2510RcontRanges = new NumericResultRangeFormat[]
                                                                            {
                                                                              new NumericResultRangeFormat(-999.5f, -199.5f, "Ω", 1.0f, 0),
                                                                              new NumericResultRangeFormat(-199.5f, 0.0f, "Ω", 1.0f, 1),
                                                                              new NumericResultRangeFormat(0.0f, 19.95f, "Ω", 1.0f, 2),
                                                                              new NumericResultRangeFormat(19.95f, 195.0f, "Ω", 1.0f, 1),
                                                                              new NumericResultRangeFormat(195.0f, 999.5f, "Ω", 1.0f, 0),
                                                                            };

    /// <summary>
    /// A single row from -40 to 211.8 °F with one decimal. It spans the same temperatures as the
    /// Celsius table, since -40 °C is -40 °F and 99.9 °C is 211.82 °F.
    /// </summary>
    public static NumericResultRangeFormat[] MIC2510TemperatureFahrenheitRanges = new NumericResultRangeFormat[]
                                                                                      {
                                                                                        new NumericResultRangeFormat(-40.0f, 211.8f, "°F", 1.0f, 1)
                                                                                      };

    /// <summary>
    /// A single row from -40 to 99.9 °C, shown with factor 1 and last argument 1.
    /// </summary>
    public static NumericResultRangeFormat[] MIC2510TemperatureCelsiusRanges = new NumericResultRangeFormat[]
                                                                                      {
                                                                                        new NumericResultRangeFormat(-40f, 99.9f, "°C", 1f, 1),
                                                                                      };

    /// <summary>
    /// Covers 0 A up to 2000.5e-6 A, which is 2.0005 mA, stepping through nA, μA and mA with last
    /// arguments 3, 2, 1 within each unit. For example, 50e-9 A lies in the second row and gives 50
    /// nA with 2.
    /// </summary>
    public static NumericResultRangeFormat[] MIC2510CurrentRanges = new NumericResultRangeFormat[]
                                                                      {
                                                                        new NumericResultRangeFormat(0.0f, 9.9995e-9f, "nA", 1e-9f, 3),
                                                                        new NumericResultRangeFormat(9.9995e-9f, 99.995e-9f, "nA", 1e-9f, 2),
                                                                        new NumericResultRangeFormat(99.995e-9f, 999.95e-9f, "nA", 1e-9f, 1),
                                                                        new NumericResultRangeFormat(999.95e-9f, 9.9995e-6f, "μA", 1e-6f, 3),
                                                                        new NumericResultRangeFormat(9.9995e-6f, 99.995e-6f, "μA", 1e-6f, 2),
                                                                        new NumericResultRangeFormat(99.995e-6f, 999.95e-6f, "μA", 1e-6f, 1),
                                                                        new NumericResultRangeFormat(999.95e-6f, 2000.5e-6f, "mA", 1e-3f, 3)
                                                                      };

    /// <summary>
    /// The lowest bound is 0.9995e-9 F, not 0, so values below it lie in no row. nF values use last
    /// argument 0 up to 999.5e-9 F, and μF values use 1 up to 9.995e-6 F.
    /// </summary>
    public static NumericResultRangeFormat[] MIC2510CapRanges = new NumericResultRangeFormat[]
                                                                  {
                                                                    new NumericResultRangeFormat(0.9995e-9f, 999.5e-9f, "nF", 1e-9f, 0),
                                                                    new NumericResultRangeFormat(999.5e-9f, 9.995e-6f, "μF", 1e-6f, 1)
                                                                  };

    /// <summary>
    /// An empty unit label with factor 1 covers 0 to 1000 with last argument 2.
    /// </summary>
    public static NumericResultRangeFormat[] MIC2510AbsorptionCoefRanges = new NumericResultRangeFormat[]
                                                                  {
                                                                    new NumericResultRangeFormat(0.0f, 1000.0f, "", 1.0f, 2)
                                                                  };

    /// <summary>
    /// Covers 0 to 2600 V with factor 1 and last argument 0.
    /// </summary>
    public static NumericResultRangeFormat[] MIC2510UisoVoltageRanges = new NumericResultRangeFormat[]
                                                                  {
                                                                    new NumericResultRangeFormat(0, 2600, "V", 1, 0)
                                                                  };
	}

}
