using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Telbetor.Logging.Fullwypas.MPI530
{
    // This structure duplicates with additions struct described in the file MPI530_Memory_Record_0x230_LIB.h

    internal struct RecordRawStruct
    {
            /// <summary>
            /// Field order and array sizes fix each field's offset, so no field may be reordered or
            /// resized.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
       public   byte[]      headerData;             // header data structure

       public   UInt32      registrationFlags;      // some flags revealing how registration have been measured and located
       public   UInt32      resgistrationStart;     // real date-time of first record of registration
       public   UInt32      resgistrationStop;      // real date-time of last record of registration;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 24)]
       public   float[]     statistics;             // some values of statistics

       public   float       U;                      // [V] voltage of mains
       public   float       f;                      // [Hz] frequency
       public   float       I;                      // [mA] current through load
       public   float       P;                      // [W] active load power
       public   float       φ;                      // [º] phase shift between voltage and current

       /// <summary>
       /// Each float and UInt32 lands on a multiple of 4 (IH_COEF at 244, after the 80 bytes of
       /// UH1_40), so sequential layout adds no padding.
       /// </summary>
       public   float       UH_COEF;                // [%] total coefficient for the higher 40 harmonics of voltage (from 2 to 41)
            /// <summary>
            /// Index i holds harmonic i + 2: index 0 is the 2nd harmonic and index 39 the 41st.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
       public   UInt16[]    UH1_40;                 // [%] higher 40 harmonics of mains voltage from 2 to 41 harmonic

       public   float       IH_COEF;                // [%] total coefficient for the higher 40 harmonics of current  (from 2 to 41)
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
       public   UInt16[]    IH1_40;                 // [%] higher 40 harmonics of load current from 2 to 41 harmonic

       public   float       UO_COEF;                // [%] total odd harmonic coefficient of voltage
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
       public   SByte[]     UO1_128;                // [%] first 64 even and odd harmonics of voltage from 1 to 64 harmonics   

       public   float       IO_COEF;                // [%] total odd harmonic coefficient of current
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
       public   SByte[]     IO1_128;                /* [%] first 64 even and odd harmonics of load current from 1 to 64 harmonics */   
   };
}
