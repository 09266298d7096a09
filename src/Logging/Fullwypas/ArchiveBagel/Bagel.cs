/*
 * Walks the node table of a .bagel metadata struct to find which raw pages hold each registration
 * (log) and snapshot, and reads those pages from a raw area. Node 0's RecordNext leads into the
 * snapshot chain. Node 1's RecordNext and RegistrationNext give the first log's first and last
 * nodes, and each log is followed along RecordNext links up to its last node. Both page lists are
 * built on first use and then cached. Node numbers become raw page numbers as first raw page +
 * node − 3.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telbetor.Logging.Fullwypas.ArchiveBagel
{
    /// <summary>
    /// The class consist metadata in the bagel node format (check the .bagle specification)
    /// </summary>
    class Bagel
    {
        BagelMetadataRawStruct m_RawBagel;
        Telbetor.Common.FileSystem.IRaw m_RawArea;
        List<ushort[]> m_LoggsPages;
        List<ushort> m_SnapshotsPages;
        string m_DiscPath;
        /// <summary>
        /// Replaced in the constructor by the raw area's first page for discPath; it is the base
        /// added to every node number when a page is read.
        /// </summary>
        UInt32 m_FirstRawPageNumber = UInt32.MaxValue;

        public Bagel(Telbetor.Common.FileSystem.IRaw rawArea, BagelMetadataRawStruct rawBagel, string discPath)
        {
            m_RawArea = rawArea;
            m_RawBagel = rawBagel;
            m_DiscPath = discPath;
            m_FirstRawPageNumber = m_RawArea.GetFirstPageNumberOfRaw(discPath);
        }

        public Registration GetRegistration(ushort loggNumber)
        {
            Registration registration = new Registration(m_RawArea, m_DiscPath, loggNumber, GetLoggPagesNumbers(loggNumber));
            return registration;
        }
        
        public Registration GetRegistrationStartingOnPage(ushort lastPageNumber)
        {
            // The first node is the RecordNext of the node named by the last node's
            // RegistrationPrev. C# evaluates arguments left to right, so Registration receives
            // this first node as its number before the ref call below moves firstPageNumber past
            // the registration.
            ushort firstPageNumber = this.m_RawBagel.Nodes[this.m_RawBagel.Nodes[lastPageNumber].RegistrationPrev].RecordNext;
            Registration registration = new Registration(m_RawArea, m_DiscPath, firstPageNumber, GetLoggPagesNumbers(ref firstPageNumber, ref lastPageNumber));
            return registration;
        }
         
        public byte[] GetSnapshotPage(ushort snapshotNumber)
        {
            // Example: a first raw page of 1000 and snapshot node 7 read raw page 1004.
            byte[] snapshotPage = m_RawArea.ReadPage(m_DiscPath, (uint)m_FirstRawPageNumber + (uint)GetSnapshotPageNumber(snapshotNumber) - 3);
            return snapshotPage;
        }

        public ushort LoggsCount
        {
            get
            {
                return m_RawBagel.LogsCount;
            }
        }
        
        public ushort SnapshotsCount
        {
            get
            {
                return m_RawBagel.SnapsCount;
            }
        }
            
        private ushort GetSnapshotPageNumber(ushort snapshotNumber)
        {
            // Built once: starting at the first snapshot node, SnapsCount nodes are taken along
            // RecordNext, so snapshotNumber indexes that chain in order. An index at or above
            // SnapsCount throws.
            if (m_SnapshotsPages == null)
            {
                m_SnapshotsPages = new List<ushort>();
                ushort currentNodeNumber = FirstSnapshotNodeNumber();
                for (ushort i = 0; i < m_RawBagel.SnapsCount; i++)
                {
                    BagelNodeRawStruct node = m_RawBagel.Nodes[currentNodeNumber];
                    m_SnapshotsPages.Add(currentNodeNumber);
                    currentNodeNumber = node.RecordNext;
                    node = m_RawBagel.Nodes[currentNodeNumber];
                }
            }

            return m_SnapshotsPages[snapshotNumber];
        }

        private ushort[] GetLoggPagesNumbers(ushort loggNumber) // loggNumber : zero-based
        {
            // Each call of the ref overload leaves first and last set to the next log's bounds.
            // LogsCount calls in a row therefore split the chain into consecutive logs, which are
            // cached by index.
            if (m_LoggsPages == null)
            {
                m_LoggsPages = new List<ushort[]>();
                ushort firstNodeNumber = FirstLoggFirstNodeNumber();
                ushort lastNodeNumber = FirstLoggLastNodeNumber();
                for (ushort i = 0; i < m_RawBagel.LogsCount; i++)
                {
                    m_LoggsPages.Add(GetLoggPagesNumbers(ref firstNodeNumber, ref lastNodeNumber));
                }
            }

            return m_LoggsPages[loggNumber];
        }

        private ushort[] GetLoggPagesNumbers(ref ushort currentNodeNumber, ref ushort lastNodeNumber)
        {
            List<ushort> pages = new List<ushort>();
            BagelNodeRawStruct node = m_RawBagel.Nodes[currentNodeNumber];
            
            //this ensures that it will works even if our bagel file is corrupted and misses some pages at the end
            for (int i = 0; i < 6000; i++) 
            {
                pages.Add(currentNodeNumber);

                // Once the last node is added, that node's RegistrationNext becomes the next log's
                // last node and its RecordNext the next log's first node. Both are written back
                // through the refs for the following call.
                if (currentNodeNumber == lastNodeNumber)
                {
                    // *** ZAPAMIETANIE NOWYCH WARTOSCI W NODE ***
                    lastNodeNumber = node.RegistrationNext;
                    currentNodeNumber = node.RecordNext;
                    node = m_RawBagel.Nodes[currentNodeNumber];
                    break;
                }
                else
                {
                    currentNodeNumber = node.RecordNext;
                    node = m_RawBagel.Nodes[currentNodeNumber];
                }
            }
            return pages.ToArray();
        }

        private ushort FirstSnapshotNodeNumber()
        {
            return m_RawBagel.Nodes[0].RecordNext;
        }

        private ushort FirstLoggFirstNodeNumber()
        {
            return m_RawBagel.Nodes[1].RecordNext;
        }
        
        private ushort FirstLoggLastNodeNumber()
        {
            return m_RawBagel.Nodes[1].RegistrationNext;
        }
    }
}
