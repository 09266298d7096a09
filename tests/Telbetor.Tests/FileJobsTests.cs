/*
 * Builds PAT-80x memory dumps and an MPI-530 partition folder as temporary files, runs the cell,
 * registration, snapshot and tree jobs over them, and checks the XML they write. The builders
 * write little-endian binary through BinaryWriter. Bytes collects a writer's output, Sos and U16
 * lay out fixed-width strings and 16-bit words, and Archive puts an ArchiveHeader in front of a
 * body. Fetch drives a job through FetcherHost and requires it to end with FetchCompleted and a
 * file that passes validation; FetchMpi530Tree instead calls a tree generator directly against a
 * device factory over the folder. Values then pulls one child's text from each result of one kind,
 * for comparison with expected strings.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Telbetor.Common.Fullwypas.ArchiveSystem;
using Telbetor.Device;
using Telbetor.Device.Fullwypas.MPI530;
using Telbetor.Device.PAT80X;
using Telbetor.Logging.ResultsXmlModel;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.PAT80X;
using Telbetor.Memory.ResultsXmlModel;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// The jobs that read a meter's memory from a file or folder (a PAT-80x dump, an MPI-530 folder),
    /// driven the way the Fetcher's workers drive them, from the device factory down to the saved XML.
    /// </summary>
    public class FileJobsTests
    {
        /// <summary>
        /// Every element lookup below is qualified with this namespace, so it matches only elements
        /// written in it.
        /// </summary>
        private static readonly XNamespace Ns = "http://www.telbetor.pl/RalnoTia.xsd";

        #region Builders

        /// <summary>
        /// Returns every byte the callback put through the writer; BinaryWriter stores numbers
        /// least significant byte first, which all the file layouts below rely on.
        /// </summary>
        private static byte[] Bytes(Action<BinaryWriter> write)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            write(writer);
            return stream.ToArray();
        }

        /// <summary>Fixed-width SOS string: ASCII, NUL-padded.</summary>
        private static void Sos(BinaryWriter w, string text, int width)
        {
            // A text shorter than width leaves zero bytes after it, and a longer one makes CopyTo
            // throw; characters outside ASCII are encoded as '?'.
            byte[] field = new byte[width];
            Encoding.ASCII.GetBytes(text).CopyTo(field, 0);
            w.Write(field);
        }

        private static void U16(BinaryWriter w, params int[] values)
        {
            foreach (int value in values)
            {
                // The cast keeps the low 16 bits, so 0x0105 is written as the bytes 05 01.
                w.Write((ushort)value);
            }
        }

        /// <summary>Writes an archive file: the 16-byte header of the type, then the body.</summary>
        private static void Archive(string path, ArchiveType type, Action<BinaryWriter> body)
        {
            File.WriteAllBytes(path, Bytes(w =>
            {
                // The header goes first, so every body offset counts from byte 16 of the file.
                w.Write(new ArchiveHeader(type, 1, 0, "MPI-530").GetBytes());
                body(w);
            }));
        }

        /// <summary>One 90-byte PAT-80x cell: 88 data bytes (slots, then metadata at 70) and 2 trailing bytes.</summary>
        public static byte[] Pat80xCell(byte testType, byte scheduledMask, byte passMask, Action<byte[]> slots)
        {
            // Layout by offset: slot data from 0 to 69, barcode at 70 to 76, date at 78 to 83,
            // then the scheduled mask, test type and pass mask at 84 to 86; bytes 87 to 89 stay
            // zero.
            byte[] cell = new byte[90];
            // The slots callback writes test values into the still-zeroed cell; null leaves every
            // slot zero, as in the empty and invalid cells.
            slots?.Invoke(cell);
            // Seven barcode digits are stored as the byte values 1 to 7, and the first test
            // expects them back as the text 1234567.
            new byte[] { 1, 2, 3, 4, 5, 6, 7 }.CopyTo(cell, 70);
            // The year byte counts from 1980 and is followed by month, day, hour, minute and
            // second; the first test converts the same fields to Unix seconds to check timeResult.
            new byte[] { 2024 - 1980, 5, 17, 10, 30, 0 }.CopyTo(cell, 78);
            // The scheduled mask is stored inverted, so 0x07 becomes 0xF8 and a mask of 0 becomes
            // 0xFF.
            cell[84] = (byte)~scheduledMask;
            cell[85] = testType;
            cell[86] = passMask;
            return cell;
        }

        /// <summary>A PAT-80x memory dump of the given cells (bank 1, from cell 1).</summary>
        public static string BuildPat80xDump(params byte[][] cells)
        {
            // GetTempFileName creates an empty file, which WriteAllBytes overwrites with the cells
            // back to back, 90 bytes each, so cell n starts at (n - 1) * 90.
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, cells.SelectMany(c => c).ToArray());
            return path;
        }

        /// <summary>
        /// A folder copy of an MPI-530's partitions: A0 holds the tree (client 1, object OBJ1, sub-object SUB1,
        /// point M0001 with RCONT and LX), the registrations list and registration R0001 (mode Uf, 3 records)
        /// and the snapshots list; A1 holds snapshot S0001.
        /// </summary>
        public static string BuildMpi530Folder()
        {
            // A fresh GUID-named folder per call keeps tests from sharing or overwriting each
            // other's partitions.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            string a0 = Path.Combine(root, "A0");
            // The client, object and sub-object folders nest under A0 in the same order as the
            // .metadata files that describe them.
            string sub = Path.Combine(a0, "Customer_001", "OBJ1", "SUB1");
            Directory.CreateDirectory(sub);
            Directory.CreateDirectory(Path.Combine(root, "A1"));

            // Client list: one leading byte, then ten 256-byte records (16 + 2 + 2 + 64 + 32 + 12
            // + 64 + 64). Only record index 1 is filled, which is why the test sees ten clients
            // and finds the attributes on the second.
            Archive(Path.Combine(a0, ".metadata"), ArchiveType.ArchiveMEMD, w =>
            {
                w.Write((byte)1);
                for (int i = 0; i < 10; i++)
                {
                    Sos(w, "", 16);
                    U16(w, i == 1 ? 1 : 0, i == 1 ? 1 : 0);
                    // The field order here is name, city, zip code, address, description; the test
                    // reads them back as the name, city, zipcode, address and description
                    // attributes.
                    Sos(w, i == 1 ? "ACME" : "", 64);
                    Sos(w, i == 1 ? "Lodz" : "", 32);
                    Sos(w, i == 1 ? "90-001" : "", 12);
                    Sos(w, i == 1 ? "Main 1" : "", 64);
                    Sos(w, i == 1 ? "Factory" : "", 64);
                }
            });
            // The client's object list has one entry naming OBJ1, and its description Hall is
            // expected on measurementObject.
            Archive(Path.Combine(a0, "Customer_001", ".metadata"), ArchiveType.MUSR, w =>
            {
                U16(w, 1);
                Sos(w, "OBJ1", 16);
                U16(w, 1, 0, 1);
                Sos(w, "Hall", 64);
            });
            // OBJ1's own record lists sub-object SUB1, and its description Room is expected on
            // measurementSubObject.
            Archive(Path.Combine(a0, "Customer_001", "OBJ1", ".metadata"), ArchiveType.ArchiveMOBJ, w =>
            {
                Sos(w, "OBJ1", 16);
                U16(w, 1);
                Sos(w, "SUB1", 16);
                U16(w, 0, 0, 1);
                Sos(w, "Room", 32);
            });
            Archive(Path.Combine(sub, ".metadata"), ArchiveType.ArchiveMOBJ, w =>
            {
                Sos(w, "SUB1", 16);
                U16(w, 0);
            });
            // The point list names M0001, the point file written below, with flag byte 0xC0 and
            // description Socket.
            Archive(Path.Combine(sub, ".point"), ArchiveType.ArchiveMPOI, w =>
            {
                U16(w, 1);
                Sos(w, "M0001", 16);
                w.Write((byte)0xC0);
                Sos(w, "Socket", 32);
            });
            File.WriteAllBytes(Path.Combine(sub, "M0001"), Bytes(w =>
            {
                // 469 zero bytes (16 + 3 × 37 + 215 + 32 + 95) come before the RCONT block, so
                // RCONT begins at byte 469 and LX 21 bytes later (4 + 1 + 4 × 4).
                w.Write(new byte[16 + 37 * 3 + 215 + 32 + 95]);
                // RCONT block: time 1000, a flag byte, then four floats expected as 0.50, 0.25,
                // 0.20 and 0.30. The flag is expected to yield the logical results NO, YES and
                // GOOD.
                w.Write(1000u);
                w.Write((byte)0x06); // RCONT: limit set, verdict GOOD
                w.Write(0.5f);
                w.Write(0.25f);
                w.Write(0.2f);
                w.Write(0.3f);
                // LX block: a time, a flag and two floats, expected as 80.0 and 150 in the set
                // named LUX.
                w.Write(2000u);
                w.Write((byte)0x05); // LX: limit set, verdict BAD
                w.Write(80f);
                w.Write(150f);
            }));

            // Registration list: one entry R0001 followed by four spaces, a 16-bit word and the
            // description Reg.
            Archive(Path.Combine(a0, ".regm"), ArchiveType.ArchiveREGM, w =>
            {
                U16(w, 1);
                Sos(w, "R0001", 16);
                w.Write(Encoding.ASCII.GetBytes("    "));
                U16(w, 0x0105);
                Sos(w, "Reg", 32);
            });
            File.WriteAllBytes(Path.Combine(a0, "R0001"), Bytes(w =>
            {
                // R0001 layout: a 16-byte header, a word with the mode in bits 29 and up and the
                // record count below, start and end times, three header floats, 84 zero bytes,
                // then the 452-byte records.
                w.Write(new byte[16]);
                // 1 << 29 | 3 is 0x20000003: mode 1, which the test reads back as Uf, and 3
                // records.
                w.Write((1u << 29) | 3u); // mode Uf, 3 records
                w.Write(1700000000u);
                w.Write(1700000600u);
                // The three header floats are expected as 230, 220 and 240 in the registration's
                // first result set.
                w.Write(230f);
                w.Write(220f);
                w.Write(240f);
                w.Write(new byte[21 * 4]);
                // The records carry U = 229, 230 and 231, so each record's first value shows which
                // one was read.
                for (int i = 0; i < 3; i++)
                {
                    Mpi530Record(w, 229f + i);
                }
            }));
            Archive(Path.Combine(a0, ".regs"), ArchiveType.ArchiveREGS, w =>
            {
                U16(w, 1);
                Sos(w, "S0001", 16);
                w.Write(new byte[4]);
                Sos(w, "Snap", 32);
            });
            // The snapshot file sits in partition A1, while its list .regs sits in A0.
            File.WriteAllBytes(Path.Combine(root, "A1", "S0001"), Bytes(w =>
            {
                w.Write(new byte[16]);
                // Mode 1 with no count bits; a single record follows the time.
                w.Write(1u << 29); // mode Uf
                w.Write(1700001000u);
                Mpi530Record(w, 231f);
            }));
            return root;
        }

        /// <summary>One 452-byte logger record: U, f, I, P, phi, then zero harmonics and waveforms.</summary>
        private static void Mpi530Record(BinaryWriter w, float u)
        {
            // Only the first 20 bytes carry values. f is fixed at 50, so the tests can expect 50.0
            // as a record's second numeric result, and 432 zero bytes fill out the 452-byte
            // record.
            w.Write(u);
            w.Write(50f);
            w.Write(1f);
            w.Write(u);
            w.Write(0f);
            w.Write(new byte[452 - 20]);
        }

        #endregion

        /// <summary>Runs a fetch job through the public Fetcher, as a host does, and loads the XML it wrote.</summary>
        private static XElement Fetch(Action<Fetcher, string> job)
        {
            // The job writes into this empty temp file, whose path is passed to the job as its
            // output.
            string xml = Path.GetTempFileName();
            FetcherHost host = new FetcherHost().Run(f => job(f, xml));
            // Any ending other than FetchCompleted fails the test before the file is parsed.
            Assert.Equal("FetchCompleted", host.Ending);
            // The written file must pass FetcherXmlDocument's validation, not merely load as XML.
            Assert.True(FetcherXmlDocument.ValidateXmlFile(xml));
            return XElement.Load(xml);
        }

        /// <summary>The cells job from a PAT-805 memory dump, bank 1, cells 1 to cellTo.</summary>
        private static XElement FetchPat80xCells(string dumpPath, int cellTo)
        {
            // One range: bank 1, cells 1 to cellTo, with each array holding one entry per range.
            return Fetch((f, xml) => f.FetchCellsToXmlFile(35, dumpPath, "", "", xml, new[] { 1 }, new[] { 1 }, new[] { cellTo }, "Memory"));
        }

        /// <summary>The registration and snapshot jobs from an MPI-530 folder: all zeros for the list, else one registration or snapshot.</summary>
        private static XElement FetchMpi530(string root, string storage, int number, int from, int to)
        {
            // number, from and to each go in as one-element arrays, so one call asks for exactly
            // one range.
            return Fetch((f, xml) => f.FetchCellsToXmlFile(20, root, "", "", xml, new[] { number }, new[] { from }, new[] { to }, storage));
        }

        /// <summary>
        /// The tree job below the Fetcher: FetchTreeToXmlFile takes the meter from what autodetection found, and no
        /// detection here reports an MPI-530 (see the tree test), so the tree is read the way FetchTree reads it.
        /// </summary>
        private static XElement FetchMpi530Tree(string root, Action<DeviceID, FetcherXmlDocument, IDeviceFactory> generate)
        {
            // Only the ID is set on the device. The factory gets the folder with a trailing
            // separator and a progress callback that always answers true, so nothing cancels the
            // read.
            DeviceID device = new DeviceID();
            device.ID = 20;
            FetcherXmlDocument document = new FetcherXmlDocument("MPI-530", "");
            generate(device, document, DeviceSuperFactory.CreateDeviceFactory(MeterModel.MPI530, DeviceID.ConnectionType.SDSFILE,
                root + Path.DirectorySeparatorChar, p => true));
            string path = Path.GetTempFileName();
            // The file is saved and validated the same way as a Fetcher job's output before the
            // test reads it.
            document.Save(path);
            Assert.True(FetcherXmlDocument.ValidateXmlFile(path));
            return XElement.Load(path);
        }

        private static string[] Values(XElement set, string kind, string child)
        {
            // A result lacking that child yields null in its place, because casting a missing
            // XElement to string gives null.
            return set.Elements(Ns + kind).Select(r => (string)r.Element(Ns + child)).ToArray();
        }

        [Fact]
        public void Pat80xDumpGivesAutoIecAndEmptyCells()
        {
            // Cell 1 has both masks set to 0x07 and is expected to read as a passed AUTO test
            // followed by RLN, RPE and RISO sets.
            byte[] auto = Pat80xCell(0x60, 0x07, 0x07, c =>
            {
                // The measured RPE at slot offset 8, 0.12 Ω, is expected back as 120 mΩ.
                BitConverter.GetBytes(0.12f).CopyTo(c, 8);
                c[12] = 30;  // RPE limit 0.30 Ω
                c[14] = 1;   // 2p, 10 A
                c[15] = 1;   // autozero
                // RISO 2.5e6 Ω is expected as 2.50 MΩ, and the limit byte 10 as 1000 kΩ.
                BitConverter.GetBytes(2.5e6f).CopyTo(c, 16);
                c[20] = 10;  // RISO limit 1 MΩ
                c[22] = 3;   // 500 V
            });
            // Cell 2 has scheduled mask 0x01, pass mask 0 and byte 7 set to 20, and is expected as
            // a failed IEC test whose RLN set reports the L-open failure.
            byte[] iec = Pat80xCell(0xB8, 0x01, 0x00, c => c[7] = 20);
            byte[] empty = Pat80xCell(0xE0, 0, 0, null);
            // Three cells, 270 bytes, fetched as cells 1 to 3.
            XElement[] cells = FetchPat80xCells(BuildPat80xDump(auto, iec, empty), 3).Descendants(Ns + "cell").ToArray();

            XElement[] sets = cells[0].Elements(Ns + "resultSet").ToArray();
            Assert.Equal(new[] { "TEST", "RLN", "RPE", "RISO" }, sets.Select(s => s.Element(Ns + "name").Value));
            Assert.Equal(new[] { "AUTO", "PASS" }, Values(sets[0], "logicalResult", "value"));
            // Subtracting two unspecified-kind DateTimes applies no time zone, so this is the
            // cell's fields counted as seconds since the Unix epoch.
            long seconds = (long)(new DateTime(2024, 5, 17, 10, 30, 0) - new DateTime(1970, 1, 1)).TotalSeconds;
            Assert.Equal(seconds.ToString(), Values(sets[0], "timeResult", "value")[0]);
            XElement barcode = sets[0].Element(Ns + "barcodeResult");
            Assert.Equal("1234567", (string)barcode.Element(Ns + "value"));
            Assert.Equal((int)ResultID.PAT80X_BARCODE, (int)barcode.Element(Ns + "resultID"));
            Assert.Equal(new[] { "PASS" }, Values(sets[1], "logicalResult", "value"));
            Assert.Equal(new[] { "120", "300", "10" }, Values(sets[2], "numericResult", "value"));
            Assert.Equal(new[] { "mΩ", "mΩ", "A" }, Values(sets[2], "numericResult", "unit"));
            // The autozero byte shows up as the flag ON on the first RPE numeric result.
            Assert.Equal("ON", (string)sets[2].Element(Ns + "numericResult").Element(Ns + "flag").Element(Ns + "value"));
            Assert.Equal(new[] { "2.50", "1000", "500" }, Values(sets[3], "numericResult", "value"));
            Assert.Equal(new[] { "MΩ", "kΩ", "V" }, Values(sets[3], "numericResult", "unit"));

            XElement[] iecSets = cells[1].Elements(Ns + "resultSet").ToArray();
            Assert.Equal(new[] { "IEC", "FAIL" }, Values(iecSets[0], "logicalResult", "value"));
            // The IEC cell's barcode bytes are written just like cell 1's, yet no barcodeResult is
            // expected for it.
            Assert.Null(iecSets[0].Element(Ns + "barcodeResult"));
            Assert.Equal(new[] { "FAIL", "YES" }, Values(iecSets[1], "logicalResult", "value"));
            Assert.Equal((int)ResultID.PAT80X_RLN_IEC_FAIL_L_OPEN, (int)iecSets[1].Elements(Ns + "logicalResult").Last().Element(Ns + "resultID"));

            // An empty cell keeps its element but carries only the comment, with no result sets.
            Assert.Empty(cells[2].Elements(Ns + "resultSet"));
            Assert.Equal("Empty cell", cells[2].Nodes().OfType<XComment>().Single().Value);
        }

        [Fact]
        public void Pat80xCellOfInvalidTestTypeEndsTheJob()
        {
            string dump = BuildPat80xDump(Pat80xCell(0x20, 0x01, 0x01, null));
            // The job stops on this cell's test type and reports INVALIDPARAMETERS through the
            // host, with no results expected.
            FetcherHost host = new FetcherHost().Run(f => f.FetchCellsToXmlFile(35, dump, "", "", Path.GetTempFileName(), new[] { 1 }, new[] { 1 }, new[] { 1 }, "Memory"));
            Assert.Equal(ErrorID.INVALIDPARAMETERS, host.Error);
        }

        [Fact]
        public void Mpi530FolderGivesClientListThenOneClient()
        {
            string root = BuildMpi530Folder();
            // through the public Fetcher the tree job needs a detected MPI-530; none is detected here
            FetchException notPresent = Assert.Throws<FetchException>(() =>
                new Fetcher().FetchTreeToXmlFile(20, root, "", "", Path.GetTempFileName(), ""));
            Assert.Equal(ErrorID.METERNOTPRESENT, notPresent.Error);

            // GenerateTreeRoot lists every client record in .metadata, filled or not, which gives
            // ten.
            XElement[] clients = FetchMpi530Tree(root, ResultsXmlGenerator.GenerateTreeRoot).Elements(Ns + "client").ToArray();
            Assert.Equal(10, clients.Length);
            Assert.Equal(new[] { "ACME", "Factory", "Main 1", "Lodz", "90-001" },
                new[] { "name", "description", "address", "city", "zipcode" }.Select(a => (string)clients[1].Attribute(a)));

            XElement client = FetchMpi530Tree(root, (d, x, f) => ResultsXmlGenerator.GenerateClientResults("Customer_001", d, x, f)).Element(Ns + "client");
            Assert.Equal("ACME", (string)client.Attribute("name"));
            XElement measurementObject = client.Element(Ns + "measurementObject");
            Assert.Equal("Hall", (string)measurementObject.Attribute("description"));
            XElement subObject = measurementObject.Element(Ns + "measurementSubObject");
            Assert.Equal("Room", (string)subObject.Attribute("description"));
            XElement point = subObject.Element(Ns + "measurementPoint");
            Assert.Equal(new[] { "M0001", "Socket" }, new[] { (string)point.Attribute("name"), (string)point.Attribute("description") });
            XElement[] sets = point.Elements(Ns + "resultSet").ToArray();
            Assert.Equal(new[] { "RCONT", "LUX" }, sets.Select(r => r.Element(Ns + "name").Value));
            Assert.Equal(new[] { "NO", "YES", "GOOD" }, Values(sets[0], "logicalResult", "value"));
            Assert.Equal(new[] { "0.50", "0.25", "0.20", "0.30" }, Values(sets[0], "numericResult", "value"));
            Assert.Equal(new[] { "1000" }, Values(sets[0], "timeResult", "value"));
            Assert.Equal(new[] { "YES", "BAD" }, Values(sets[1], "logicalResult", "value"));
            Assert.Equal(new[] { "80.0", "150" }, Values(sets[1], "numericResult", "value"));
        }

        [Fact]
        public void Mpi530FolderGivesRegistrationsListThenOneRegistration()
        {
            string root = BuildMpi530Folder();
            // All zeros ask for the list; the one registration reports number 1 and 3 records.
            XElement listed = FetchMpi530(root, "Logger", 0, 0, 0).Element(Ns + "registration");
            Assert.Equal(new[] { "1", "3" }, new[] { (string)listed.Attribute("number"), (string)listed.Attribute("recordsCount") });

            // Registration 1, records 1 to 2.
            XElement registration = FetchMpi530(root, "Logger", 1, 1, 2).Element(Ns + "registration");
            Assert.Equal(new[] { "1", "3" }, new[] { (string)registration.Attribute("number"), (string)registration.Attribute("recordsCount") });
            XElement header = registration.Element(Ns + "resultSet");
            Assert.Equal("Uf", header.Element(Ns + "name").Value);
            Assert.Equal(new[] { "230", "220", "240" }, Values(header, "numericResult", "value"));
            Assert.Equal(new[] { "1700000000", "1700000600" }, Values(header, "timeResult", "value"));
            XElement[] records = registration.Elements(Ns + "record").ToArray();
            Assert.Equal(new[] { "1", "2" }, records.Select(r => (string)r.Attribute("number")));
            Assert.Equal(new[] { "230", "50.0" }, Values(records[0].Element(Ns + "resultSet"), "numericResult", "value"));
            Assert.Equal("231", Values(records[1].Element(Ns + "resultSet"), "numericResult", "value")[0]);
            // Each record carries 128 waveform samples even though its waveform bytes are all
            // zero.
            Assert.Equal(128, records[1].Descendants(Ns + "sample").Count());

            // mode I, asked for in two ranges: each registration keeps its own header, with the I statistics' IDs,
            // and the file parses back as it was written
            string registrationPath = Path.Combine(root, "A0", "R0001");
            byte[] registrationFile = File.ReadAllBytes(registrationPath);
            BitConverter.GetBytes((2u << 29) | 3u).CopyTo(registrationFile, 16);
            File.WriteAllBytes(registrationPath, registrationFile);
            // Two ranges of the same registration, records 1 to 1 and 3 to 3, each written as its
            // own registration element.
            XElement twice = Fetch((f, xml) => f.FetchCellsToXmlFile(20, root, "", "", xml, new[] { 1, 1 }, new[] { 1, 3 }, new[] { 1, 3 }, "Logger"));
            XElement[] registrations = twice.Elements(Ns + "registration").ToArray();
            Assert.Equal(new[] { "I", "I" }, registrations.Select(r => r.Element(Ns + "resultSet").Element(Ns + "name").Value));
            Assert.Equal(new[] { ResultID.MPI530_LOGGER_IAVG, ResultID.MPI530_LOGGER_IMIN, ResultID.MPI530_LOGGER_IMAX }.Select(id => ((int)id).ToString()),
                Values(registrations[1].Element(Ns + "resultSet"), "numericResult", "resultID"));
            string saved = Path.GetTempFileName();
            twice.Save(saved);
            // Parsing the saved copy gives each registration one header set and each record two
            // sets; the second set holds the waveform compared below.
            ResultsRegistration[] parsed = ((ResultsLoggerMemory)ResultsXmlParser.ParseResultsFromXmlFile(saved, null)).ResultsRegistrations;
            Assert.Equal(new[] { 1, 1 }, parsed.Select(r => r.ResultSets.Length));
            Assert.Equal(new[] { 2, 2 }, parsed.Select(r => r.Records[0].ResultsSets.Length));
            WaveformResult waveform = parsed[0].Records[0].ResultsSets[1].WaveformResults[0];
            XElement written = registrations[0].Element(Ns + "record").Descendants(Ns + "waveformResult").First();
            Assert.Equal(written.Elements(Ns + "sample").Count(), waveform.WaveformSamples.Length);
            Assert.Equal(new[] { (string)written.Element(Ns + "unit"), (string)written.Element(Ns + "resultID") }, new[] { waveform.Unit, waveform.ID.ToString() });
        }

        [Fact]
        public void Mpi530FolderGivesSnapshotsListThenOneSnapshot()
        {
            string root = BuildMpi530Folder();
            // The listing shows each snapshot's mode set with only its time.
            XElement listed = FetchMpi530(root, "Snapshot", 0, 0, 0).Element(Ns + "snapshot");
            Assert.Equal("1", (string)listed.Attribute("number"));
            Assert.Equal(new[] { "Uf" }, listed.Elements(Ns + "resultSet").Select(r => r.Element(Ns + "name").Value));
            Assert.Equal("1700001000", (string)listed.Descendants(Ns + "timeResult").Single().Element(Ns + "value"));

            // With number 1 and zero bounds the whole snapshot is read, including its single
            // results and oscillogram.
            XElement snapshot = FetchMpi530(root, "Snapshot", 1, 0, 0).Element(Ns + "snapshot");
            Assert.Equal("1", (string)snapshot.Attribute("number"));
            XElement[] sets = snapshot.Elements(Ns + "resultSet").ToArray();
            Assert.Equal(new[] { "Uf", "single results", "oscillogram" }, sets.Select(r => r.Element(Ns + "name").Value));
            Assert.Equal(new[] { "231", "50.0" }, Values(sets[1], "numericResult", "value"));
        }
    }
}
