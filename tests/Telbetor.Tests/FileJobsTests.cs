using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Telbetor.Device.PAT80X;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.PAT80X;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// The jobs that read a meter's memory from a file or folder (J1 PAT-80x dump),
    /// driven the way the Fetcher's workers drive them, from the device factory down to the saved XML.
    /// </summary>
    public class FileJobsTests
    {
        private static readonly XNamespace Ns = "http://www.telbetor.pl/RalnoTia.xsd";

        #region Builders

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
            byte[] field = new byte[width];
            Encoding.ASCII.GetBytes(text).CopyTo(field, 0);
            w.Write(field);
        }

        /// <summary>One 90-byte PAT-80x cell: 88 data bytes (slots, then metadata at 70) and 2 trailing bytes.</summary>
        public static byte[] Pat80xCell(byte testType, byte scheduledMask, byte passMask, Action<byte[]> slots)
        {
            byte[] cell = new byte[90];
            slots?.Invoke(cell);
            new byte[] { 1, 2, 3, 4, 5, 6, 7 }.CopyTo(cell, 70);
            new byte[] { 2024 - 1980, 5, 17, 10, 30, 0 }.CopyTo(cell, 78);
            cell[84] = (byte)~scheduledMask;
            cell[85] = testType;
            cell[86] = passMask;
            return cell;
        }

        /// <summary>A PAT-80x memory dump of the given cells (bank 1, from cell 1).</summary>
        public static string BuildPat80xDump(params byte[][] cells)
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, cells.SelectMany(c => c).ToArray());
            return path;
        }

        #endregion

        /// <summary>Saves, validates against the results schema and loads the document.</summary>
        private static XElement SaveAndValidate(FetcherXmlDocument document)
        {
            string path = Path.GetTempFileName();
            document.Save(path);
            Assert.True(FetcherXmlDocument.ValidateXmlFile(path));
            return XElement.Load(path);
        }

        /// <summary>The cell loop of FetchResults ("Memory") for PAT-800/805 from a file, bank 1.</summary>
        private static XElement FetchPat80xCells(string dumpPath, int cellTo)
        {
            DeviceID device = new DeviceID();
            device.ID = 35;
            FetcherXmlDocument document = new FetcherXmlDocument("PAT-805", "");
            PAT80XFromFileFactory factory = new PAT80XFromFileFactory(dumpPath);
            document.AddBank(1);
            int lastWrittenCell = ((ICellDataFetcher)factory.GetDataFetcher(MemoryType.BANKSANDCELLS)).GetLastWrittenCell(1);
            for (int cell = 1; cell <= cellTo; cell++)
            {
                document.AddCell(cell);
                if (lastWrittenCell == 0 || cell > lastWrittenCell)
                {
                    document.AddCellComment("Empty cell");
                }
                else
                {
                    ResultsGeneratorPAT80X.GenerateCellResults_PAT80X(1, cell, device, document, factory);
                }
            }
            return SaveAndValidate(document);
        }

        private static string[] Values(XElement set, string kind, string child)
        {
            return set.Elements(Ns + kind).Select(r => (string)r.Element(Ns + child)).ToArray();
        }

        [Fact]
        public void Pat80xDumpGivesAutoIecAndEmptyCells()
        {
            byte[] auto = Pat80xCell(0x60, 0x07, 0x07, c =>
            {
                BitConverter.GetBytes(0.12f).CopyTo(c, 8);
                c[12] = 30;  // RPE limit 0.30 Ω
                c[14] = 1;   // 2p, 10 A
                c[15] = 1;   // autozero
                BitConverter.GetBytes(2.5e6f).CopyTo(c, 16);
                c[20] = 10;  // RISO limit 1 MΩ
                c[22] = 3;   // 500 V
            });
            byte[] iec = Pat80xCell(0xB8, 0x01, 0x00, c => c[7] = 20);
            byte[] empty = Pat80xCell(0xE0, 0, 0, null);
            XElement[] cells = FetchPat80xCells(BuildPat80xDump(auto, iec, empty), 3).Descendants(Ns + "cell").ToArray();

            XElement[] sets = cells[0].Elements(Ns + "resultSet").ToArray();
            Assert.Equal(new[] { "TEST", "RLN", "RPE", "RISO" }, sets.Select(s => s.Element(Ns + "name").Value));
            Assert.Equal(new[] { "AUTO", "PASS" }, Values(sets[0], "logicalResult", "value"));
            long seconds = (long)(new DateTime(2024, 5, 17, 10, 30, 0) - new DateTime(1970, 1, 1)).TotalSeconds;
            Assert.Equal(seconds.ToString(), Values(sets[0], "timeResult", "value")[0]);
            XElement barcode = sets[0].Element(Ns + "barcodeResult");
            Assert.Equal("1234567", (string)barcode.Element(Ns + "value"));
            Assert.Equal((int)ResultID.PAT80X_BARCODE, (int)barcode.Element(Ns + "resultID"));
            Assert.Equal(new[] { "PASS" }, Values(sets[1], "logicalResult", "value"));
            Assert.Equal(new[] { "120", "300", "10" }, Values(sets[2], "numericResult", "value"));
            Assert.Equal(new[] { "mΩ", "mΩ", "A" }, Values(sets[2], "numericResult", "unit"));
            Assert.Equal("ON", (string)sets[2].Element(Ns + "numericResult").Element(Ns + "flag").Element(Ns + "value"));
            Assert.Equal(new[] { "2.50", "1000", "500" }, Values(sets[3], "numericResult", "value"));
            Assert.Equal(new[] { "MΩ", "kΩ", "V" }, Values(sets[3], "numericResult", "unit"));

            XElement[] iecSets = cells[1].Elements(Ns + "resultSet").ToArray();
            Assert.Equal(new[] { "IEC", "FAIL" }, Values(iecSets[0], "logicalResult", "value"));
            Assert.Null(iecSets[0].Element(Ns + "barcodeResult"));
            Assert.Equal(new[] { "FAIL", "YES" }, Values(iecSets[1], "logicalResult", "value"));
            Assert.Equal((int)ResultID.PAT80X_RLN_IEC_FAIL_L_OPEN, (int)iecSets[1].Elements(Ns + "logicalResult").Last().Element(Ns + "resultID"));

            Assert.Empty(cells[2].Elements(Ns + "resultSet"));
            Assert.Equal("Empty cell", cells[2].Nodes().OfType<XComment>().Single().Value);
        }

        [Fact]
        public void Pat80xCellOfInvalidTestTypeEndsTheJob()
        {
            string dump = BuildPat80xDump(Pat80xCell(0x20, 0x01, 0x01, null));
            FetchException error = Assert.Throws<FetchException>(() => FetchPat80xCells(dump, 1));
            Assert.Equal(ErrorID.INVALIDPARAMETERS, error.Error);
        }
    }
}
