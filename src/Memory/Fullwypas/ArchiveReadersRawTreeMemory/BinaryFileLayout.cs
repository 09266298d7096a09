using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory
{
    /// <summary>
    /// Geometry of on the disk stored memory filesystem
    /// </summary>
    internal struct SDisk
    {
        public enum Count : int
        {
            Sectors = 32 ,   // sectors per page 
            Leafs   = 16 ,
            /// <summary>
            /// 8192 pages at 256 per sector gives 32 sectors, matching Sectors and the length of
            /// usSectorRewrite.
            /// </summary>
            Pages   = 8192,
            HeadPages   =  256,  // HeadPages = Sectors * 8
            PageBytes   = 1056,
            SectorPages =  256,
            PageReflashHit = 9000,
        }
    }


    // Not to disturb order of elements, reflecting their internal meaning
    internal enum PageID : ushort
    {
        TreeIdxRoot   = 0x0000,  // 0000. First In the List, at the Very Bottom.
        TreeIdxLeaf0  = 0x0001,  // Second Leaf Last and Insignificant
	    BadPages      = 0x7FFF,  /*
		                              Bad Memory Blocks Form 
		                        This Scope Remain in the List
		                     Repaired - Excluded from the Scope
		*/

	    Description   = 0x8000,  /*
		                         MCH Internal
		                               All Records Remain:
		                      - Count of Experiments
		                     - Count of Actual Results
		  - Count of Points Measured into Various Parameters
		            - Count of Lines of Input Diagram
		      - Count of Measured Output Waveform Parameters     
		*/

	    TwoPoints   = 0x9000, /*
		                         The First, Calculated in Reversive Order,
		                         The Second, Calculated in Forward Order
		               Actual DateTime of Experiment Insertion
		*/

	    PointPart0 = 0xA000, // All at once points has following structure: header + measurements
	    PointPart1 = 0xA001, // Across fullwypas nodes and during MIC10K1 lockings MS-DOS empty page
	    PointPart2 = 0xA002, // containing with header is inserted. Thus memory body Free-Space-Localization
	    PointPart3 = 0xA003, // module can treat point structure as a whole

	    // Must Be Initialized on a Complete Polygon Erase!
	    Free = 0xFFFF
    }

    // Fullwypas page structure
    internal enum SizeOf : int
    {
        SPageFoot = 4,
        // Inset tree structures
        SInset = 6,
        SPageIdxTreeLeafInfo = 4,
        SIdxTreeMeta = 84,
        SPageIdxTreeRoot = 1056,
        SPageIdxTreeLeaf = 1056,
        Entry = 2,
        MicroReplace = 4,
    }
    /// <summary>
    /// PageID is ushort-backed, so both fields are 2 bytes and the foot is 4 bytes, matching
    /// SizeOf.SPageFoot.
    /// </summary>
    internal struct SPageFoot
    {
        public PageID usId;
        public UInt16 usCRC;
    }
    internal struct SPageRaw
    {
        /// <summary>
        /// 1056 - 4 = 1052 data bytes, so data plus the 4-byte foot fills exactly one 1056-byte
        /// page.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)SDisk.Count.PageBytes - (int)SizeOf.SPageFoot)]
        public Byte[] data;

        public SPageFoot foot;
    }

    /// <summary>
    /// The fields add up to one page: 452 × 2 + 84 + 32 × 2 + 4 = 904 + 84 + 64 + 4 = 1056.
    /// Changing any count breaks SizeOf.SPageIdxTreeRoot.
    /// </summary>
    internal struct SPageIdxTreeRoot
    {
        public enum Count : int { MaxInsetEntry = 452, }
        [ MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Count.MaxInsetEntry) ]
        public  Entry[]                 ausInset;

        public  SIdxTreeMeta            idxTreeMeta;

        [ MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)SDisk.Count.Sectors) ]
        public  UInt16[]                usSectorRewrite; // if !=  0xFFFF (unwritten) then pages in that sector would be transfered to other ones

        public  SPageFoot               foot;

        /// <summary>
        /// 84 bytes: SInset 6, MicroReplace 4, three UInt16 6, uiEpoch 4, and 16 leaf infos at 4
        /// bytes = 64.
        /// </summary>
        internal struct SIdxTreeMeta
        {
            internal struct SInset
            {
              public ushort usEntryIdx;     // Index of meta field inset in memory
              public ushort usSize;         // Size
              public ushort usOverlap;      // Trigger for Merge
            };

	        internal struct MicroReplace     // During Insert Entry Replaces 1 Inset Entry
	        {
	            public UInt16 usEntryIdx;  
	            public Entry entry;        
	        }

            /// The tree has two levels
            /// Fist leaf always heavier and The Second may be empty
            internal struct SPageIdxTreeLeafInfo
            {
              public ushort usIdx;                       // Index in Entry space of first entry 
              public ushort usSize;                      // Size of leaf
            };

            // Segregation Tree
            public SInset                   inset  ;       // First of two fields
            public MicroReplace             microReplace;  // Second Supporting
            public UInt16                   usPageFree;    // Insert - Page + MVOffset, MVOffset - Size Recalculation
	        public UInt16                   usPrevEpochPage; // Taken into Pair with SPageIdxTreeRoot::usSectorRewrite
            /// <summary>
            /// Sits at offset 14, so uiEpoch lands at offset 16, a multiple of 4, and no hidden
            /// padding is inserted before it.
            /// </summary>
            public UInt16                   usPadding;       // Place for introduction of some necessary Data
            public UInt32                   uiEpoch;       // Guard from Page Transfer between 2 Files
            [ MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)SDisk.Count.Leafs) ]
            public SPageIdxTreeLeafInfo[]   aPageTreeLeaf; // Not Sorted but should be as they appear in Entry space
        }
    }
}
