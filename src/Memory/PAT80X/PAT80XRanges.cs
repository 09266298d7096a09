/*
 * Static range tables for formatting PAT80X numeric results. Each array lists bands in ascending
 * order, and each band's upper bound equals the next band's lower bound, so the bands meet without
 * gaps from 0 up to the last upper bound. Each band also carries a unit string and two further
 * numbers that are passed to NumericResultRangeFormat. How a band is picked for a value is left to
 * the code that reads these tables.
 */
using System;

namespace Telbetor.Memory.PAT80X
{
    class PAT80XRanges
    {
        /// <summary>
        /// The unit switches from "mA" to "A" at the shared bound 0.2005.
        /// </summary>
        public static NumericResultRangeFormat[] PAT80XINOMRanges = {
            new NumericResultRangeFormat(0, 0.2005f, "mA", 0.001f, 0),
            new NumericResultRangeFormat(0.2005f, 25.5f, "A", 1, 0),
        };

        public static NumericResultRangeFormat[] PAT80XUNOMRanges = {
            new NumericResultRangeFormat(0, 500.5f, "V", 1, 0)
        };

        public static NumericResultRangeFormat[] PAT80XRPERanges = {
            new NumericResultRangeFormat(0, 0.9995f, "mΩ", 0.001f, 0),
            new NumericResultRangeFormat(0.9995f, 1.995f, "Ω", 1, 2)
        };

        public static NumericResultRangeFormat[] PAT80XR200mARanges = {
            new NumericResultRangeFormat(0, 19.995f, "Ω", 1, 2)
        };

        /// <summary>
        /// The three RISO tables have the same first two bands and differ only in the last upper
        /// bound: 99950000, 199950000 and 599950000. Each field's name carries the voltage it is
        /// for.
        /// </summary>
        public static NumericResultRangeFormat[] PAT80XRISO100VRanges = {
            new NumericResultRangeFormat(0, 1999500f, "kΩ", 1000, 0),
            new NumericResultRangeFormat(1999500f, 19995000f, "MΩ", 1000*1000, 2),
            new NumericResultRangeFormat(19995000f, 99950000f, "MΩ", 1000*1000, 1),
        };

        public static NumericResultRangeFormat[] PAT80XRISO250VRanges = {
            new NumericResultRangeFormat(0, 1999500f, "kΩ", 1000, 0),
            new NumericResultRangeFormat(1999500f, 19995000f, "MΩ", 1000*1000, 2),
            new NumericResultRangeFormat(19995000f, 199950000f, "MΩ", 1000*1000, 1),
        };

        public static NumericResultRangeFormat[] PAT80XRISO500VRanges = {
            new NumericResultRangeFormat(0, 1999500f, "kΩ", 1000, 0),
            new NumericResultRangeFormat(1999500f, 19995000f, "MΩ", 1000*1000, 2),
            new NumericResultRangeFormat(19995000f, 599950000f, "MΩ", 1000*1000, 1),
        };

        /// <summary>
        /// Both bands use "mA" and split at 0.003995.
        /// </summary>
        public static NumericResultRangeFormat[] PAT80XISUBIPEIDELTARanges = {
            new NumericResultRangeFormat(0, 0.003995f, "mA", 0.001f, 2),
            new NumericResultRangeFormat(0.003995f, 0.01995f, "mA", 0.001f, 1),
        };

        public static NumericResultRangeFormat[] PAT80XITRanges = {
            new NumericResultRangeFormat(0f, 0.0049995f, "mA", 0.001f, 3),
        };

        /// <summary>
        /// The unit switches from "VA" to "kVA" at the shared bound 999.5.
        /// </summary>
        public static NumericResultRangeFormat[] PAT80XPOWERSRanges = {
            new NumericResultRangeFormat(0f, 999.5f, "VA", 1, 0),
            new NumericResultRangeFormat(999.5f, 3995f, "kVA", 1000, 2),
        };
        
        public static NumericResultRangeFormat[] PAT80XPOWERIRanges = {
            new NumericResultRangeFormat(0f, 15.995f, "A", 1, 2),
        };

        public static NumericResultRangeFormat[] PAT80XPOWERURanges = {
            new NumericResultRangeFormat(0f, 265.95f, "V", 1, 1),
        };
    }
}
