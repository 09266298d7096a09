using System;
using System.Runtime.InteropServices;

namespace Telbetor.Logging.Fullwypas.ArchiveBagel
{
    // This struct duplicates with some additions struct described in the file InetbLib.h 
    internal struct BagelMetadataRawStruct
    {
        /// <summary>
        /// The 16-byte header is Epoch 4, Unused 4 and four UInt16 counts 8, so Nodes starts at
        /// offset 16.
        /// </summary>
        public  UInt32 Epoch;                   //  if Epoch != epochCurrent then Bagel need metadata rereading
        public  UInt32 Unused;                  // alignment
        public  UInt16 SnapsCount;              // amount of valid snapshots in this Bagel
        public  UInt16 SnapsRecordsCount;       // amount of valid snapshots records in node array
        public  UInt16 LogsCount;               // amount of valid registrations in this Bagel
        public  UInt16 LogsRecordsCount;        // amount of valid registration records in node array

        /// <summary>
        /// 6003 nodes at 8 bytes each is 48024 bytes, so the struct is 16 + 48024 = 48040 bytes.
        /// </summary>
        [ MarshalAs(UnmanagedType.ByValArray, SizeConst = 6003) ]
        public  BagelNodeRawStruct[]    Nodes;
    }

    // This structure contains data necessary for doubly linked list restoration:
    //    both Registration (access to individual records) and Record (continuous list of same registration records).
    internal struct BagelNodeRawStruct
    {
        /// <summary>
        /// Four UInt16 links give 8 bytes per node, the size used in the Nodes total.
        /// </summary>
        public UInt16 RegistrationPrev;
        public UInt16 RegistrationNext;
        public UInt16 RecordPrev;
        public UInt16 RecordNext;
    }
}
