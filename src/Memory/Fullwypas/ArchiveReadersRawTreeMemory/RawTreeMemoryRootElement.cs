/*
 * Loads an entry tree kept on flash pages through IRaw and writes changed versions of it back. The
 * constructor finds the current root index page among pages 0–255, either the page reported by the
 * device access object or the valid page with the highest epoch. It then gathers entries from up
 * to 16 leaf pages, applies the root's inset and single-entry patches, and rebuilds an
 * EntryTreeElement hierarchy from the flat list. Writing goes the other way: ValidateAndSerialize
 * flattens a tree in the same order, and WriteEntries stores it in newly chosen leaf pages plus a
 * new root page in the next slot with a higher epoch. m_PageTreeIdxRoot and m_UsedPageFlag are
 * shared state that GetFreePage reads and updates.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Memory.Tree;
using Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory;
using Telbetor.Common.FileSystem.FileSystemSerialAccess;

namespace Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory
{
    internal class RawTreeMemoryRootElement
    {
        private string m_SoftwareVersion = null;
        private string m_DiscPath = null;
        private IRaw m_Raw = null;

        private Progress.ProgressCallback m_ProgressUpdater = null;
        
        private EntryTreeElement m_TreeRootElement = null;
        /// <summary>
        /// Slot (0–255) of the root page last read or written; WriteEntries advances it by one with
        /// wraparound.
        /// </summary>
        private ushort m_TreeIdxRootPageNumber = 0;
        /// <summary>
        /// In-memory copy of the current root page; WriteEntries and GetFreePage change it before
        /// it is written out.
        /// </summary>
        private SPageIdxTreeRoot m_PageTreeIdxRoot;
        /// <summary>
        /// One flag per page number, 8192 pages; pages 0–255 are always marked so they stay
        /// reserved for root pages.
        /// </summary>
        private bool[] m_UsedPageFlag = new bool[8192];
        
        public RawTreeMemoryRootElement(
            string          softwareVersion,
            string          discPath, 
            IRaw            raw, 
            Progress.ProgressCallback progressUpdater
            )
        {
            m_SoftwareVersion    = softwareVersion;
            m_DiscPath          = discPath;
            m_Raw               = raw;
            m_ProgressUpdater   = progressUpdater;
            // Reads the flash during construction; TreeRootElement is null if anything in
            // GetTreeRoot throws or no entries were found.
            m_TreeRootElement = GetTreeRoot();
        }

        public EntryTreeElement TreeRootElement
        {
            get { return m_TreeRootElement; }
        }

        public bool WriteEntries(Queue<Entry> entries )
        {
            // Larger queues are refused before anything is written.
            if (entries.Count > 7681 ) return false;

            // Built from scratch for the new tree. GetFreePage still consults the previous map, so
            // leaf pages of the tree being replaced are not handed out while this one is written.
            bool[] usedPageFlags = new bool[256 * 32];
            for (int i = 0; i < 256; i++)
            {
                usedPageFlags[i] = true; 
            }
            
            ushort  numberOfWrittenEntries   = 0;
            Entry   entry;
            /// 16 листов страниц
            for (ushort usLeafIdx = 0; usLeafIdx < 16; usLeafIdx++)
            {
                // Once the queue is empty, the remaining leaves are stored as empty (index 0xFFFF,
                // size 0), and GetTreeRoot skips them because their size is 0.
                if(entries.Count == 0 ) 
                {
                    m_PageTreeIdxRoot.idxTreeMeta.aPageTreeLeaf[usLeafIdx].usIdx = 0xFFFF;
                    m_PageTreeIdxRoot.idxTreeMeta.aPageTreeLeaf[usLeafIdx].usSize = 0;
                    continue;
                }
                SPageIdxTreeLeaf tmp = SPageIdxTreeLeaf.CreateInitializedInstance(usLeafIdx);
                numberOfWrittenEntries = 0;
                /// 526 записей
                do             
                {
                    // Takes at least one entry, since the queue is non-empty here, and stops at
                    // MaxEntry or when the queue runs out.
                    entry = entries.Dequeue();
                    tmp.aus[numberOfWrittenEntries++] = entry;
                    // The page an entry refers to stays marked as used in the new map.
                    usedPageFlags[entry.Page()] = true;                    
                }while(numberOfWrittenEntries < (ushort)SPageIdxTreeLeaf.Count.MaxEntry && entries.Count > 0);

                ushort  usFreePage;
	            //  запись новой страницы
	            if(!GetFreePage(out usFreePage))
	            {
                    return false;
	            }
                usedPageFlags[usFreePage] = true;
                // The leaf gets a CRC through CRC16IBM.Add; GetNewestEpoch accepts root pages only
                // when CRC16IBM.Check passes.
                m_Raw.WritePage(m_DiscPath, usFreePage, CRC16IBM.Add(StructConverter.StructToBytes(tmp)));

                m_PageTreeIdxRoot.idxTreeMeta.aPageTreeLeaf[usLeafIdx].usIdx    = usFreePage;
                m_PageTreeIdxRoot.idxTreeMeta.aPageTreeLeaf[usLeafIdx].usSize   = numberOfWrittenEntries;
            }

            // Clearing the inset and setting microReplace to 0xFFFF makes GetTreeRoot skip every
            // patch step, so the leaves alone describe the list.
            for(int i=0; i < 452; i++)
            {
                m_PageTreeIdxRoot.ausInset[i] = Entry.CreateEmpty();
            }

            m_PageTreeIdxRoot.idxTreeMeta.inset.usSize              = 0;
            m_PageTreeIdxRoot.idxTreeMeta.inset.usOverlap           = 0;
            m_PageTreeIdxRoot.idxTreeMeta.inset.usEntryIdx          = 0;
            m_PageTreeIdxRoot.idxTreeMeta.microReplace.usEntryIdx   = 0xFFFF;
            // Records the root slot being superseded before the slot number moves on.
            m_PageTreeIdxRoot.idxTreeMeta.usPrevEpochPage           = m_TreeIdxRootPageNumber;
            // Next slot with wraparound, e.g. slot 255 becomes 256 % 256 = 0.
            m_TreeIdxRootPageNumber                                 = (ushort)((++m_TreeIdxRootPageNumber) % 256);
            // The higher epoch is what makes GetNewestEpoch pick this root over older ones.
            m_PageTreeIdxRoot.idxTreeMeta.uiEpoch                   ++;
            
            m_Raw.WritePage(m_DiscPath, (uint)m_TreeIdxRootPageNumber, CRC16IBM.Add(StructConverter.StructToBytes(m_PageTreeIdxRoot)));
            // The new map is adopted only after the root page has been written.
            m_UsedPageFlag = usedPageFlags;
            return true;
        }

        /// <summary>
        /// Pre-order flattening: an element's point entries come first, then its own entry, then
        /// each child in turn. GetTreeRoot relies on this order, attaching collected points to the
        /// next non-point entry.
        /// </summary>
        public void ValidateAndSerialize(Queue<Entry> entries, EntryTreeElement e, bool lastChild)
        {
            foreach (Entry point in e.m_PointsList)
                entries.Enqueue(point);

            entries.Enqueue(e.m_Entry);

            int count = e.m_ChildrenList.Count;
            for (int i = 0; i < count; i++)
                ValidateAndSerialize(entries, e.m_ChildrenList[i], i == count - 1);
        }
        /// <summary>
        /// Trims clientElement to its first child, empties that child and marks it childless and
        /// last, then rewrites the whole tree from root. clientElement must have at least one
        /// child; with none, RemoveRange throws.
        /// </summary>
        public bool DeleteClient(EntryTreeElement root, EntryTreeElement clientElement)
        {
            Queue<Entry> entries = new Queue<Entry>();
            clientElement.m_ChildrenList.RemoveRange(1, clientElement.m_ChildrenList.Count - 1);
            clientElement.m_ChildrenList[0].m_ChildrenList.Clear();
            clientElement.m_ChildrenList[0].m_PointsList.Clear();
            clientElement.m_ChildrenList[0].m_Entry.ObjectDetails.HasChild = false;
            clientElement.m_ChildrenList[0].m_Entry.ObjectDetails.LastChild = true;
            ValidateAndSerialize(entries, root, false);
            return this.WriteEntries(entries);
        }

        /// <summary>
        /// Searches forward from the page after usPageFree to the end, then wraps around to the
        /// pages from 256 up to usPageFree. The chosen page is marked used, its 256-page sector's
        /// rewrite counter is bumped, and it becomes the new usPageFree. Returns 0xFFFF and false
        /// when every page is taken.
        /// </summary>
        public bool GetFreePage(out ushort pageNumber)
        {
            for (int i = m_PageTreeIdxRoot.idxTreeMeta.usPageFree + 1; i < m_UsedPageFlag.Length; i++)
                if (m_UsedPageFlag[i] == false)
                {
                    m_UsedPageFlag[i] = true;
                    ++m_PageTreeIdxRoot.usSectorRewrite[i / 256];
                    m_PageTreeIdxRoot.idxTreeMeta.usPageFree = (ushort)i;
                    pageNumber = (ushort)i;
                    return true;
                }
            for (int i = 256; i < m_PageTreeIdxRoot.idxTreeMeta.usPageFree; i++)
                if (m_UsedPageFlag[i] == false)
                {
                    m_UsedPageFlag[i] = true;
                    ++m_PageTreeIdxRoot.usSectorRewrite[i / 256];
                    m_PageTreeIdxRoot.idxTreeMeta.usPageFree = (ushort)i;
                    pageNumber = (ushort)i;
                    return true;
                }
            pageNumber = 0xFFFF;
            return false;
        }

        /// <summary>
        /// Scans every root slot and keeps pages that pass the CRC, have foot id 0, have epoch bit
        /// 31 clear and an epoch other than 1. Candidates are keyed by epoch, so the last key is
        /// the newest. A duplicate epoch makes Add throw, and no candidates makes the Keys index
        /// throw; GetTreeRoot's catch turns both into a null root.
        /// </summary>
        private uint GetNewestEpoch(ProgressElement progressElement, out SPageIdxTreeRoot pageTreeIdxRoot, out ushort treeIdxRootPageNumber)
        {
            SortedList<uint, KeyValuePair<ushort, Byte[]>> epochList = new SortedList<uint, KeyValuePair<ushort, Byte[]>>();

            for (ushort pageNumber = 0; pageNumber < 256; pageNumber++)
            {
                byte[] bytes = m_Raw.ReadPage(m_DiscPath, pageNumber);
                // Writes the field directly; when GetTreeRoot calls this method, the out argument
                // is that same field, and the chosen page replaces it at the end.
                m_PageTreeIdxRoot = StructConverter.BytesToStruct<SPageIdxTreeRoot>(bytes);
                if (
                    CRC16IBM.Check(bytes) && 
                    (ushort)m_PageTreeIdxRoot.foot.usId == 0 && 
                    (m_PageTreeIdxRoot.idxTreeMeta.uiEpoch & 0x80000000) == 0 && 
                    m_PageTreeIdxRoot.idxTreeMeta.uiEpoch != 1
                    )
                {
                    epochList.Add(m_PageTreeIdxRoot.idxTreeMeta.uiEpoch, new KeyValuePair<ushort, byte[]>(pageNumber, bytes));
                }
                progressElement.Update(pageNumber);
            }
            uint epoch = epochList.Keys[epochList.Keys.Count - 1];
            pageTreeIdxRoot = StructConverter.BytesToStruct<SPageIdxTreeRoot>(epochList[epoch].Value);
            treeIdxRootPageNumber = epochList[epoch].Key;

            return epoch;
        }

        private EntryTreeElement GetTreeRoot()
        {
            m_PageTreeIdxRoot = new SPageIdxTreeRoot();
            Object s_SPageIdxTreeRoot               = m_PageTreeIdxRoot;
            Object s_SIdxTreeMeta                   = m_PageTreeIdxRoot.idxTreeMeta;
            Object s_Entry                          = new Entry();
            Object s_SPageIdxTreeLeaf               = new SPageIdxTreeLeaf();


            Marshal.SizeOf(s_SPageIdxTreeRoot);
            Marshal.SizeOf(s_SIdxTreeMeta);
            Marshal.SizeOf(s_Entry);
            Marshal.SizeOf(s_SPageIdxTreeLeaf);

            var values = Enum.GetNames(typeof(SizeOf));
            
            List<Entry> listOfEntriesFirstDimension = new List<Entry>();
            EntryTreeElement currentRoot = null;

            Progress progress = new Progress("RawTreeMemoryRootElement->GetTreeRoot : ", m_ProgressUpdater);
            ProgressElement pEprogressElement = new ProgressElement(0, 256);
            progress.AddProgressElement(pEprogressElement);

            try
            {
                // Reserves the root slots so GetFreePage never hands them out.
                for (ushort i = 0; i < 256; i++)
                {
                    m_UsedPageFlag[i] = true;
                }
                // The version check is a string comparison, not a numeric one: "1.12" compares
                // greater than "1.11Ad", and so does "1.9". On this path the reported root page is
                // read without a CRC check.
                if (m_Raw is FullwypasRawDataFlashPageAccess && String.Compare(m_SoftwareVersion, "1.11Ad") > 0)
                {
                    m_TreeIdxRootPageNumber = (m_Raw as FullwypasRawDataFlashPageAccess).GetEpoch();
                    m_PageTreeIdxRoot       = StructConverter.BytesToStruct<SPageIdxTreeRoot>(m_Raw.ReadPage(m_DiscPath, (uint)m_TreeIdxRootPageNumber));
                }
                else
                {
                    GetNewestEpoch(pEprogressElement, out m_PageTreeIdxRoot, out m_TreeIdxRootPageNumber);
                }
                // Leaf entries are appended in leaf order, taking only the first usSize entries of
                // each leaf.
                for (int i = 0; i < 16; i++)
                {
                    SPageIdxTreeRoot.SIdxTreeMeta.SPageIdxTreeLeafInfo lr = m_PageTreeIdxRoot.idxTreeMeta.aPageTreeLeaf[i];
                    if (lr.usSize > 0)
                    {
                        m_UsedPageFlag[(int)lr.usIdx] = true;
                        var tmp = StructConverter.BytesToStruct<SPageIdxTreeLeaf>(m_Raw.ReadPage(m_DiscPath, (uint)lr.usIdx));
                        for (int j = 0; j < lr.usSize; j++)
                        {
                            listOfEntriesFirstDimension.Add(tmp.aus[j]);
                        }
                    }
                }

                // The inset replaces a span of the list. For example, with usEntryIdx 10,
                // usOverlap 2 and usSize 3, entries 10–11 are removed, three inset entries take
                // positions 10–12, and the list grows by one.
                if (m_PageTreeIdxRoot.idxTreeMeta.inset.usOverlap > 0)
                {
                    listOfEntriesFirstDimension.RemoveRange((int)m_PageTreeIdxRoot.idxTreeMeta.inset.usEntryIdx, (int)m_PageTreeIdxRoot.idxTreeMeta.inset.usOverlap);
                }

                if (m_PageTreeIdxRoot.idxTreeMeta.inset.usSize > 0)
                {
                    Entry[] array = new Entry[m_PageTreeIdxRoot.idxTreeMeta.inset.usSize];
                    Array.Copy(m_PageTreeIdxRoot.ausInset, array, m_PageTreeIdxRoot.idxTreeMeta.inset.usSize);
                    listOfEntriesFirstDimension.InsertRange((int)m_PageTreeIdxRoot.idxTreeMeta.inset.usEntryIdx, array);
                }
					
                // 0xFFFF means no single-entry replacement; any other value overwrites the entry
                // at that index after the inset has been applied.
                if (m_PageTreeIdxRoot.idxTreeMeta.microReplace.usEntryIdx != 0xFFFF)
                {
                    listOfEntriesFirstDimension[(int)m_PageTreeIdxRoot.idxTreeMeta.microReplace.usEntryIdx] = m_PageTreeIdxRoot.idxTreeMeta.microReplace.entry;
                }
                
                Stack<EntryTreeElement> stackOfEntries = new Stack<EntryTreeElement>();
                if (listOfEntriesFirstDimension.Count > 0)
                {
                    List<Entry> pointsList = new List<Entry>();
                    foreach (Entry e in listOfEntriesFirstDimension)
                    {
                        // Every page the stored tree refers to is marked, so GetFreePage will not
                        // reuse it.
                        m_UsedPageFlag[e.Page()] = true;
                        if (e.IsPointTyped())
                        {
                            pointsList.Add(e);
                            continue;
                        }
                        currentRoot = new EntryTreeElement(e, pointsList);
                        pointsList = new List<Entry>();
                        // The first non-point entry becomes the root and the bottom of the stack.
                        if (stackOfEntries.Count == 0)
                        {
                            stackOfEntries.Push(currentRoot);
                            continue;
                        }
                        stackOfEntries.Peek().m_ChildrenList.Add(currentRoot);
						// An element with children becomes the parent of the entries that follow.
						if(currentRoot.m_Entry.HasChild())
						{
							stackOfEntries.Push(currentRoot);
							continue;
						}
                        // A last child closes its parent, so the walk pops upward while each
                        // popped element is also a last child. For example, with R (has children)
                        // then A (last child), A is added to R, R is popped, the stack empties,
                        // and R is returned.
                        while (currentRoot.m_Entry.IsLastChild())
                        {
                            currentRoot = stackOfEntries.Pop();
                            if (stackOfEntries.Count == 0) break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            return currentRoot;
        }
    }
}
