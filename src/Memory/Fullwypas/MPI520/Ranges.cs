/*
 * Holds fixed tables of value bands for one instrument family's readings, one public static array
 * per kind of result. Each NumericResultRangeFormat entry gives a lower and an upper bound, a unit
 * label, a factor that matches the label's prefix (0.001 for mA, 1000 for kΩ, 1E+6 for MΩ, 1E+9
 * for GΩ) and a small final integer that drops as the bands grow. In every multi-band array the
 * bands rise in order, and each upper bound is reused as the next lower bound, so the bands meet
 * without gaps. The class only holds data and computes nothing.
 */
using System;
using Telbetor.Memory;

namespace Telbetor.Memory.Fullwypas.MPI520
{
    /// <summary>
    /// Every member is static, so the tables are reached through the class name, not through an
    /// instance.
    /// </summary>
    class MPI520Ranges
    {
        /// <summary>
        /// The two bands meet at 299.95, the point where a reading kept to one decimal would round
        /// up to 300.0. Above it the last argument drops from 1 to 0, and the top bound of 500.5
        /// keeps a whole-number 500 inside.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520VoltageRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 299.95f, "V", 1.0f, 1),
			new NumericResultRangeFormat(299.95f, 500.5f, "V", 1.0f, 0 )  };


        /// <summary>
        /// A single band from 0 to 65.5 Hz, with factor 1 and last argument 1.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520Frequency = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 65.5f, "Hz", 1.0f, 1)   };

        /// <summary>
        /// Bounds are in amperes. The two lowest bands carry the mA label with factor 0.001, so
        /// 0.05 A falls in the first band and corresponds to 50 mA. From 0.9995 A up the label is
        /// A, and the last argument steps 2, 1, 0 as each band widens tenfold.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520IRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.09995f, "mA", 0.001f, 1 ),
			new NumericResultRangeFormat(0.09995f, 0.9995f, "mA", 0.001f, 0),
			new NumericResultRangeFormat(0.9995f, 9.995f, "A", 1f, 2),
			new NumericResultRangeFormat(9.995f, 99.95f, "A", 1f, 1),
			new NumericResultRangeFormat(99.95f, 400.5f, "A", 1f, 0)};

        /// <summary>
        /// Three decades of ohms from 0 to 1999.5, with the last argument stepping 2, 1, 0. For
        /// example, 150 Ω falls between 19.995 and 199.95, in the second band.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520ZsReRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1f, 2 ),
			new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
			new NumericResultRangeFormat(199.95f, 1999.5f, "Ω", 1f, 0)  };

        /// <summary>
        /// Has the same first two bands as the table above but stops at 199.95 Ω, so larger values
        /// lie outside every band here.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RsXsRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1f, 2 ),
			new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1)   };


        /// <summary>
        /// The first band starts at 0.058 A rather than at zero. The last two bands switch to kA
        /// with factor 1000, so 25000 A falls between 19995 and 40050 and corresponds to 25 kA.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520IkRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.058f, 1.9995f, "A", 1f, 3),
			new NumericResultRangeFormat(1.9995f, 19.995f, "A", 1f, 2),
			new NumericResultRangeFormat(19.995f, 199.95f, "A", 1f, 1),
			new NumericResultRangeFormat(199.95f, 1999.5f, "A", 1f, 0),
            new NumericResultRangeFormat(1999.5f, 19995, "kA", 1000f, 2),
            new NumericResultRangeFormat(19995, 40050, "kA", 1000f, 1)  };

        /// <summary>
        /// Matches the three-band impedance table except that the top band ends at 400.5 Ω instead
        /// of 1999.5 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RcontRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 19.995f, "Ω", 1f, 2 ),
			new NumericResultRangeFormat(19.995f, 199.95f, "Ω", 1f, 1),
			new NumericResultRangeFormat(199.95f, 400.5f, "Ω", 1f, 0)	 };


        /// <summary>
        /// The bands sit one decade lower than the impedance table, so last argument 2 applies only
        /// up to 9.995 Ω. From 999.5 Ω the label becomes kΩ with factor 1000, so 5000 Ω lands in
        /// the fourth band as 5 kΩ, up to a top of 19995 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520Re3pRanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0, 9.995f, "Ω", 1f, 2 ),
			new NumericResultRangeFormat(9.995f, 99.95f, "Ω", 1f, 1),
			new NumericResultRangeFormat(99.95f, 999.5f, "Ω", 1f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩ", 1000f, 2),
            new NumericResultRangeFormat(9995, 19995, "kΩ", 1000f, 1)   };


        /// <summary>
        /// A single whole-ohm band up to 999.5 Ω, followed by the same two kΩ bands as the table
        /// above.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RHRSRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 999.5f, "Ω", 1f, 0),
            new NumericResultRangeFormat(999.5f, 9995f, "kΩ", 1000f, 2),
            new NumericResultRangeFormat(9995f, 19995f, "kΩ", 1000f, 1)  };

        /// <summary>
        /// One band from 0 to 100.5 V, with last argument 0.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520NoiseVoltage = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 100.5f, "V", 1f, 0) };


       //RCD
        public static NumericResultRangeFormat[] MPI520RCDUbRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 50.05f, "V", 1f, 1)
		};


        /// <summary>
        /// The bound is in ohms with factor 1000, so the top of 5005 Ω corresponds to 5.005 kΩ.
        /// Across the six tables named by current, the upper bound times that current is about 50:
        /// 5005 × 0.01 ≈ 50 and 1665 × 0.03 ≈ 50.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDRe10mARanges = new NumericResultRangeFormat[] {
            new NumericResultRangeFormat(0.0f, 5005f, "kΩ", 1000f, 2)
		};

        /// <summary>
        /// The kΩ label with factor 1000 puts the top bound of 1665 Ω at 1.665 kΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDRe30mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 1665f, "kΩ", 1000f, 2)
		};

        /// <summary>
        /// From this table down to the 1000 mA one, the label is plain Ω with factor 1 and last
        /// argument 0; here the top is 500.5 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDRe100mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 500.5f, "Ω", 1f, 0 )	
		};

        public static NumericResultRangeFormat[] MPI520RCDRe300mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 166.5f, "Ω", 1f, 0)	
		};

        public static NumericResultRangeFormat[] MPI520RCDRe500mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 100.5f, "Ω", 1f, 0)	
		};

        /// <summary>
        /// This is the narrowest of these tables: 50.5 Ω times 1 A gives the same product of about
        /// 50.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDRe1000mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 50.5f, "Ω", 1f, 0)	
		};

        /// <summary>
        /// Bounds are in amperes and shown as mA, so 3.3E-3 to 10.05E-3 A reads as 3.3 to 10.05 mA.
        /// Each lower bound in this group is 0.3 or 0.33 of the current in the name, and each top
        /// sits half a last digit above it.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDIaSin10mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(3.3E-3f, 10.05E-3f, "mA", 0.001f, 1)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaSin30mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(9E-3f, 30.05E-3f, "mA", 0.001f, 1)
		};

        /// <summary>
        /// From 100 mA up, the last argument is 0 and the top bound is half a whole milliamp above
        /// the named current, here 100.5E-3 A.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDIaSin100mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(33E-3f, 100.5E-3f, "mA", 0.001f, 0)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaSin300mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(90E-3f, 300.5E-3f, "mA", 0.001f, 0)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaSin500mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(150E-3f, 500.5E-3f, "mA", 0.001f, 0)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaSin1000mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(330E-3f, 1000.5E-3f, "mA", 0.001f, 0) 
		};

        /// <summary>
        /// In this group each lower bound is 0.4 times the named current (4 mA for 10, 200 mA for
        /// 500). The upper bound is twice the current for 10 and about 1.4 times for the rest, for
        /// example 140.5 mA for 100.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDIaPuls10mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(4E-3f, 20.05E-3f, "mA", 0.001f, 1)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaPuls30mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(12E-3f, 42.05E-3f, "mA", 0.001f, 1)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaPuls100mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(40E-3f, 140.5E-3f, "mA", 0.001f, 0)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaPuls300mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(120E-3f, 420.5E-3f, "mA", 0.001f, 0)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaPuls500mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(200E-3f, 700.5E-3f, "mA", 0.001f, 0)
		};

        /// <summary>
        /// These keep the 0.4 lower factor, but each upper bound is about twice the named current
        /// (60.05 mA for 30, 600.5 mA for 300). Only this 10 mA table keeps last argument 1.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDIaDC10mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(4E-3f, 20.05E-3f, "mA", 0.001f, 1)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaDC30mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(12E-3f, 60.05E-3f, "mA", 0.001f, 0)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaDC100mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(40E-3f, 200.5E-3f, "mA", 0.001f, 0)
		};

        public static NumericResultRangeFormat[] MPI520RCDIaDC300mARanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(120E-3f, 600.5E-3f, "mA", 0.001f, 0)
		};

        /// <summary>
        /// Times are in seconds with the ms label and factor 0.001, so 300.5E-3 s reads as 300.5
        /// ms. That half-unit top keeps a whole 300 ms inside the band.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDtaGeneralShort_x05_x1_Ranges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 300.5E-3f, "ms", 0.001f, 0)	
		};

        public static NumericResultRangeFormat[] MPI520RCDtaGeneralShort_x2_Ranges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 150.5E-3f, "ms", 0.001f, 0)	
		};

        /// <summary>
        /// The general tables narrow as the multiple in the name grows: 300.5, then 150.5, then
        /// 40.5 ms.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDtaGeneralShort_x5_Ranges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 40.5E-3f, "ms", 0.001f, 0)	
		};

        /// <summary>
        /// At each multiple the selective tables allow longer times than the general ones: 500.5,
        /// 200.5 and 150.5 ms against 300.5, 150.5 and 40.5 ms.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RCDtaSelective_x05_x1_Ranges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 500.5E-3f, "ms", 0.001f, 0)	
		};

        public static NumericResultRangeFormat[] MPI520RCDtaSelective_x2_Ranges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 200.5E-3f, "ms", 0.001f, 0) 
		};

        public static NumericResultRangeFormat[] MPI520RCDtaSelective_x5_Ranges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 150.5E-3f, "ms", 0.001f, 0) 
		};


//Riso

        public static NumericResultRangeFormat[] MPI520Riso50VRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 1999.5E+3f, "kΩ", 1000f, 0),
			new NumericResultRangeFormat(1999.5E+3f, 19.995E+6f, "MΩ", 1E+6f, 2),
			new NumericResultRangeFormat(19.995E+6f, 199.95E+6f, "MΩ", 1E+6f, 1),
			new NumericResultRangeFormat(199.95E+6f, 250.5E+6f, "MΩ", 1E+6f, 0)
		};

        /// <summary>
        /// The Riso tables share their first three bands: kΩ up to 1999.5E+3 Ω, then two MΩ bands.
        /// They differ in the top band, which ends at 500.5 MΩ here and at 250.5 MΩ in the 50 V
        /// table.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520Riso100VRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 1999.5E+3f, "kΩ", 1000f, 0),
			new NumericResultRangeFormat(1999.5E+3f, 19.995E+6f, "MΩ", 1E+6f, 2),
			new NumericResultRangeFormat(19.995E+6f, 199.95E+6f, "MΩ", 1E+6f, 1),
			new NumericResultRangeFormat(199.95E+6f, 500.5E+6f, "MΩ", 1E+6f, 0)
		};

        /// <summary>
        /// Here the top band reaches 1000.5E+6 Ω, still labelled MΩ with last argument 0.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520Riso250VRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 1999.5E+3f, "kΩ", 1000f, 0),
			new NumericResultRangeFormat(1999.5E+3f, 19.995E+6f, "MΩ", 1E+6f, 2),
			new NumericResultRangeFormat(19.995E+6f, 199.95E+6f, "MΩ", 1E+6f, 1),
			new NumericResultRangeFormat(199.95E+6f, 1000.5E+6f, "MΩ", 1E+6f, 0)
		};

        /// <summary>
        /// Adds a fifth band labelled GΩ with factor 1E+9. So 1.5E+9 Ω falls between 999.5E+6 and
        /// 2.005E+9 and corresponds to 1.5 GΩ.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520Riso500VRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 1999.5E+3f, "kΩ", 1000f, 0),
			new NumericResultRangeFormat(1999.5E+3f, 19.995E+6f, "MΩ", 1E+6f, 2),
			new NumericResultRangeFormat(19.995E+6f, 199.95E+6f, "MΩ", 1E+6f, 1),
			new NumericResultRangeFormat(199.95E+6f, 999.5E+6f, "MΩ", 1E+6f, 0),
			new NumericResultRangeFormat(999.5E+6f, 2.005E+9f, "GΩ", 1E+9f, 2)
		};

        /// <summary>
        /// Same five-band layout as the 500 V table, with the GΩ band extended to 3.005E+9 Ω.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520Riso1000VRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 1.99995E+6f, "kΩ", 1000f, 0),
			new NumericResultRangeFormat(1.99995E+6f, 19.995E+6f, "MΩ", 1E+6f, 2),
			new NumericResultRangeFormat(19.995E+6f, 199.95E+6f, "MΩ", 1E+6f, 1),
			new NumericResultRangeFormat(199.95E+6f, 999.5E+6f, "MΩ", 1E+6f, 0),
			new NumericResultRangeFormat(999.5E+6f, 3.005E+9f, "GΩ", 1E+9f, 2)
		};

        /// <summary>
        /// One band from 0 to 1200 V, with factor 1 and last argument 0.
        /// </summary>
        public static NumericResultRangeFormat[] MPI520RisoUisoRanges = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 1200f, "V", 1f, 0)
        };






        }
}
