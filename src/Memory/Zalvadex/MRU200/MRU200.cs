/*
 * Holds static lookup tables that set how numeric measurement results are formatted for three
 * meter variants, named MRU200A, MRU200B and MRU120A in the field names. Each variant has a public
 * jagged array of 13 slots whose positions follow MRURangesIndex. Each slot is an array of
 * NumericResultRangeFormat rows covering adjacent value bands, where one row's upper bound is the
 * next row's lower bound. A row gives the two bounds, a unit label, a factor matching the label's
 * prefix (1000 for k, 0.001 for m, 1000000 for M, 0.000001 for μ) and a digit count that drops as
 * the band grows.
 */
using System;

using System.Xml.Serialization; 

using Telbetor.Common.FileSystem;

using Telbetor.Memory.Tree.ResultsXmlModel;


namespace Telbetor.Memory.Zalvadex.MRU200
{
    /// <summary>
    /// All tables are static, so every caller shares the same arrays; an instance holds nothing of
    /// its own.
    /// </summary>
    class MRU200Ranges
    {
        /// <summary>
        /// Does nothing; the tables are filled by static field initializers, not here.
        /// </summary>
        public MRU200Ranges()
        {
        }

        /// <summary>
        /// Контроль цепи
        /// </summary>
        private static NumericResultRangeFormat[] MRU200ARe3p4pRcontRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 9.995F, "Ω", 1.0F, 2), 
            new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1.0F, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ω", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 1995.0F, "kΩ", 1000.0F, 2),
            new NumericResultRangeFormat(1995.0F, 19950.0F, "kΩ", 1000.0F, 1),
        };
        /// <summary>
        /// ПАС
        /// </summary>
        private static NumericResultRangeFormat[] MRU200ARHRSRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 999.5F, "Ω", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 9995.0F, "kΩ", 1000.0F, 2),
            new NumericResultRangeFormat(9995.0F, 19950.0F, "kΩ", 1000.0F, 1),
        };
        /// <summary>
        /// Контроль цепи (клещами)
        /// </summary>
        private static NumericResultRangeFormat[] MRU200ARe3pClampsRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 9.995F, "Ω", 1.0F, 2), 
            new NumericResultRangeFormat(9.995F, 99.95F, "Ω", 1.0F, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ω", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 1995.0F, "kΩ", 1000.0F, 2),
        };
        /// <summary>
        /// Контроль щитка
        /// </summary>
        private static NumericResultRangeFormat[] MRU200ADoubleClampsRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 9.995F, "Ω", 1.0F, 2), 
            new NumericResultRangeFormat(9.995F, 19.95F, "Ω", 1.0F, 1),
            new NumericResultRangeFormat(19.95F, 149.5F, "Ω", 1.0F, 0),
        };
        /// <summary>
        /// Uc pri udarnom toke pri XXX kA
        /// </summary>
        private static NumericResultRangeFormat[] MRU200AReImpactRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 99.95F, "Ω", 1.0F, 1), 
            new NumericResultRangeFormat(99.95F, 200.5F, "Ω", 1.0F, 0),
        };
        /// <summary>
        /// Ro (м)
        /// </summary>
        private static NumericResultRangeFormat[] MRU200ARoMetersRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 99.95F, "Ωm", 1.0F, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ωm", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 9995.0F, "kΩm", 1000.0F, 2),
            new NumericResultRangeFormat(9995.0F, 99950.0F, "kΩm", 1000.0F, 1),
            new NumericResultRangeFormat(99950.0F, 999500.0F, "kΩm", 1000.0F, 0),
        };
        /// <summary>
        /// Ro (фут)
        /// </summary>
        private static NumericResultRangeFormat[] MRU200ARoFeetRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 99.95F, "Ωft", 1.0F, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "Ωft", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 9995.0F, "kΩft", 1000.0F, 2),
            new NumericResultRangeFormat(9995.0F, 99950.0F, "kΩft", 1000.0F, 1),
            new NumericResultRangeFormat(99950.0F, 999500.0F, "kΩft", 1000.0F, 0),
            new NumericResultRangeFormat(999500.0F, 2995000.0F, "MΩft", 1000000.0F, 2),
        };
        /// <summary>
        /// Il
        /// </summary>
        private static NumericResultRangeFormat[] MRU200AIlRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 0.09995F, "mA", 0.001F, 1),
            new NumericResultRangeFormat(0.09995F, 0.9995F, "mA", 0.001F, 0),
            new NumericResultRangeFormat(0.9995F, 4.995F, "A", 1.0F, 2),
            new NumericResultRangeFormat(4.995F, 9.995F, "A", 1.0F, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "A", 1.0F, 1),
            new NumericResultRangeFormat(99.95F, 300.5F, "A", 1.0F, 0),
        };
        /// <summary>
        /// Раст. электродов(м)
        /// </summary>
        private static NumericResultRangeFormat[] MRU200AElectrodeDistanceMeters = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(1.0F, 50.5F, "m", 1.0F, 0),
        };
        /// <summary>
        /// Раст. электродов(фут)
        /// </summary>
        private static NumericResultRangeFormat[] MRU200AElectrodeDistanceFeet = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(1.0F, 150.5F, "ft", 1.0F, 0),
        };
        /// <summary>
        /// Напряжение помех
        /// </summary>
        private static NumericResultRangeFormat[] MRU200ANoiseVoltage = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 100.5F, "V", 1.0F, 0),
        };
        /// <summary>
        /// Частота помех
        /// </summary>
        private static NumericResultRangeFormat[] MRU200ANoiseFrequency = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 450.5F, "Hz", 1.0F, 2),
        };

        /// <summary>
        /// Время импульса
        /// </summary>
        private static NumericResultRangeFormat[] MRU200AImpactPulseTime = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.000004F, 0.000015F, "μs", 0.000001F, 0),
        };

        /// <summary>
        /// Outer table for the first variant: slot n must hold the format set for MRURangesIndex
        /// value n. C# runs static initializers in textual order, so this array must stay below the
        /// private arrays it lists; moved above them, it would capture null for each. Band edges
        /// sit at rounding limits: in slot 0, 9.996 Ω rounded to two decimals gives 10.00, so from
        /// 9.995 the next row uses one decimal. 1500 Ω falls in the 999.5 to 1995.0 row and, scaled
        /// by its factor 1000, reads 1.50 kΩ.
        /// </summary>
        public static NumericResultRangeFormat[][] MRU200ANumericResultsFormats = new NumericResultRangeFormat[][] 
        {
            MRU200ARe3p4pRcontRanges,//0 Контроль цепи
            MRU200ARHRSRanges,//1 ПАС
            MRU200ARe3pClampsRanges,//2 Контроль цепи (клещами)
            MRU200ADoubleClampsRanges,//3 Контроль щитка
            MRU200AReImpactRanges,//4 Uz в точке
            MRU200ARoMetersRanges,//5 Ro (м)
            MRU200ARoFeetRanges,//6 Ro (фут)
            MRU200AIlRanges,//7 Il
            MRU200AElectrodeDistanceMeters,//8 Раст. электродов (м)
            MRU200AElectrodeDistanceFeet,//9 Раст. электродов (фут)
            MRU200ANoiseVoltage,//10 Напряжение помех
            MRU200ANoiseFrequency,//11 Частота помех
            MRU200AImpactPulseTime,//12 Время импульса
        };

                /// <summary>
        /// Контроль цепи
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BRe3p4pRcontRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 3.9995F, "Ω", 1.0F, 3), 
            new NumericResultRangeFormat(3.9995F, 39.995F, "Ω", 1.0F, 2),
            new NumericResultRangeFormat(39.995F, 399.95F, "Ω", 1.0F, 1),
            new NumericResultRangeFormat(399.95F, 3999.5F, "Ω", 1.0F, 0),
            new NumericResultRangeFormat(3999.5F, 19995.0F, "kΩ", 1000.0F, 2),
        };

        /// <summary>
        /// ПАС
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BRHRSRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 999.5F, "Ω", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 9995.0F, "kΩ", 1000.0F, 2),
            new NumericResultRangeFormat(9995.0F, 19950.0F, "kΩ", 1000.0F, 1),
        };

        /// <summary>
        /// Контроль цепи (клещами)
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BRe3pClampsRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 3.9995F, "Ω", 1.0F, 3), 
            new NumericResultRangeFormat(3.9995F, 39.995F, "Ω", 1.0F, 2),
            new NumericResultRangeFormat(39.995F, 399.95F, "Ω", 1.0F, 1),
            new NumericResultRangeFormat(399.95F, 1999.5F, "Ω", 1.0F, 0),
        };

        /// <summary>
        /// Контроль щитка
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BDoubleClampsRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 19.995F, "Ω", 1.0F, 2), 
            new NumericResultRangeFormat(19.995F, 149.95F, "Ω", 1.0F, 1),
        };

        /// <summary>
        /// Uc pri udarnom toke pri XXX kA
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BReImpactRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 99.95F, "Ω", 1.0F, 1), 
            new NumericResultRangeFormat(99.95F, 200.5F, "Ω", 1.0F, 0),
        };

        /// <summary>
        /// Ro (м)
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BRoMetersRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 199.95F, "Ωm", 1.0F, 1), 
            new NumericResultRangeFormat(199.95F, 1999.5F, "Ωm", 1.0F, 0),
            new NumericResultRangeFormat(1999.5F, 19995.0F, "kΩm", 1000.0F, 2),
            new NumericResultRangeFormat(19995.0F, 99950.0F, "kΩm", 1000.0F, 1),
            new NumericResultRangeFormat(99950.0F, 999500.0F, "kΩm", 1000.0F, 0),
        };

        /// <summary>
        /// Ro (фут)
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BRoFeetRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 199.95F, "Ωft", 1.0F, 1), 
            new NumericResultRangeFormat(199.95F, 1999.5F, "Ωft", 1.0F, 0),
            new NumericResultRangeFormat(1999.5F, 19995.0F, "kΩft", 1000.0F, 2),
            new NumericResultRangeFormat(19995.0F, 99950.0F, "kΩft", 1000.0F, 1),
            new NumericResultRangeFormat(99950.0F, 999500.0F, "kΩft", 1000.0F, 0),
            new NumericResultRangeFormat(999500.0F, 3995000.0F, "MΩft", 1000000.0F, 2),
        };

        /// <summary>
        /// Il
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BIlRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 0.09995F, "mA", 0.001F, 1), 
            new NumericResultRangeFormat(0.09995F, 0.9995F, "mA", 0.001F, 0),
            new NumericResultRangeFormat(0.9995F, 4.995F, "A", 1.0F, 2),
            new NumericResultRangeFormat(4.995F, 9.995F, "A", 1.0F, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "A", 1.0F, 1),
            new NumericResultRangeFormat(99.95F, 300.5F, "A", 1.0F, 0),
        };

        /// <summary>
        /// Раст. электродов(м)
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BElectrodeDistanceMeters = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(1.0F, 50.5F, "m", 1.0F, 0),
        };

        /// <summary>
        /// Раст. электродов(фут)
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BElectrodeDistanceFeet = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(1.0F, 150.5F, "ft", 1.0F, 0),
        };

        /// <summary>
        /// Напряжение помех
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BNoiseVoltage = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 100.5F, "V", 1.0F, 0),
        };

        /// <summary>
        /// Частота помех
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BNoiseFrequency = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 450.5F, "Hz", 1.0F, 2),
        };

        /// <summary>
        /// Время импульса
        /// </summary>
        private static NumericResultRangeFormat[] MRU200BImpactPulseTime = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.000004F, 0.000015F, "μs", 0.000001F, 0),
        };


        /// <summary>
        /// Outer table for the second variant, with the same 13-slot order and the same
        /// textual-order rule as MRU200ANumericResultsFormats. Slot 0 starts with three decimals
        /// below 3.9995 Ω, so 2.5 Ω reads 2.500 Ω, and its top row runs to 19995 Ω in kΩ. Slots 1,
        /// 4 and 7 to 12 have the same bounds as the first variant's, but in separate arrays.
        /// </summary>
        public static NumericResultRangeFormat[][] MRU200BNumericResultsFormats = new NumericResultRangeFormat[][] 
        {
            MRU200BRe3p4pRcontRanges,//0 Контроль цепи
            MRU200BRHRSRanges,//1 ПАС
            MRU200BRe3pClampsRanges,//2 Контроль цепи (клещами)
            MRU200BDoubleClampsRanges,//3 Контроль щитка
            MRU200BReImpactRanges,//4 Uz в точке
            MRU200BRoMetersRanges,//5 Ro (м)
            MRU200BRoFeetRanges,//6 Ro (фут)
            MRU200BIlRanges,//7 Il
            MRU200BElectrodeDistanceMeters,//8 Раст. электродов (м)
            MRU200BElectrodeDistanceFeet,//9 Раст. электродов (фут)
            MRU200BNoiseVoltage,//10 Напряжение помех
            MRU200BNoiseFrequency,//11 Частота помех            
            MRU200BImpactPulseTime,//12 Время импульса
        };

        
        /// <summary>
        /// Rows for the third variant, reached only through MRU120ANumericResultsFormats. The
        /// switch from two decimals to one is at 19.995 Ω, so 15 Ω reads 15.00 Ω and 150 Ω reads
        /// 150.0 Ω; from 1999.5 Ω values move to kΩ.
        /// </summary>
        private static NumericResultRangeFormat[] MRU120ARe3p4pRcontRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 19.995F, "Ω", 1.0F, 2), 
            new NumericResultRangeFormat(19.995F, 199.95F, "Ω", 1.0F, 1),
            new NumericResultRangeFormat(199.95F, 1999.5F, "Ω", 1.0F, 0),
            new NumericResultRangeFormat(1999.5F, 9995.0F, "kΩ", 1000.0F, 2),
            new NumericResultRangeFormat(9995.0F, 19950.0F, "kΩ", 1000.0F, 1),
        };

        /// <summary>
        /// Same bounds as the other variants' RHRS tables: whole ohms up to 999.5, then kΩ with two
        /// and then one decimal up to 19950.
        /// </summary>
        private static NumericResultRangeFormat[] MRU120ARHRSRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 999.5F, "Ω", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 9995.0F, "kΩ", 1000.0F, 2),
            new NumericResultRangeFormat(9995.0F, 19950.0F, "kΩ", 1000.0F, 1),
        };

        /// <summary>
        /// Ends at 1999.5 Ω with no kΩ row, so a larger value matches none of these bands.
        /// </summary>
        private static NumericResultRangeFormat[] MRU120ARe3pClampsRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 19.995F, "Ω", 1.0F, 2), 
            new NumericResultRangeFormat(19.995F, 199.95F, "Ω", 1.0F, 1),
            new NumericResultRangeFormat(199.95F, 1999.5F, "Ω", 1.0F, 0),
        };

        /// <summary>
        /// Two bands only: two decimals below 19.995 Ω, then one decimal up to 149.95 Ω, so 20 Ω
        /// reads 20.0 Ω.
        /// </summary>
        private static NumericResultRangeFormat[] MRU120ADoubleClampsRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 19.995F, "Ω", 1.0F, 2), 
            new NumericResultRangeFormat(19.995F, 149.95F, "Ω", 1.0F, 1),
        };

        /// <summary>
        /// Only a metre table exists for this variant, which is why slot 6 of its outer array is
        /// null. From 99950 Ωm the factor 1000 and zero decimals give 99950 Ωm as 100 kΩm.
        /// </summary>
        private static NumericResultRangeFormat[] MRU120ARoMetersRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 199.95F, "Ωm", 1.0F, 1), 
            new NumericResultRangeFormat(199.95F, 1999.5F, "Ωm", 1.0F, 0),
            new NumericResultRangeFormat(1999.5F, 19995.0F, "kΩm", 1000.0F, 2),
            new NumericResultRangeFormat(19995.0F, 99950.0F, "kΩm", 1000.0F, 1),
            new NumericResultRangeFormat(99950.0F, 999500.0F, "kΩm", 1000.0F, 0),
        };

        /// <summary>
        /// Same current bands as the other variants: below 0.9995 the factor 0.001 gives mA, so
        /// 0.05 reads 50.0 mA; above that the unit is A. The 0.9995 to 4.995 and 4.995 to 9.995
        /// rows have the same unit and digit count.
        /// </summary>
        private static NumericResultRangeFormat[] MRU120AIlRanges = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 0.09995F, "mA", 0.001F, 1), 
            new NumericResultRangeFormat(0.09995F, 0.9995F, "mA", 0.001F, 0),
            new NumericResultRangeFormat(0.9995F, 4.995F, "A", 1.0F, 2),
            new NumericResultRangeFormat(4.995F, 9.995F, "A", 1.0F, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "A", 1.0F, 1),
            new NumericResultRangeFormat(99.95F, 300.5F, "A", 1.0F, 0),
        };
        
        /// <summary>
        /// Metres only, whole numbers from 1 to 50.5; values up to 50.5 still round to 50, not 51.
        /// </summary>
        private static NumericResultRangeFormat[] MRU120AElectrodeDistanceMeters = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(1.0F, 50.5F, "m", 1.0F, 0),
        };

        /// <summary>
        /// Whole volts from 0 to 100.5, the same bounds as the other two variants.
        /// </summary>
        private static NumericResultRangeFormat[] MRU120ANoiseVoltage = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 100.5F, "V", 1.0F, 0),
        };

        /// <summary>
        /// Two decimals as in the other variants, but the band ends at 65.0 Hz instead of 450.5 Hz.
        /// </summary>
        private static NumericResultRangeFormat[] MRU120ANoiseFrequency = new NumericResultRangeFormat[] 
        { 
            new NumericResultRangeFormat(0.0F, 65.0F, "Hz", 1.0F, 2),
        };

        /// <summary>
        /// Outer table for the third variant. Slots 4, 6, 9 and 12 are null because no rows exist
        /// for them, so code indexing this array by MRURangesIndex must test for null before
        /// reading rows. The other slots keep the enum order and, like the other outer tables, must
        /// stay below the arrays they list.
        /// </summary>
        public static NumericResultRangeFormat[][] MRU120ANumericResultsFormats = new NumericResultRangeFormat[][] 
        {
            MRU120ARe3p4pRcontRanges,//0 Контроль цепи
            MRU120ARHRSRanges,//1 ПАС
            MRU120ARe3pClampsRanges,//2 Контроль цепи (клещами)
            MRU120ADoubleClampsRanges,//3 Контроль щитка
            null,//4 Uz в точке
            MRU120ARoMetersRanges,//5 Ro (м)
            null,//6 Ro (фут)
            MRU120AIlRanges,//7 Il
            MRU120AElectrodeDistanceMeters,//8 Раст. электродов (м)
            null,//9 Раст. электродов (фут)
            MRU120ANoiseVoltage,//10 Напряжение помех
            MRU120ANoiseFrequency,//11 Частота помех
            null,//12 Время импульса
        };

        /// <summary>
        /// Names the 13 slot positions shared by the three outer tables; the values are array
        /// indexes, so they must stay 0 to 12. Adding a member without adding a slot at the same
        /// place in all three tables shifts every later lookup to the wrong format set.
        /// </summary>
        public enum MRURangesIndex : int
        {
            Re3p4pRcontRanges = 0,//Контроль цепи
            RHRSRanges = 1,//ПАС
            Re3pClampsRanges = 2,//Контроль цепи (клещами)
            DoubleClampsRanges = 3,//Контроль щитка
            /// <summary>
            /// Has rows only in the two MRU200 variants; null in MRU120A.
            /// </summary>
            ReImpactRanges = 4,//Uz в точке
            RoMetersRanges = 5,//Ro (м)
            /// <summary>
            /// The feet entries at 6 and 9 pair with the metre entries at 5 and 8; MRU120A fills
            /// only the metre ones.
            /// </summary>
            RoFeetRanges = 6,//Ro (фут)
            IlRanges = 7,//Il
            ElectrodeDistanceMeters = 8,//Раст. электродов (м)
            ElectrodeDistanceFeet = 9,//Раст. электродов (фут)
            NoiseVoltage = 10,//Напряжение помех
            NoiseFrequency = 11,//Частота помех            
            /// <summary>
            /// Bounds run from 0.000004 to 0.000015 with factor 0.000001 and no decimals, so values
            /// read as whole microseconds from 4 to 15. The slot is null in MRU120A.
            /// </summary>
            ImpactPulseTime=12,//Время импульса
        };
    }
}
