/*
 * Checks two pieces of shared infrastructure: the local file system wrappers and progress
 * aggregation. The first test lists a temp folder through WindowsDirectory and reads its files
 * through WindowsFile. The second feeds updates into ProgressElements registered with one
 * Progress, then checks the overall percentage and how the callback's continue answer comes back
 * from Update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Common.FileSystem.Windows;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// The shared foundation the jobs stand on: local file access and progress.
    /// </summary>
    public class FoundationTests
    {
        [Fact]
        public void WindowsFileAndDirectoryReadAndListAFolder()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(root, "A0"));
            File.WriteAllBytes(Path.Combine(root, "data.bin"), new byte[] { 1, 2, 3, 4, 5 });
            File.WriteAllBytes(Path.Combine(root, "empty.bin"), new byte[0]);

            WindowsDirectory directory = new WindowsDirectory();
            Entry[] entries = directory.GetFileSystemEntries(root);
            // Entries carry names relative to the listed folder, with the subfolder first here,
            // and Empty marks a zero-length file.
            Assert.Equal(3, entries.Length);
            Assert.Equal("A0", entries[0].Path);
            Assert.Equal(EntryType.Directory, entries[0].Type);
            Entry empty = Array.Find(entries, e => e.Path == "empty.bin");
            Assert.Equal(EntryType.FILE, empty.Type);
            Assert.True(empty.Empty);
            Assert.False(Array.Find(entries, e => e.Path == "data.bin").Empty);

            WindowsFile file = new WindowsFile();
            string data = root + file.DirectoryPathSeparator + "data.bin";
            Assert.True(file.Exists(data));
            Assert.False(file.Exists(root + file.DirectoryPathSeparator + "missing.bin"));
            int reported = -1;
            // The callback receives 100 once the whole file has been read.
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, file.ReadAllBytes(data, p => { reported = p; return true; }));
            Assert.Equal(100, reported);
            // ReadBytes takes an offset and a count. A count of 0 reads to the end (offset 3 gives
            // 4, 5), and a count past the end stops at the last byte (offset 4, count 10 gives 5).
            Assert.Equal(new byte[] { 2, 3 }, file.ReadBytes(data, 1, 2));
            Assert.Equal(new byte[] { 4, 5 }, file.ReadBytes(data, 3, 0));
            Assert.Equal(new byte[] { 5 }, file.ReadBytes(data, 4, 10));
        }

        [Fact]
        public void ProgressIsTheMeanOfItsElementsAndStopsWhenTold()
        {
            List<int> reports = new List<int>();
            bool goOn = true;
            Progress progress = new Progress("read", p => { reports.Add(p); return goOn; });
            ProgressElement file = new ProgressElement(0, 99);
            ProgressElement clients = new ProgressElement(0, 9);
            progress.AddProgressElement(file);
            progress.AddProgressElement(clients);

            // Overall progress is the mean of the elements: the file at 100 and clients at 0 give
            // 50.
            Assert.True(file.Update(99));
            Assert.Equal(50, reports[reports.Count - 1]);
            // Clients at 4 of 0..9 is 4 / 9, truncated to 44 %, and (100 + 44) / 2 = 72.
            Assert.True(clients.Update(4));
            Assert.Equal(44, clients.CurrentProgress);
            Assert.Equal(72, reports[reports.Count - 1]);
            // Once the top callback answers false, Update returns false, but the final percentages
            // are still recorded: (100 + 100) / 2 = 100.
            goOn = false;
            Assert.False(clients.Update(9));
            Assert.Equal(100, progress.CurrentProgress);

            // a step of one position is done at once; an element's own callback hears its own percentage
            int own = -1;
            ProgressElement single = new ProgressElement(0, 0, p => { own = p; return true; });
            Assert.True(single.Update(0));
            Assert.Equal(100, own);
        }
    }
}
