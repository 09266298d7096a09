using System;
using System.Runtime.InteropServices;

namespace Telbetor.Logging.Fullwypas.MIC10k1
{
    // This structure duplicates with some additions struct described in the file MIC_10k1_REG.h
    internal struct DataWithFootPageRawStruct
    {
        // Pseudo page with exact MS-DOS *.EXE header

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        private byte[] DOSHeaderData;

        // Device measurements

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 121)]
        public SampleRawStruct[] Samples;

        // A foot of the last valid page

        public FootRawStruct Foot;
    }

    /// <summary>
    /// Pack = 1 keeps the foot at 2 + 13 × 3 + 7 × 2 = 55 bytes, matching Size.FootRawStruct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FootRawStruct
    {
        // Total points count

        public UInt16 SamplesCount;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public  IndexOffsetPairRawStruct[]  IndexOffsetPairs;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
        public  UInt16[]  Tags;
    }

    /// <summary>
    /// Pack = 1 makes each pair 3 bytes; default alignment would pad it to 4, and 13 pairs would
    /// take 52 bytes instead of 39.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct IndexOffsetPairRawStruct
    {
        public UInt16 Index;
        public Byte Offset;
    }

    /// <summary>
    /// Two floats give 8 bytes. A samples page is 32 + 124 × 8 = 1024 bytes, and a foot page is 32
    /// + 121 × 8 = 1000 bytes before the foot.
    /// </summary>
    internal struct SampleRawStruct
    {
        public float Riso;
        public float IL;
    }

    // This structure duplicates with some additions struct described in the file MIC_10k1_REG.h
    internal struct SamplesPageRawStruct
    {
        // Pseudo page with exact MS-DOS *.EXE header

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        private byte[] DOSHeaderData;

        // Device measurements

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 124)]
        public SampleRawStruct[] Samples;
    }

    internal enum Size
    {
        /// <summary>
        /// Two 4-byte floats.
        /// </summary>
        SampleRawStruct = 8,
        FootRawStruct   = 55,
    }
}
