/*
 * Defines fixed-size page layouts that StructConverter marshals to and from byte buffers. Each
 * layout ends in an SPageFoot whose usId tags the page kind. Every CreateInitializedInstance
 * starts from a buffer filled with zero or 0xFF and then sets the foot id, so data areas that are
 * never written read back as 0xFF. Leaf pages hold 526 two-byte Entry values. Entry packs a 13-bit
 * page number with three flag bits, and those bits mean different things for object entries and
 * point entries. Point data is laid out either as one SPoint inside SPage2Points or across the
 * four pages that U4PagesPoint groups.
 */
using System;
using System.Runtime.InteropServices;
using Telbetor.Memory.Tree;
using Telbetor.Common;
using Telbetor.Common.FileSystem;

namespace Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory
{
    /// <summary>
    /// Description page: the two ushort fields and the 1048-byte array make 1052 bytes ahead of the
    /// foot, the same payload size as the leaf, two-point and point-part pages here.
    /// </summary>
    internal struct SPageIdxDescription
    {
        internal struct SIdxDescription
        {
            public ushort usSize;
            public ushort usDescribedPageNumber;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1048)]
            public byte[] description;
        }

        public SIdxDescription idxDescription;
        public SPageFoot foot;   
       
        public static SPageIdxDescription CreateInitializedInstance()
	    {
            // A zeroed buffer leaves the size, the page number and the description at zero; only
            // the foot id is set afterwards.
            SPageIdxDescription instance = StructConverter.BytesToStruct<SPageIdxDescription>(new byte[1056]);
            instance.foot.usId = PageID.Description;            
            return instance;
	    }
    }

    /// <summary>
    /// Leaf page of the index tree: 526 Entry values of two bytes each, stored in the order
    /// RawTreeMemoryRootElement.WriteEntries dequeues them.
    /// </summary>
    internal struct SPageIdxTreeLeaf
    {
        public enum Count
        {
            MaxEntry = 526
        };
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)SPageIdxTreeLeaf.Count.MaxEntry)]
        public Entry[] aus;
        public SPageFoot foot;
        public static SPageIdxTreeLeaf CreateInitializedInstance(ushort usLeafIdx)
	    {
		    byte[] buf = new byte[1056];
		    for (int i = 0; i < buf.Length; i++)
		    {
				// Filling with 0xFF makes every slot that is not overwritten later read as 0xFFFF,
				// the same value Entry.CreateEmpty produces.
				buf[i] = 0xFF;
		    }
		    SPageIdxTreeLeaf instance = StructConverter.BytesToStruct<SPageIdxTreeLeaf>(buf);
            // Leaf ids follow the leaf index: leaf 0 gets id 1, and leaf 15, the last one
            // WriteEntries builds, gets id 16.
            instance.foot.usId = (Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory.PageID)(1 + usLeafIdx);
            return instance;
	    }
    }   
    
    /// <summary>
    /// 38 label bytes, 487 data bytes and one spare byte make 526 bytes, so two SPoints fill the
    /// 1052-byte payload of SPage2Points.
    /// </summary>
    internal struct SPoint
    {
        public enum Size
        {
            Label = 38,
            Data = 487
        };
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Size.Label)]
		public byte [] pucLabel;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Size.Data)]
		public byte [] pucData;
        public byte ucUnused;
        public static SPoint CreateInitializedInstance()
        {
            // The label and the spare byte stay zero; only the data area is set to 0xFF.
            SPoint instance = StructConverter.BytesToStruct<SPoint>(new byte[526]);
            for (int i = 0; i < (int)Size.Data; i++)
            {
                instance.pucData[i] = 0xFF;
            }
            return instance;
        }	
    }

    internal struct SPage2Points
    {
        public enum Point
        {
            First = 0,
            Second = 1
        }
        public SPoint pointFirst;
        public SPoint pointSecond;        
        public SPageFoot foot;
        public static SPage2Points CreateInitializedInstance()
        {
            // The parts are assigned one by one because new SPage2Points() leaves the marshalled
            // arrays null; each SPoint instance brings its own arrays.
            SPage2Points instance = new SPage2Points();
            instance.pointFirst = SPoint.CreateInitializedInstance();
            instance.pointSecond = SPoint.CreateInitializedInstance();
            instance.foot = new SPageFoot();
            instance.foot.usId = PageID.TwoPoints;
            return instance;
        }
    }

    /// <summary>
    /// First of the four pages of a point: a label plus 1014 data bytes. Together with two middle
    /// parts of 1052 bytes and a last part of 853 bytes, one point holds 3971 data bytes.
    /// </summary>
    internal struct SPagePointFirstPart
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Size.Label)]
        public byte[] pucLabel;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Size.Data)]
        public byte[] pucData;

        public SPageFoot foot;
        public static SPagePointFirstPart CreateInitializedInstance()
        {
            // The label stays zero and the data becomes 0xFF; the foot is then replaced by a fresh
            // one that carries only the PointPart0 id.
            SPagePointFirstPart instance = StructConverter.BytesToStruct<SPagePointFirstPart>(new byte[1056]);
            for (int i = 0; i < (int)Size.Data; i++)
            {
                instance.pucData[i] = 0xFF;
            }
            instance.foot = new SPageFoot();
            instance.foot.usId = PageID.PointPart0;
            return instance;
        }
        
        public enum Size
        {
            Label = 38,
            Data = 1014
        };
    }

    internal struct SPagePointNextPart
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Size.Data)]
        public byte[] pucData;
        public SPageFoot foot;
        /// <summary>
        /// The caller picks the id, so this one layout serves both middle pages (PointPart1 and
        /// PointPart2 in U4PagesPoint).
        /// </summary>
        public static SPagePointNextPart CreateInitializedInstance(PageID pageID)
        {
            SPagePointNextPart instance = StructConverter.BytesToStruct<SPagePointNextPart>(new byte[1056]);
            for (int i = 0; i < (int)Size.Data; i++)
            {
                instance.pucData[i] = 0xFF;
            }
            instance.foot = new SPageFoot();
            instance.foot.usId = pageID;
            return instance;
        }
        private enum Size
        {
            Data = 1052
        };
    }

    internal struct SPagePointLastPart
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Size.Data)]
        public byte[] pucData;
        /// <summary>
        /// 199 unused bytes pad the 853 data bytes to the same 1052-byte payload as the other
        /// pages.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = (int)Size.Unused)]
        public byte[] pucUnused;
        public SPageFoot foot;
        public static SPagePointLastPart CreateInitializedInstance()
        {
            SPagePointLastPart instance = StructConverter.BytesToStruct<SPagePointLastPart>(new byte[1056]);
            for (int i = 0; i < (int)Size.Data; i++)
            {
                instance.pucData[i] = 0xFF;
            }
            instance.foot = new SPageFoot();
            instance.foot.usId = PageID.PointPart3;
            return instance;
        }
        private enum Size
        {
            Data = 853,
            Unused = 199
        };
    }

    /// <summary>
    /// Holds the four pages of one point in the order PointPart0 to PointPart3, each created with
    /// its matching foot id.
    /// </summary>
    internal class U4PagesPoint
    {
        public SPagePointFirstPart m_page0;
        public SPagePointNextPart m_page1;
        public SPagePointNextPart m_page2;
        public SPagePointLastPart m_page3;
        public static U4PagesPoint CreateInitializedInstance()
        {
            U4PagesPoint instance = new U4PagesPoint();
            instance.m_page0 = SPagePointFirstPart.CreateInitializedInstance();
            instance.m_page1 = SPagePointNextPart.CreateInitializedInstance(PageID.PointPart1);
            instance.m_page2 = SPagePointNextPart.CreateInitializedInstance(PageID.PointPart2);
            instance.m_page3 = SPagePointLastPart.CreateInitializedInstance();
            return instance;
        }
    }

    /// <summary>
    /// Two-byte index entry. ObjectDetails and PointDetails overlay the same ushort at offset 0, so
    /// writing through one view changes what the other reads. Bits 0 to 12 hold a page number (0 to
    /// 8191), bits 13 and 14 are flags, and a set bit 15 marks a point entry.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    internal struct Entry
    {
        public enum EntryType
        {
            Object = 0,
            Point = 1
        }
        public enum PointParts
        {
            None = 0,
            FirstOnly = 1,
            Both = 2
        }

        public struct DetailsOfObject
        {
            public ushort Value;

            public ushort Page
            {
                get { return (ushort)(Value & ((1 << 13) - 1)); }
                // The setter assigns the whole word and so clears bits 13 to 15. Page must
                // therefore be set before the flags, as CreateObject and CreatePoint do. Example:
                // Page = 9000 stores 9000 & 8191 = 808.
                set { Value = (ushort)(value & ((1 << 13) - 1)); }
            }
            public bool LastChild
            {
                // The clearing masks 0xDFFF, 0xBFFF and 0x7FFF each drop one bit and keep the
                // other fifteen.
                get { return (Value & (0x1 << 13)) > 0x0; }
                set { if (value) Value |= (0x1 << 13); else Value &= 0xDFFF; }
            }
            public bool HasChild
            {
                get { return (Value & (0x1 << 14)) > 0x0; }
                set { if (value) Value |= (0x1 << 14); else Value &= 0xBFFF; }
            }
            public EntryType EntryType
            {
                get { return ((Value & (0x1 << 15)) > 0x0) ? EntryType.Point : EntryType.Object; }
                set { if (value == EntryType.Point) Value |= (0x1 << 15); else Value &= 0x7FFF; }
            }
        }

        public struct DetailsOfPoint
        {
            /// <summary>
            /// Private here, unlike in DetailsOfObject; the raw word is reached through
            /// ObjectDetails.Value, which shares its storage.
            /// </summary>
            private ushort Value;

            public ushort Page
            {
                get { return (ushort)(Value & ((1 << 13) - 1)); }
                set { Value = (ushort)(value & ((1 << 13) - 1)); }
            }
            /// <summary>
            /// For points the flags are inverted: a set bit means the part is absent, and
            /// CreatePoint and PointCount both read them that way.
            /// </summary>
            public bool First
            {
                get { return (Value & (0x1 << 13)) > 0x0; }
                set { if (value) Value |= (0x1 << 13); else Value &= 0xDFFF; }
            }
            public bool Second
            {
                get { return (Value & (0x1 << 14)) > 0x0; }
                set { if (value) Value |= (0x1 << 14); else Value &= 0xBFFF; }
            }
            public EntryType EntryType
            {
                get { return ((Value & (0x1 << 15)) > 0x0) ? EntryType.Point : EntryType.Object; }
                set { if (value == EntryType.Point) Value |= (0x1 << 15); else Value &= 0x7FFF; }
            }
        }

        [FieldOffset(0)]
        public DetailsOfObject ObjectDetails;

        [FieldOffset(0)]
        public DetailsOfPoint PointDetails;

        public static Entry CreateObject(ushort usPage, bool bIsLastChild, bool bHasChild)
        {
            Entry instance = new Entry();
            instance.ObjectDetails.Page = usPage;
            instance.ObjectDetails.LastChild = bIsLastChild;
            instance.ObjectDetails.HasChild = bHasChild;
            instance.ObjectDetails.EntryType = EntryType.Object;
            return instance;
        }

        public static Entry CreatePoint(ushort usPage, PointParts parts)
        {
            Entry instance = new Entry();
            instance.PointDetails.Page = usPage;
            // Example: FirstOnly gives First=false and Second=true, so PointCount returns 1. Both
            // clears both bits for a count of 2, and None sets both for a count of 0.
            instance.PointDetails.First = !(parts == PointParts.FirstOnly || parts == PointParts.Both);
            instance.PointDetails.Second = parts != PointParts.Both;
            instance.PointDetails.EntryType = EntryType.Point;
            return instance;
        }

        public static Entry CreateEmpty()
        {
            Entry instance = new Entry();
            // 0xFFFF reads as a point entry with page 8191 and both absence bits set, so
            // IsPointTyped is true and PointCount is 0. This matches the 0xFF fill of new leaf
            // pages.
            instance.ObjectDetails.Value = 0xFFFF;
            return instance;
        }

        public bool IsPointTyped() { return (PointDetails.EntryType == EntryType.Point); }

        public byte PointCount()
        {
            // Counts the cleared flag bits, which gives 0, 1 or 2.
            return (byte)((PointDetails.First ? 0 : 1) + (PointDetails.Second ? 0 : 1));
        }

        /// <summary>
        /// These read the object view whatever the entry type; for a point entry, HasChild and
        /// IsLastChild return its Second and First bits.
        /// </summary>
        public bool HasChild() { return ObjectDetails.HasChild; }
        public bool IsLastChild() { return ObjectDetails.LastChild; }
        public ushort Page() { return ObjectDetails.Page; }
    }
}
