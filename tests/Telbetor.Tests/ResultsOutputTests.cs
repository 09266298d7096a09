/*
 * Round-trips the results XML. A helper builds a document through FetcherXmlDocument and saves it
 * to a temp file, the schema check validates the file, and ResultsXmlParser reads it back into
 * bank or cell memory objects that are compared field by field. Further tests cover the frame CRC
 * and how ResultFormater picks the range, the digits and the out-of-range markers.
 */
using System;
using System.IO;
using Telbetor;
using Telbetor.Memory;
using Telbetor.Memory.BankCell.ResultsXmlModel;
using Telbetor.Memory.ResultsXmlModel;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// The results output model: FetcherXmlDocument writes, the shipped schema validates, ResultsXmlParser reads back.
    /// </summary>
    public class ResultsOutputTests
    {
        private static string WriteDocument(bool withBank)
        {
            FetcherXmlDocument doc = new FetcherXmlDocument("MPI-502", "AB1234");
            if (withBank)
            {
                // The bank opened here makes the file parse as BANKSANDCELLS; without it the
                // parser returns CELLS.
                doc.AddBank(2);
            }
            doc.AddCell(7);
            doc.AddResultSet(new TextWithSubscripts("R", "ISO"));
            // The parse-back checks show that results attach to the latest result set and that the
            // flag below attaches to this numeric result.
            doc.AddNumericResult(new TextWithSubscripts("R", "ISO"), 1500f, "Ω", "1.50", "kΩ", 1000f, (int)ResultID.MPI502_RCONT_R);
            doc.AddNumericResultFlag(new TextWithSubscripts("Noise"), "0", "1", "0", null, 5);
            doc.AddLogicalResult(new TextWithSubscripts("Verdict"), "1", "1", "0", null, 11);
            doc.AddTimeResult(new TextWithSubscripts("Time"), "2024-01-02 10:11:12", "s", 12);
            doc.AddCell(8);
            // Cell 8 gets a set with no results, so an empty set must still validate and parse.
            doc.AddResultSet(new TextWithSubscripts("U", "N"));
            string path = Path.GetTempFileName();
            doc.Save(path);
            return path;
        }

        [Fact]
        public void DocumentValidatesAndParsesBackWithAndWithoutBanks()
        {
            string banked = WriteDocument(true);
            Assert.True(FetcherXmlDocument.ValidateXmlFile(banked));
            // The cast fails the test if the parser returns the other memory class.
            ResultsBankAndCellsMemory banks = (ResultsBankAndCellsMemory)ResultsXmlParser.ParseResultsFromXmlFile(banked, null);
            Assert.Equal(MemoryType.BANKSANDCELLS, banks.GetMemoryType());
            Assert.Equal(2, banks.ResultsBanks[0].BankNumber);
            ResultsCell[] cells = banks.ResultsBanks[0].ResultsCells;
            Assert.Equal(2, cells.Length);
            ResultsSet set = cells[0].ResultSets[0];
            // The name is the text and its subscript joined: R + ISO = RISO.
            Assert.Equal("RISO", set.Name);
            NumericResult riso = set.NumericResults[0];
            Assert.Equal(1500f, riso.BaseValue);
            Assert.Equal("1.50", riso.Value);
            Assert.Equal("kΩ", riso.Unit);
            Assert.Equal(1000f, riso.BaseUnitMultiplicity);
            Assert.Equal((int)ResultID.MPI502_RCONT_R, riso.ID);
            Assert.Equal("Noise", riso.Flags[0].Name);
            Assert.Equal("1", set.LogicalResults[0].Value);
            Assert.Equal("2024-01-02 10:11:12", set.TimeResults[0].Value);

            string bankless = WriteDocument(false);
            Assert.True(FetcherXmlDocument.ValidateXmlFile(bankless));
            ResultsCellsMemory plain = (ResultsCellsMemory)ResultsXmlParser.ParseResultsFromXmlFile(bankless, null);
            Assert.Equal(MemoryType.CELLS, plain.GetMemoryType());
            // Cells come back in the order they were written.
            Assert.Equal(new[] { 7, 8 }, Array.ConvertAll(plain.ResultsCells, c => c.CellNumber));
            Assert.Equal("kΩ", plain.ResultsCells[0].ResultSets[0].NumericResults[0].Unit);
        }

        [Fact]
        public void SchemaRefusesAFileOutsideIt()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "<meter xmlns=\"http://www.telbetor.pl/RalnoTia.xsd\" model=\"X\"><cell number=\"one\"/></meter>");
            // A file the schema does not admit gives false, not an exception.
            Assert.False(FetcherXmlDocument.ValidateXmlFile(path));
        }

        [Fact]
        public void CrcIsAddedCheckedAndACorruptedFrameRefused()
        {
            byte[] frame = Crc.Add(new byte[] { 0x56, 0x01, 0x02 });
            // Add appends two CRC bytes, so 3 bytes become 5.
            Assert.Equal(5, frame.Length);
            // CRC-16/XMODEM of "123456789" is 0x31C3, low byte first
            byte[] check = Crc.Add(System.Text.Encoding.ASCII.GetBytes("123456789"));
            Assert.Equal(new byte[] { 0xC3, 0x31 }, new[] { check[9], check[10] });
            Assert.Equal(new byte[] { 0x56, 0x01, 0x02 }, Crc.CheckAndTrim(frame, 0, frame.Length));
            frame[1] ^= 0x10;
            // Flipping one bit makes the check fail, and CheckAndTrim returns null.
            Assert.Null(Crc.CheckAndTrim(frame, 0, frame.Length));
            // A two-byte frame that does not check also gives null.
            Assert.Null(Crc.CheckAndTrim(new byte[] { 1, 2 }, 0, 2));
        }

        [Fact]
        public void RangeFormattingPicksTheRangeAndDigits()
        {
            NumericResultRangeFormat[] ranges = new NumericResultRangeFormat[] {
                new NumericResultRangeFormat(0.0f, 0.9995f, "mA", 0.001f, 0),
                new NumericResultRangeFormat(0.9995f, 9.995f, "A", 1f, 2),
                new NumericResultRangeFormat(9.995f, 19.995f, "A", 1f, 2) };
            // 0.25 falls in the first range: 0.25 / 0.001 = 250, with no decimals, in mA.
            NumericResultFormat low = ResultFormater.Format(ranges, 0.25f);
            Assert.Equal("250", low.Value);
            Assert.Equal("mA", low.Unit);
            Assert.Equal("1.25", ResultFormater.Format(ranges, 1.25f).Value);
            Assert.Equal("12.50", ResultFormater.Format(ranges, 12.5f).Value);
            NumericResultFormat over = ResultFormater.Format(ranges, 500f);
            // Above the top range the value prints as that range's upper limit with a > prefix, in
            // its unit.
            Assert.Equal(">19.99", over.Value);
            Assert.Equal("A", over.Unit);
            // Below the first range the value is UFL, and with the third argument false an
            // overflow is OFL instead of the bound.
            Assert.Equal("UFL", ResultFormater.Format(ranges, -1f).Value);
            Assert.Equal("OFL", ResultFormater.Format(ranges, 500f, false).Value);
            Assert.Equal("error", ResultFormater.Format(ranges, float.NaN).Value);
        }
    }
}
