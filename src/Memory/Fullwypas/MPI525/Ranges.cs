/*
 * Adds three more range tables for the MPI525 in the same NumericResultRangeFormat layout as the
 * MPI520 ones.
 */
using System;
using Telbetor.Memory;

namespace Telbetor.Memory.Fullwypas.MPI525
{
    class MPI525Ranges
    {
        /// <summary>
        /// Follows the MPI520 1000 V layout, but the GΩ band runs to 10.005E+9 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] MPI525Riso2500VRanges = new NumericResultRangeFormat[] {
                new NumericResultRangeFormat(0.0f, 1.99995E+6f, "kΩ", 1000f, 0),
                new NumericResultRangeFormat(1.99995E+6f, 19.995E+6f, "MΩ", 1E+6f, 2),
                new NumericResultRangeFormat(19.995E+6f, 199.95E+6f, "MΩ", 1E+6f, 1),
                new NumericResultRangeFormat(199.95E+6f, 999.5E+6f, "MΩ", 1E+6f, 0),
                new NumericResultRangeFormat(999.5E+6f, 10.005E+9f, "GΩ", 1E+9f, 2)
            };

        /// <summary>
        /// One band up to 2700 V, with last argument 1.
        /// </summary>
        public static NumericResultRangeFormat[] MPI525RisoUisoRanges = new NumericResultRangeFormat[] {
                new NumericResultRangeFormat(0.0f, 2700f, "V", 1f, 1)
        };

        /// <summary>
        /// The unit label is empty and the factor is 1, with last argument 3, up to 9.9995.
        /// </summary>
        public static NumericResultRangeFormat[] MPI525RisoAB1AB2DARPIRanges = new NumericResultRangeFormat[] {
                new NumericResultRangeFormat(0.0f, 9.9995f, "", 1f, 3)
        };



    }
}
