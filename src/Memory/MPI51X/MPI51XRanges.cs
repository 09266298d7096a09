/*
 * Defines the display ranges for a family of meters' stored results, one static array per quantity
 * named in the field. Each row gives a lower bound, an upper bound, a unit string, a scale and an
 * integer. The integer shrinks as the bounds grow within one unit and restarts when the unit
 * changes. In every multi-row table each upper bound is the next row's lower bound, so rows run in
 * ascending order with no gaps. The scale equals the unit's SI prefix multiplier everywhere except
 * the IaSin, IaPuls and IaDC tables, whose bounds are already in mA with scale 1.
 */
using System;

namespace Telbetor.Memory.MPI51X
{
	/// <summary>
	/// Has no access modifier and is therefore internal. Every field is a public static array, not
	/// readonly, shared by all callers.
	/// </summary>
	class MPI51XRanges
    {

         /// <summary>
         /// A single row from 0.0 to 440.5 with integer 0, so 0.5 and 230.4 fall in the same row.
         /// </summary>
         public static NumericResultRangeFormat[] MPI51XVoltageRanges = new NumericResultRangeFormat[] 
        {
            new NumericResultRangeFormat(
                  0.0f
                , 440.5f
                , "V" 
                , 1.0f
                , 0
            )
        };
        /// <summary>
        /// Splits at 19.995 and 199.95. For example, 12.3 lands in the first row with integer 2,
        /// 45.0 in the second with 1, and 250.0 in the third with 0. Anything above 1999.5 lies
        /// outside every row.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XZsReRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 19.995f
                    , "Ω" 
                    , 1.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      19.995f
                    , 199.95f
                    , "Ω" 
                    , 1.0f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      199.95f
                    , 1999.5f
                    , "Ω" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// Has the same first two rows as MPI51XZsReRanges but no third row, so the table ends at
        /// 199.95.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRsXsRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 19.995f
                    , "Ω" 
                    , 1.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      19.995f
                    , 199.95f
                    , "Ω" 
                    , 1.0f
                    , 1
                )
               
            };
        /// <summary>
        /// Starts at 0.058, so smaller values match no row. At 1999.5 the unit changes to kA with
        /// scale 1000 and the integer jumps back to 2. For example, 2500.0 falls in the fifth row
        /// as 2.5 kA, and 30000.0 in the sixth as 30 kA with integer 1.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XIkRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.058f
                    , 1.9995f
                    , "A" 
                    , 1.0f
                    , 3
                )
                ,new NumericResultRangeFormat(
                      1.9995f
                    , 19.995f
                    , "A" 
                    , 1.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      19.995f
                    , 199.95f
                    , "A" 
                    , 1.0f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      199.95f
                    , 1999.5f
                    , "A" 
                    , 1.0f
                    , 0
                )
                ,new NumericResultRangeFormat(
                      1999.5f
                    , 19995f
                    , "kA" 
                    , 1000.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      19995f
                    , 40050f
                    , "kA" 
                    , 1000.0f
                    , 1
                )
            };
        /// <summary>
        /// Uses the same split points as MPI51XZsReRanges but tops out at 400.5.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRcontRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 19.995f
                    , "Ω" 
                    , 1.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      19.995f
                    , 199.95f
                    , "Ω" 
                    , 1.0f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      199.95f
                    , 400.5f
                    , "Ω" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// A single row up to 50.05 V with integer 1.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDUbRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 50.05f
                    , "V" 
                    , 1.0f
                    , 1
                )
            };
                    
        /// <summary>
        /// Bounds are in ohms although the unit is kΩ. Scale 1000 maps 5005.0 to 5.005 kΩ, and the
        /// next table's 1665.0 to 1.665 kΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDRe10mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 5005.0f
                    , "kΩ" 
                    , 1000.0f
                    , 2
                )
            };
        public static NumericResultRangeFormat[] MPI51XRCDRe30mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 1665.0f
                    , "kΩ" 
                    , 1000.0f
                    , 2
                )
            };
        /// <summary>
        /// From here the Re tables use plain Ω with integer 0; the top bound falls from 500.5 to
        /// 166.5, 100.5 and 50.5.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDRe100mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 500.5f
                    , "Ω" 
                    , 1.0f
                    , 0
                )
            };
        public static NumericResultRangeFormat[] MPI51XRCDRe300mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 166.5f
                    , "Ω" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// The ceiling of 100.5 Ω sits between the 300 mA table's 166.5 and the 1000 mA table's
        /// 50.5.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDRe500mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 100.5f
                    , "Ω" 
                    , 1.0f
                    , 0
                )
            };
        public static NumericResultRangeFormat[] MPI51XRCDRe1000mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 50.5f
                    , "Ω" 
                    , 1.0f
                    , 0
                )
            };

        
        /// <summary>
        /// These Ia tables store milliamperes directly with scale 1, whereas MPI502Ranges and
        /// MPI505Ranges store amperes with scale 0.001. So 3.3 here stands for the same current as
        /// 0.0033 there, and a bound compared against these rows has to be in the matching unit.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaSin10mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      3.3f
                    , 10.05f
                    , "mA" 
                    , 1.0f
                    , 1
                )
            };
        /// <summary>
        /// Runs 9.0 to 30.05 with integer 1, the same span as the 0.009 to 0.03005 A row in the
        /// other range classes.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaSin30mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                       9.0f
                    , 30.05f
                    , "mA" 
                    , 1.0f
                    , 1
                )
            };
        /// <summary>
        /// From 100 mA up the Sin tables use integer 0, while the 10 and 30 mA tables use 1.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaSin100mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      33.0f
                    , 100.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// Covers 90.0 to 300.5 mA.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaSin300mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      90.0f
                    , 300.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// Covers 150.0 to 500.5 mA.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaSin500mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      150.0f
                    , 500.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// The largest Sin table, covering 330.0 to 1000.5 mA.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaSin1000mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      330.0f
                    , 1000.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// The pulse tables start and end above the matching Sin tables. The 10 mA pair runs 4.0 to
        /// 20.05 here against 3.3 to 10.05.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaPuls10mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      4.0f
                    , 20.05f
                    , "mA" 
                    , 1.0f
                    , 1
                )
            };
        /// <summary>
        /// Covers 12.0 to 42.05 mA with integer 1.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaPuls30mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      12.0f
                    , 42.05f
                    , "mA" 
                    , 1.0f
                    , 1
                )
            };
        /// <summary>
        /// From 100 mA up the pulse tables use integer 0; this one covers 40.0 to 140.5.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaPuls100mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      40.0f
                    , 140.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// Covers 120.0 to 420.5 mA.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaPuls300mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      120.0f
                    , 420.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// Covers 200.0 to 700.5 mA.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaPuls500mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      200.0f
                    , 700.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// Ends at 1400.5, the highest bound among the Ia tables in this class.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaPuls1000mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      400.0f
                    , 1400.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
         /// <summary>
         /// The DC tables share their lower bounds with the pulse tables (4.0, 12.0, 40.0, 120.0)
         /// but have their own ceilings: 20.05, 60.5, 200.5 and 600.5.
         /// </summary>
         public static NumericResultRangeFormat[] MPI51XRCDIaDC10mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      4.0f
                    , 20.05f
                    , "mA" 
                    , 1.0f
                    , 1
                )
            };
        /// <summary>
        /// The integer is already 0 at 30 mA, where the Sin and pulse 30 mA tables use 1.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaDC30mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      12.0f
                    , 60.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// Covers 40.0 to 200.5 mA.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaDC100mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      40.0f
                    , 200.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// The last DC table covers 120.0 to 600.5 mA; there is no 500 or 1000 mA DC table.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDIaDC300mARanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      120.0f
                    , 600.5f
                    , "mA" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// A single time table with no split by multiplier. Times are in seconds with unit ms and
        /// scale 0.001, so 0.5005 corresponds to 500.5 ms.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRCDtaRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 0.5005f
                    , "ms" 
                    , 0.001f
                    , 0
                )
            };
        /// <summary>
        /// Bounds are in ohms. The first row is kΩ with scale 1000 and integer 0 up to 1999500,
        /// that is 1999.5 kΩ, and the next rows are MΩ with integers 2, 1 and 0. For example,
        /// 150000000 falls in the third row and reads as 150 MΩ with integer 1. This table ends at
        /// 1000500000.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRiso250VRanges = 
            new NumericResultRangeFormat[]{
                new NumericResultRangeFormat(
                      0.0f
                    , 1999500f
                    , "kΩ" 
                    , 1000.0f
                    , 0
                ),
                new NumericResultRangeFormat(
                      1999500f
                    , 19995000f
                    , "MΩ" 
                    , 1000000.0f
                    , 2
                ),
                new NumericResultRangeFormat(
                      19995000f
                    , 199950000f
                    , "MΩ" 
                    , 1000000.0f
                    , 1
                ),
                new NumericResultRangeFormat(
                      199950000f
                    , 1000500000f
                    , "MΩ" 
                    , 1000000.0f
                    , 0
                )
            };
        /// <summary>
        /// Has the same rows as the 250 V table except the top bound, 1999500000, that is 1999.5
        /// MΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRiso500VRanges = 
            new NumericResultRangeFormat[]{
                new NumericResultRangeFormat(
                      0.0f
                    , 1999500f
                    , "kΩ" 
                    , 1000.0f
                    , 0
                ),
                new NumericResultRangeFormat(
                      1999500f
                    , 19995000f
                    , "MΩ" 
                    , 1000000.0f
                    , 2
                ),
                new NumericResultRangeFormat(
                      19995000f
                    , 199950000f
                    , "MΩ" 
                    , 1000000.0f
                    , 1
                ),
                new NumericResultRangeFormat(
                      199950000f
                    , 1999500000f
                    , "MΩ" 
                    , 1000000.0f
                    , 0
                )
            };
        /// <summary>
        /// Adds a fifth row in GΩ with scale 1e9, from 1999500000 to 3005000000, that is 1.9995 to
        /// 3.005 GΩ, with the integer back at 2.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRiso1000VRanges = 
            new NumericResultRangeFormat[]{
                new NumericResultRangeFormat(
                      0.0f
                    , 1999500f
                    , "kΩ" 
                    , 1000.0f
                    , 0
                ),
                new NumericResultRangeFormat(
                      1999500f
                    , 19995000f
                    , "MΩ" 
                    , 1000000.0f
                    , 2
                ),
                new NumericResultRangeFormat(
                      19995000f
                    , 199950000f
                    , "MΩ" 
                    , 1000000.0f
                    , 1
                ),
                new NumericResultRangeFormat(
                      199950000f
                    , 1999500000f
                    , "MΩ" 
                    , 1000000.0f
                    , 0
                ),
                new NumericResultRangeFormat(
                      1999500000f
                    , 3005000000f
                    , "GΩ" 
                    , 1000000000.0f
                    , 2
                )
            };
        /// <summary>
        /// A single row from 0.0 to 1200 V with integer 1 and no kV row.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XRisoUisoRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 1200f
                    , "V" 
                    , 1.0f
                    , 1
                )
            };

		/// <summary>
		/// Starts at 45.0, so any value below 45 lies outside the only row.
		/// </summary>
		public static NumericResultRangeFormat[] MPI51XLoggerFrequencyRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      45.0f
                    , 65.5f
                    , "Hz"
                    , 1.0f
                    , 1
                )
            };
        /// <summary>
        /// Bounds are in amperes. The first two rows show mA with scale 0.001 and integers 1 and 0,
        /// then the unit switches to A at 0.9995 with integer 2. For example, 0.05 falls in the
        /// first row as 50 mA, 0.5 in the second as 500 mA, and 5.0 in the third as 5 A. Nothing
        /// above 999.5 is covered.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XLoggerIRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 0.09995f
                    , "mA" 
                    , 0.001f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      0.09995f
                    , 0.9995f
                    , "mA" 
                    , 0.001f
                    , 0
                )
                ,new NumericResultRangeFormat(
                      0.9995f
                    , 9.995f
                    , "A" 
                    , 1.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      9.995f
                    , 99.95f
                    , "A" 
                    , 1.0f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      99.95f
                    , 999.5f
                    , "A" 
                    , 1.0f
                    , 0
                )
            };
        /// <summary>
        /// Switches from W to kW at 999.5 with scale 1000, and the integer returns to 2. For
        /// example, 2000.0 reads as 2 kW in the fourth row and 120000.0 as 120 kW in the sixth, up
        /// to 445000, that is 445 kW.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XLoggerPRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 9.995f
                    , "W" 
                    , 1.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      9.995f
                    , 99.95f
                    , "W" 
                    , 1.0f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      99.95f
                    , 999.5f
                    , "W" 
                    , 1.0f
                    , 0
                )
                ,new NumericResultRangeFormat(
                      999.5f
                    , 9995f
                    , "kW" 
                    , 1000.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      9995f
                    , 99950f
                    , "kW" 
                    , 1000.0f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      99950f
                    , 445000f
                    , "kW" 
                    , 1000.0f
                    , 0
                )
            };
        /// <summary>
        /// Uses the same bounds and integers as MPI51XLoggerPRanges, with VA and kVA as units.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XLoggerSRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 9.995f
                    , "VA" 
                    , 1.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      9.995f
                    , 99.95f
                    , "VA" 
                    , 1.0f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      99.95f
                    , 999.5f
                    , "VA" 
                    , 1.0f
                    , 0
                )
                ,new NumericResultRangeFormat(
                      999.5f
                    , 9995f
                    , "kVA" 
                    , 1000.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      9995f
                    , 99950f
                    , "kVA" 
                    , 1000.0f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      99950f
                    , 445000f
                    , "kVA" 
                    , 1000.0f
                    , 0
                )
            };
        /// <summary>
        /// Uses the same bounds and integers again, with var and kvar as units.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XLoggerQRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 9.995f
                    , "var" 
                    , 1.0f
                    , 2
                )
                , new NumericResultRangeFormat(
                      9.995f
                    , 99.95f
                    , "var" 
                    , 1.0f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      99.95f
                    , 999.5f
                    , "var" 
                    , 1.0f
                    , 0
                )
                ,new NumericResultRangeFormat(
                      999.5f
                    , 9995f
                    , "kvar" 
                    , 1000.0f
                    , 2
                )
                ,new NumericResultRangeFormat(
                      9995f
                    , 99950f
                    , "kvar" 
                    , 1000.0f
                    , 1
                )
                ,new NumericResultRangeFormat(
                      99950f
                    , 445000f
                    , "kvar" 
                    , 1000.0f
                    , 0
                )
            };
        /// <summary>
        /// The only table here with an empty unit string: one row from 0.0 to 1.005 with scale 1
        /// and integer 2.
        /// </summary>
        public static NumericResultRangeFormat[] MPI51XLoggercosfiRanges = 
            new NumericResultRangeFormat[] 
            {
                new NumericResultRangeFormat(
                      0.0f
                    , 1.005f
                    , "" 
                    , 1.0f
                    , 2
                )
            };
	}
}
