/*
 * Holds fixed display bands for MIC10k1 results. Each public static array lists rows with a lower
 * bound, an upper bound, a unit text, a factor and a count of decimals. Rows run from small to
 * large values, and in every table but MIC10k1RisoUnRanges each upper bound equals the next row's
 * lower bound, so the bands leave no gap. Where the unit has a prefix, the factor matches it (1000
 * with kΩ, 1e-9 with nA), except in MIC10k1CxRanges, and bounds such as 19.995 sit half a step of
 * the last decimal below the next decade. The arrays are static and writable, so an edit through
 * any reference is seen by every user of that table.
 */
using System;
using Telbetor.Common;
namespace Telbetor.Memory.Fullwypas.MIC10k1 
{
	/// <summary>
	/// Only static fields, so callers reach the tables through the class name without creating an
	/// instance; internal keeps them inside this assembly.
	/// </summary>
	internal class MIC10k1Ranges
    {
        /// <summary>
        /// One band from -40.0 to 99.9 °C with factor 1 and one decimal, so a value such as 23.4
        /// stays 23.4 with its single decimal.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1TemperatureCelsiusRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(-40.0f,99.9f,"°C",1.0f,1),
            };          
        /// <summary>
        /// Three bands in plain ohms (factor 1) that give up one decimal per decade: two decimals
        /// below 19.995, one decimal up to 199.95, none up to 999.5. For example, 150 Ω is above
        /// 19.995 and below 199.95, so it takes the second row with one decimal.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1RcontRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,19.995f,"Ω",1.0f,2),
                new NumericResultRangeFormat(19.995f,199.95f,"Ω",1.0f,1),
                new NumericResultRangeFormat(199.95f,999.5f,"Ω",1.0f,0),
            };
        /// <summary>
        /// Seven bands in ohms: kΩ with no decimals up to 999.5e3, then MΩ and GΩ each stepping
        /// through 2, 1 and 0 decimals at the 9.995, 99.95 and 999.5 marks. For example, 25e6 Ω
        /// lies between 9.995e6 and 99.95e6, so the MΩ row with one decimal applies and factor 1e6
        /// turns it into 25. The top, 200.5e9, is 50 × 4e9 plus 0.5e9.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso50VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,200500000000f,"GΩ",1000000000.0f,0),
            };
        /// <summary>
        /// Same rows as the 50 V table except the top bound, 400.5e9, which is 100 × 4e9 plus
        /// 0.5e9.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso100VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,400500000000f,"GΩ",1000000000.0f,0),
            };
        /// <summary>
        /// Adds an eighth row in TΩ with no decimals, from 999.5e9 up to 1.005e12. From this table
        /// up, each top bound is the voltage × 4e9 plus 5e9: here 250 × 4e9 + 5e9 = 1.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso250VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,1005000000000f,"TΩ",1000000000000.0f,0),
            };
        /// <summary>
        /// Same rows as the 250 V table, but the TΩ row shows two decimals. The top is 500 × 4e9 +
        /// 5e9 = 2.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso500VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,2005000000000f,"TΩ",1000000000000.0f,2),
            };
        /// <summary>
        /// Same rows as the 500 V table; the top is 750 × 4e9 + 5e9 = 3.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso750VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,3005000000000f,"TΩ",1000000000000.0f,2),
            };
        /// <summary>
        /// Same rows as the 500 V table; the top is 1000 × 4e9 + 5e9 = 4.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso1000VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,4005000000000f,"TΩ",1000000000000.0f,2),
            };
        /// <summary>
        /// Same rows as the 500 V table; the top is 1500 × 4e9 + 5e9 = 6.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso1500VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,6005000000000f,"TΩ",1000000000000.0f,2),
            };
        /// <summary>
        /// Same rows as the 500 V table; the top is 2000 × 4e9 + 5e9 = 8.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso2000VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,8005000000000f,"TΩ",1000000000000.0f,2),
            };
        /// <summary>
        /// Same rows as the 500 V table; the top is 2500 × 4e9 + 5e9 = 10.005e12, so this last TΩ
        /// row still uses two decimals above 10 TΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso2500VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,10005000000000f,"TΩ",1000000000000.0f,2),
            };
        /// <summary>
        /// Nine rows: the TΩ range splits at 9.995e12 into a two-decimal row and a one-decimal row,
        /// matching the steps of the lower units. The top is 3000 × 4e9 + 5e9 = 12.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso3000VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,9995000000000f,"TΩ",1000000000000.0f,2),
                new NumericResultRangeFormat(9995000000000f,12005000000000f,"TΩ",1000000000000.0f,1),
            };
        /// <summary>
        /// Same nine rows as the 3000 V table; the top is 3500 × 4e9 + 5e9 = 14.005e12. The last
        /// lower bound has no f suffix, so it is a long literal that C# converts to the same float.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso3500VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,9995000000000f,"TΩ",1000000000000.0f,2),
                new NumericResultRangeFormat(9995000000000,14005000000000f,"TΩ",1000000000000.0f,1),
            };
        /// <summary>
        /// Same nine rows as the 3000 V table; the top is 4000 × 4e9 + 5e9 = 16.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso4000VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,9995000000000f,"TΩ",1000000000000.0f,2),
                new NumericResultRangeFormat(9995000000000f,16005000000000f,"TΩ",1000000000000.0f,1),
            };
        /// <summary>
        /// Same nine rows as the 3000 V table; the top is 4500 × 4e9 + 5e9 = 18.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso4500VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,9995000000000f,"TΩ",1000000000000.0f,2),
                new NumericResultRangeFormat(9995000000000f,18005000000000f,"TΩ",1000000000000.0f,1),
            };
        /// <summary>
        /// Same nine rows as the 3000 V table; the top is 5000 × 4e9 + 5e9 = 20.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso5000VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,9995000000000f,"TΩ",1000000000000.0f,2),
                new NumericResultRangeFormat(9995000000000f,20005000000000f,"TΩ",1000000000000.0f,1),
            };
        /// <summary>
        /// Same nine rows as the 3000 V table; the top is 6000 × 4e9 + 5e9 = 24.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso6000VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,9995000000000f,"TΩ",1000000000000.0f,2),
                new NumericResultRangeFormat(9995000000000f,24005000000000f,"TΩ",1000000000000.0f,1),
            };
        /// <summary>
        /// Same nine rows as the 3000 V table; the top is 7000 × 4e9 + 5e9 = 28.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso7000VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,9995000000000f,"TΩ",1000000000000.0f,2),
                new NumericResultRangeFormat(9995000000000f,28005000000000f,"TΩ",1000000000000.0f,1),
            };
        /// <summary>
        /// Same nine rows as the 3000 V table; the top is 8000 × 4e9 + 5e9 = 32.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso8000VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,9995000000000f,"TΩ",1000000000000.0f,2),
                new NumericResultRangeFormat(9995000000000f,32005000000000f,"TΩ",1000000000000.0f,1),
            };
        /// <summary>
        /// Same nine rows as the 3000 V table; the top is 9000 × 4e9 + 5e9 = 36.005e12. The lower
        /// bounds are integer literals without the f suffix, and C# converts them implicitly to
        /// float, giving the same values as the other tables.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso9000VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000,9995000000000f,"TΩ",1000000000000.0f,2),
                new NumericResultRangeFormat(9995000000000,36005000000000f,"TΩ",1000000000000.0f,1),
            };
        /// <summary>
        /// Same nine rows as the 3000 V table; the top is 10000 × 4e9 + 5e9 = 40.005e12.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1Riso10000VRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999500f,"kΩ",1000.0f,0),
                new NumericResultRangeFormat(999500f,9995000f,"MΩ",1000000.0f,2),
                new NumericResultRangeFormat(9995000f,99950000f,"MΩ",1000000.0f,1),
                new NumericResultRangeFormat(99950000f,999500000f,"MΩ",1000000.0f,0),
                new NumericResultRangeFormat(999500000f,9995000000f,"GΩ",1000000000.0f,2),
                new NumericResultRangeFormat(9995000000f,99950000000f,"GΩ",1000000000.0f,1),
                new NumericResultRangeFormat(99950000000f,999500000000f,"GΩ",1000000000.0f,0),
                new NumericResultRangeFormat(999500000000f,9995000000000f,"TΩ",1000000000000.0f,2),
                new NumericResultRangeFormat(9995000000000f,40005000000000f,"TΩ",1000000000000.0f,1),
            };
        /// <summary>
        /// One band from 0 to 11000 V with factor 1 and whole volts.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1RisoUisoRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,11000f,"V",1.0f,0),
            };
        /// <summary>
        /// Two bands: one decimal from 0.0 up to 299.9 V, then whole volts from 299.95 up to 750.0
        /// V. The first upper bound and the second lower bound are not the same value.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1RisoUnRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0.0f,299.9f,"V",1.0f,1),
                new NumericResultRangeFormat(299.95f,750.0f,"V",1.0f,0),
            };
        /// <summary>
        /// Bounds are in amperes. There are three nA rows (2, 1 and 0 decimals) up to 999.5e-9,
        /// three μA rows up to 999.5e-6, then one mA row with two decimals up to 9.995e-3. For
        /// example, 5e-6 A lies between 9.995e-7 and 9.995e-6, so the μA row with two decimals
        /// applies and factor 1e-6 gives 5.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1CurrentRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0.0f,9.995e-09f,"nA",1e-09f,2),
                new NumericResultRangeFormat(9.995e-09f,9.995e-08f,"nA",1e-09f,1),
                new NumericResultRangeFormat(9.995e-08f,9.995e-07f,"nA",1e-09f,0),
                new NumericResultRangeFormat(9.995e-07f,9.995e-06f,"μA",1e-06f,2),
                new NumericResultRangeFormat(9.995e-06f,9.995e-05f,"μA",1e-06f,1),
                new NumericResultRangeFormat(9.995e-05f,0.0009995f,"μA",1e-06f,0),
                new NumericResultRangeFormat(0.0009995f,0.009995f,"mA",1e-03f,2),
            };
        /// <summary>
        /// Bounds are in farads and start at 9.995e-10 rather than zero. The nF row has no decimals
        /// up to 999.5e-9, then the μF row has two decimals up to 49.995e-6.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1CapRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(9.995E-10f,0.0000009995f,"nF",0.000000001f,0),
                new NumericResultRangeFormat(0.0000009995f,0.0000499950000f,"μF",0.000001f,2),
            };
        /// <summary>
        /// One band whose bounds, 10 and 990, are nanofarad numbers with factor 1, unlike
        /// MIC10k1CapRanges, which uses farads with a 1e-9 factor.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1CxRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(10f,990f,"nF",1.0f,0),
            };
        /// <summary>
        /// One band from 0 to 5999 s in whole seconds.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1RisoTimeRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0.0f,5999.0f,"s",1.0f,0),
            };
        /// <summary>
        /// One band from 1 to 10000 m in whole metres; it starts at 1, not zero.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1RisoWireLengthRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(1f,10000f,"m",1.0f,0),
            };
        /// <summary>
        /// Unitless bands that drop one decimal each time the value passes 9.9995, 99.995 and
        /// 999.95, up to 1000. For example, 2.5 falls in the first row and keeps three decimals,
        /// while 150 falls in the third row with one.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1AbsorptionCoefRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,9.9995f,"",1.0f,3),
                new NumericResultRangeFormat(9.9995f,99.995f,"",1.0f,2),
                new NumericResultRangeFormat(99.995f,999.95f,"",1.0f,1),
                new NumericResultRangeFormat(999.95f,1000f,"",1.0f,0),
            };
        /// <summary>
        /// One unitless band from 0 to 999.5 with three decimals.
        /// </summary>
        public static NumericResultRangeFormat[] MIC10k1CoefficientDDRanges = new NumericResultRangeFormat[]
            {
                new NumericResultRangeFormat(0f,999.5f,"",1.0f,3),
            };
	}
}
