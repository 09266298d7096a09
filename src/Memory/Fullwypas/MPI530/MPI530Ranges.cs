/*
 * Holds static tables that choose how MPI-530 results are displayed, with one array of
 * NumericResultRangeFormat per measured quantity. In each row, the first two numbers bound a range
 * in base units and the string is the unit shown. The fourth number is the factor from the base
 * unit to that unit, as the 1000 on klx and kΩ rows and the 0.001 on mA rows show. The last number
 * drops as the values grow and matches the number of digits kept after the decimal point.
 */
using Telbetor.Memory.Common;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    /// <summary>
    /// Zakresy wyników dla przyrzadu MPI-530 IT
    /// </summary>
    internal class MPI530Ranges
    {
        /// <summary>
        /// Upper bounds sit half a last digit above a round value. For example, 99.96 lx would
        /// round to 100.0 at one decimal, so it falls in the next row and shows as 100. A value of
        /// 5000 lx falls in 999.5..9995 and shows as 5000/1000 = 5.00 klx.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530LuxRanges = {
                            new NumericResultRangeFormat(0, 99.95f, "lx", 1, 1),
                            new NumericResultRangeFormat(99.95f, 999.5f, "lx", 1, 0),
                            new NumericResultRangeFormat(999.5f, 9995.0f, "klx", 1000, 2),
                            new NumericResultRangeFormat(9995.0f, 19950.0f, "klx", 1000, 1)
                        };

        /// <summary>
        /// Three rows, from 0.000 Ω up to 1999.95, with one decimal fewer per decade.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530ZsReRanges = {
                            new NumericResultRangeFormat(0, 19.9995f, "Ω", 1, 3),
                            new NumericResultRangeFormat(19.9995f, 199.995f, "Ω", 1, 2),
                            new NumericResultRangeFormat(199.995f, 1999.95f, "Ω", 1, 1)
                        };

        public static NumericResultRangeFormat[] MPI530RsXsRanges = {
                            new NumericResultRangeFormat(0, 19.9995f, "Ω", 1, 3)
                        };

        /// <summary>
        /// Times are kept in seconds throughout, and only the number of decimals changes between
        /// rows.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530ZSwitchOffTimeRanges = {
                            new NumericResultRangeFormat(0, 0.095f, "s", 1, 3),
                            new NumericResultRangeFormat(0.095f, 0.95f, "s", 1, 1),
                            new NumericResultRangeFormat(0.95f, 5.05f, "s", 1, 0)
                        };

        /// <summary>
        /// The top row switches to kΩ, so 1500 Ω is shown as 1.50 kΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530Re3p3pClamps4pRanges = {
                            new NumericResultRangeFormat(0, 9.995f, "Ω", 1, 2),
                            new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1, 1),
                            new NumericResultRangeFormat(99.95f, 999.5f, "Ω", 1, 0),
                            new NumericResultRangeFormat(999.5f, 1995.0f, "kΩ", 1000, 2)
                        };

        /// <summary>
        /// Starts with no decimals in Ω and continues in kΩ up to 49950 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530RHRSRanges = {
                            new NumericResultRangeFormat(0, 999.5f, "Ω", 1, 0),
                            new NumericResultRangeFormat(999.5f, 9995f, "kΩ", 1000, 2),
                            new NumericResultRangeFormat(9995f, 49950f, "kΩ", 1000, 1)
                        };

        public static NumericResultRangeFormat[] MPI530DoubleClampsRanges = {
                            new NumericResultRangeFormat(0, 9.995f, "Ω", 1, 2),
                            new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1, 1)
                        };

        /// <summary>
        /// The meter table goes to 99950; the feet table below continues to 999500 with a fifth row
        /// that has no decimals.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530RoMetersRanges = {
                            new NumericResultRangeFormat(0, 99.95f, "Ωm", 1, 1 ),
                            new NumericResultRangeFormat(99.95f, 999.5f, "Ωm", 1, 0 ),
                            new NumericResultRangeFormat(999.5f, 9995, "kΩm", 1000, 2  ),
                            new NumericResultRangeFormat(9995, 99950, "kΩm", 1000, 1)
                        };

        public static NumericResultRangeFormat[] MPI530RoFeetRanges = {
                            new NumericResultRangeFormat(0, 99.95f, "Ωft", 1, 1 ),
                            new NumericResultRangeFormat(99.95f, 1999.5f, "Ωft", 1, 0 ),
                            new NumericResultRangeFormat(999.5f, 9995, "kΩft", 1000, 2  ),
                            new NumericResultRangeFormat(9995, 99950, "kΩft", 1000, 1 ),
                            new NumericResultRangeFormat(99950, 999500, "kΩft", 1000, 0)
                        };

        /// <summary>
        /// The factor 0.001 turns amperes into mA: 0.05 A gives 0.05/0.001 = 50.0 mA, and values
        /// from 0.9995 A upward are shown in A.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530IlRanges = {
                            new NumericResultRangeFormat(0, 0.09995f, "mA", 0.001f, 1 ),
                            new NumericResultRangeFormat(0.09995f, 0.9995f, "mA", 0.001f, 0 ),
                            new NumericResultRangeFormat(0.9995f, 9.995f, "A", 1, 2 )
                        };

        /// <summary>
        /// The electrode-distance tables start at 1 rather than 0 and show whole numbers only.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530ElectrodeDistanceMetersRanges = {
                            new NumericResultRangeFormat(1, 30.5f, "m", 1, 0)
                        };

        public static NumericResultRangeFormat[] MPI530ElectrodeDistanceFeetRanges = {
                            new NumericResultRangeFormat(1, 90.5f, "ft", 1, 0)
                        };

        public static NumericResultRangeFormat[] MPI530NoiseVoltageRanges = {
                            new NumericResultRangeFormat(0, 100.5f, "V", 1, 0)
                        };

        public static NumericResultRangeFormat[] MPI530NoiseFrequencyRanges = {
                            new NumericResultRangeFormat(0, 65.05f, "Hz", 1, 1)
                        };

        /// <summary>
        /// Resistances are in ohms, so 5000000 Ω falls in the second row and shows as 5.00 MΩ.
        /// Values of 999500000 Ω and above switch to GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530Riso1000VRanges = {
                            new NumericResultRangeFormat(0, 1999950f, "kΩ", 1000, 0 ),
                            new NumericResultRangeFormat(1999950f, 19995000f, "MΩ", 1000000, 2 ),
                            new NumericResultRangeFormat(19995000f, 199950000f, "MΩ", 1000000, 1 ),
                            new NumericResultRangeFormat(199950000f, 999500000f, "MΩ", 1000000, 0 ),
                            new NumericResultRangeFormat(999500000f, 10005000000f, "GΩ", 1000000000, 2 )
                        };
    }
}
