/*
 * Holds static tables of display bands for MIC-50XX readings: contact resistance, insulation
 * resistance per test voltage, current, capacitance, a unitless coefficient, voltage, a DD value
 * and time. Each entry gives a lower and upper bound in base units, a unit label, a scale that
 * matches the label (1000 for kΩ, 1e6 for MΩ, 1e-9 for nA), and a small integer. Within one table,
 * each entry's lower bound equals the previous entry's upper bound, so the bands cover the span
 * without gaps. Inside one unit, the integer drops by one as the upper bound grows tenfold, and it
 * goes back up when the unit changes.
 */
using System;

namespace Telbetor.Memory.MIC50XX
{
    /// <summary>
    /// Only holds data. Every member is a public static array that is built once and can be reached
    /// by any caller in the assembly.
    /// </summary>
    internal class MIC50XXRanges
    {
        /// <summary>
        /// Covers 0 to 999.5 Ω in three bands. For example, 19.995 sits 0.005 below 20, and 199.95
        /// sits 0.05 below 200, each with a scale of 1.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRcontRanges = new NumericResultRangeFormat[]
       {
             new NumericResultRangeFormat(0, 19.995f, "Ω", 1, 2),
             new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1, 1), 
             new NumericResultRangeFormat(199.95f, 999.5f, "Ω", 1, 0)                
       };

        /// <summary>
        /// Uses six bands that all later Riso tables share up to 9.995e9. The kΩ band ends at
        /// 999500, which is 999.5 kΩ. The first MΩ band ends at 9.995e6, which is 9.995 MΩ. The
        /// last band runs from 9.995 GΩ to 100.005 GΩ, and its integer drops straight from 2 to 0.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso50VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 1.00005e11f, "GΩ", 1e9f, 0)
        };

        /// <summary>
        /// Same as the 50 V table except for the top bound, which is 2.00005e11 (200.005 GΩ).
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso100VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 2.00005e11f, "GΩ", 1e9f, 0)
        };

        /// <summary>
        /// Same as the 50 V table except for the top bound, which is 5.00005e11 (500.005 GΩ).
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso250VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 5.00005e11f, "GΩ", 1e9f, 0)
        };

        /// <summary>
        /// Eight bands. It adds a GΩ band with integer 1 up to 9.995e10, a band with integer 0 up
        /// to 9.995e11, and a TΩ band (scale 1e12) that ends at 1.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso500VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 1.005e12f, "TΩ", 1e12f, 2)

        };

        /// <summary>
        /// Same eight bands as the 500 V table, with the TΩ band ending at 1.505e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso750VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 1.505e12f, "TΩ", 1e12f, 2)
        };

        /// <summary>
        /// Same eight bands as the 500 V table, with the TΩ band ending at 2.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso1000VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 2.005e12f, "TΩ", 1e12f, 2)
        };

        /// <summary>
        /// Same eight bands as the 500 V table, with the TΩ band ending at 3.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso1500VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 3.005e12f, "TΩ", 1e12f, 2)
        };

        /// <summary>
        /// Same eight bands as the 500 V table, with the TΩ band ending at 4.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso2000VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 4.005e12f, "TΩ", 1e12f, 2)
        };

        /// <summary>
        /// Same eight bands as the 500 V table, with the TΩ band ending at 5.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso2500VRanges = new NumericResultRangeFormat[]
        {
           new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 5.005e12f, "TΩ", 1e12f, 2)
        };

        /// <summary>
        /// Same eight bands as the 500 V table, with the TΩ band ending at 6.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso3000VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 6.005e12f, "TΩ", 1e12f, 2)
        };

        /// <summary>
        /// Same eight bands as the 500 V table, with the TΩ band ending at 7.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso3500VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 7.005e12f, "TΩ", 1e12f, 2)
        };

        /// <summary>
        /// Same eight bands as the 500 V table, with the TΩ band ending at 8.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso4000VRanges = new NumericResultRangeFormat[]
        {
             new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 8.005e12f, "TΩ", 1e12f, 2)
        };

        /// <summary>
        /// Nine bands. The first TΩ band runs up to 9.995e12, and a second TΩ band with integer 1
        /// extends the top to 1.505e13.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRiso5000VRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 999500, "kΩ", 1000, 0),
            new NumericResultRangeFormat(999500, 9.995e6f, "MΩ", 1e6f, 2),
            new NumericResultRangeFormat(9.995e6f, 9.995e7f, "MΩ", 1e6f, 1),
            new NumericResultRangeFormat(9.995e7f, 9.995e8f, "MΩ", 1e6f, 0),
            new NumericResultRangeFormat(9.995e8f, 9.995e9f, "GΩ", 1e9f, 2),
            new NumericResultRangeFormat(9.995e9f, 9.995e10f, "GΩ", 1e9f, 1),
            new NumericResultRangeFormat(9.995e10f, 9.995e11f, "GΩ", 1e9f, 0),
            new NumericResultRangeFormat(9.995e11f, 9.995e12f, "TΩ", 1e12f, 2),
             new NumericResultRangeFormat(9.995e12f, 1.505e13f, "TΩ", 1e12f, 1)
        };

        /// <summary>
        /// Current from 0 to 0.009995 A. It uses three nA bands with integers 2, 1 and 0, then
        /// three μA bands with 2, 1 and 0, then one mA band with 2. For example, 9.995e-7 A divided
        /// by the 1e-6 scale is 0.9995 μA.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXCurrentRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0,9.995e-9f, "nA", 1e-9f, 2),
            new NumericResultRangeFormat(9.995e-9f, 9.995e-8f, "nA", 1e-9f, 1),
            new NumericResultRangeFormat(9.995e-8f, 9.995e-7f, "nA", 1e-9f, 0),
            new NumericResultRangeFormat(9.995e-7f, 9.995e-6f, "μA", 1e-6f, 2),
            new NumericResultRangeFormat(9.995e-6f, 9.995e-5f, "μA", 1e-6f, 1),
            new NumericResultRangeFormat(9.995e-5f, 0.0009995f, "μA", 1e-6f, 0),
            new NumericResultRangeFormat(0.0009995f, 0.009995f, "mA", 1e-3f, 2)            
        };

        /// <summary>
        /// Unlike the other tables, the lowest bound is 9.995e-10 rather than 0. The nF band with
        /// integer 0 runs to 9.995e-7, and the μF band ends at 4.9995e-5.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXCapRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(9.995e-10f, 9.995e-7f, "nF", 1e-9f, 0),
            new NumericResultRangeFormat(9.995e-7f, 4.9995e-5f, "μF", 1e-6f, 2)
        };

        /// <summary>
        /// Unitless values, with an empty label and a scale of 1. The integer steps 3, 2, 1, 0
        /// across bands ending at 9.9995, 99.995, 999.95 and 1000.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXAbsorptionCoefRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 9.9995f , "", 1, 3),
            new NumericResultRangeFormat(9.9995f, 99.995f, "", 1, 2),
            new NumericResultRangeFormat(99.995f, 999.95f, "", 1, 1),
            new NumericResultRangeFormat(999.95f, 1000f, "", 1, 0)
        };

        /// <summary>
        /// Volts up to 999.5, then a kV band with scale 1000 up to 5500. For example, 2500 V
        /// divided by 1000 gives 2.5 kV.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXUisoVoltageRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0, 9.995f, "V", 1, 2),
            new NumericResultRangeFormat(9.995f, 99.95f , "V", 1, 1),
            new NumericResultRangeFormat(99.95f, 999.5f, "V", 1, 0), 
            new NumericResultRangeFormat(999.5f, 5500f, "kV", 1000, 2)
        };

        /// <summary>
        /// A single band from 0.001 to 9.999 with no unit and integer 3, so it has no zero lower
        /// bound.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRisoDDRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0.001f, 9.999f , "", 1, 3)            
        };

        /// <summary>
        /// A single band of whole seconds from 0 to 5999.
        /// </summary>
        public static NumericResultRangeFormat[] MIC50XXRisoTimeRanges = new NumericResultRangeFormat[]
        {
            new NumericResultRangeFormat(0f, 5999f , "s", 1, 0)            
        };

    }
}
