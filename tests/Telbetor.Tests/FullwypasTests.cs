using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Telbetor.Tests.Stubs;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// MPI-520/525 and MRU-200/120: the cell memory read as files over the serial link (FullwypasFile) and decoded.
    /// </summary>
    public class FullwypasTests
    {
        private const int BANKS = 2;
        /// <summary>
        /// Two head bytes, then six floats.
        /// </summary>
        private static readonly byte[] ZLN = Floats(new byte[] { 230, 0 }, 0.52f, 229.4f, 442f, 50f, 0.5f, 0.1f);

        [Theory]
        [InlineData(MeterModel.MPI520, 86)]
        [InlineData(MeterModel.MPI525, 206)]
        public void MPI52XCellsFromTheMeterFiles(MeterModel model, int risoSize)
        {
            // Start of each of the seven slots within a cell. RISO is the slot whose size varies,
            // so the last slot moves with it. For MPI-520 the last offset is 308 + 86 = 394, and
            // the cell is 394 + 13 = 407 bytes.
            int[] offsets = { 0, 26, 52, 78, 290, 308, 308 + risoSize };
            int cellSize = offsets[6] + 13;
            MeterStandIn meter = Meter(model, "AH1234");
            SetMemory(meter, 7, cellSize, offsets,
                (1, 1, 0, ZLN),
                (1, 1, 6, Floats(new byte[] { 1 }, 0.123f, 0.12f, -0.125f)),
                (1, 3, 4, Floats(new byte[] { 5, 0, 120, 0, 80, 0 }, 12.5f, 3f, 50f)),
                (2, 1, 6, Floats(new byte[] { 0 }, 1.5f, 1.49f, 1.51f)));
            SerialJob job = new SerialJob(model, meter);

            XDocument bank1 = job.FetchCells(1, 1, 3);
            Assert.Equal("AH1234", bank1.Root.Attribute("SN").Value);
            Dictionary<string, string> cell = SerialJob.Numbers(bank1, 1);
            Assert.Equal("0.52 Ω", cell["ZL-N"]);
            Assert.Equal("0.12 Ω", cell["R"]);
            Assert.Equal("-0.12 Ω", cell["RR"]);
            // 1614834360 mod 3600 is 360, which is minute 6. SetMemory gives index 6, the slot-6
            // result, that minute.
            Assert.Equal("1614834360", Cell(bank1, 1).Descendants(SerialJob.Ns + "timeResult").First().Element(SerialJob.Ns + "value").Value);
            // Cell 2 has no flagged slot.
            Assert.Equal("Empty cell", Comment(bank1, 2));
            Assert.Equal("12.5 Ω", SerialJob.Numbers(bank1, 3)["RE"]);

            XDocument bank2 = job.FetchCells(2, 1, 2);
            Assert.Equal("1.50 Ω", SerialJob.Numbers(bank2, 1)["R"]);
            Assert.Equal("Empty cell", Comment(bank2, 2));
        }

        [Theory]
        [InlineData(MeterModel.MRU200, "800001", "1.235 Ω", "0.250 Ω")]
        [InlineData(MeterModel.MRU120, "800001", "1.23 Ω", "0.25 Ω")]
        public void MRUXX0CellsFromTheMeterFiles(MeterModel model, string serialNumber, string re, string r)
        {
            MeterStandIn meter = Meter(model, serialNumber);
            // Each cell has one slot of 32 bytes: an 8-byte head and three 4-byte floats, which
            // fill 20.
            SetMemory(meter, 1, 32, new[] { 0 },
                (1, 1, 0, Floats(new byte[] { 1, 4 | 0x40, 0, 3, 10, 0, 20, 0 }, 1.2346f, 2f, 50f)),
                (1, 3, 0, Floats(new byte[] { 7, 1, 0, 0, 0, 0, 0, 0 }, 0.25f, 0f, 0f)),
                (1, 4, 0, Floats(new byte[] { 4, 1 << 4, 0, 0, 0, 0, 0, 0 }, 10f, 0f, 0f)),
                (2, 99, 0, Floats(new byte[] { 6, 0, 5, 0, 0, 0, 0, 0 }, 123.4f, 1f, 50f)));
            SerialJob job = new SerialJob(model, meter);

            XDocument bank1 = job.FetchCells(1, 1, 3);
            Assert.Equal(serialNumber, bank1.Root.Attribute("SN").Value);
            // The same 1.2346 is shown with three decimals on MRU-200 and with two on MRU-120.
            Assert.Equal(re, SerialJob.Numbers(bank1, 1)["RE"]);
            Assert.Equal("Empty cell", Comment(bank1, 2));
            Assert.Equal(r, SerialJob.Numbers(bank1, 3)["R"]);
            if (model == MeterModel.MRU200)
            {
                // impact RE: firmware 1.02, as the version reply gives it, stores the 10 µs pulse as 8 µs
                Assert.Equal("10 μs", SerialJob.Numbers(job.FetchCells(1, 4, 4), 4)["tp"]);
            }

            // the last cell of the files: its date is the last one in measdate.arch
            XDocument bank2 = job.FetchCells(2, 98, 99);
            Assert.Equal("Empty cell", Comment(bank2, 98));
            Assert.Equal("123.4 Ωm", SerialJob.Numbers(bank2, 99)["ρ"]);
            // For bank 2, cell 99 with one slot, the index is (99 + 98) * 1 + 0 = 197. 197 % 60 =
            // 17, and 1614835020 mod 3600 = 1020 is minute 17.
            Assert.Equal("1614835020", Cell(bank2, 99).Descendants(SerialJob.Ns + "timeResult").Single().Element(SerialJob.Ns + "value").Value);
        }

        [Fact]
        public void OccupancyBitsChooseTheSlotsAndACutFileReadIsNoResult()
        {
            MeterStandIn meter = Meter(MeterModel.MPI520, "AH1");
            byte[] metadata = SetMemory(meter, 7, 407, new[] { 0, 26, 52, 78, 290, 308, 394 },
                new[] { (1, 1, 4, Floats(new byte[6], 12.5f, 3f, 50f)), (1, 1, 6, new byte[0]), (1, 2, 0, ZLN) }
                .Concat(Enumerable.Range(1, 6).Select(slot => (1, 2, slot, new byte[0]))).ToArray());
            // Byte 16 holds the bits of indexes 0..7, which are cell 1 of bank 1. The XOR clears
            // the bit of slot 4, which SetMemory had set.
            metadata[16] ^= 1 << 4;
            SerialJob job = new SerialJob(MeterModel.MPI520, meter);

            // cell 1: the RE written but not flagged is not read, the flagged RCONT is erased: nothing to show
            XDocument xml = job.FetchCells(1, 1, 2);
            Assert.Equal("Warning: Unexpected meter's response!", Comment(xml, 1));
            // cell 2: every slot flagged, only Z L-N written
            Assert.Equal(new[] { "ZL-N" }, Cell(xml, 2).Elements(SerialJob.Ns + "resultSet").Select(r => r.Element(SerialJob.Ns + "name").Value));

            // the results file comes short of its last chunk and end mark: the cell is not decoded from what came
            meter.Line = reply => reply.Length > 100 * 139 ? reply.Take(reply.Length - 150).ToArray() : reply;
            xml = job.FetchCells(1, 2, 2);
            Assert.Equal("Warning: Unexpected meter's response!", Comment(xml, 2));
        }

        #region Builders

        private static MeterStandIn Meter(MeterModel model, string serialNumber)
        {
            // The 'V' reply is padded to 16 characters and carries firmware V1.02.
            MeterStandIn meter = new MeterStandIn(false) { Version = (MeterParams.VersionReplies[(int)model - 1] + "  V1.02").PadRight(16) };
            meter.SetFile("A0:/serial.arch", Encoding.ASCII.GetBytes(serialNumber));
            return meter;
        }

        /// <summary>
        /// The three files of the cell memory: .metadata (a bit a slot after a 16-byte header), measures.arch (cells
        /// of cellSize, erased bytes where nothing is written) and measdate.arch (a date a slot), for two banks.
        /// Every result given is flagged; an empty one leaves its slot erased.
        /// </summary>
        private static byte[] SetMemory(MeterStandIn meter, int slots, int cellSize, int[] offsets, params (int Bank, int Cell, int Slot, byte[] Data)[] results)
        {
            // One bit per slot, rounded up to whole bytes: 2 * 99 * 7 = 1386 bits makes 174 bytes
            // after the 16-byte header.
            byte[] metadata = new byte[16 + (BANKS * 99 * slots + 7) / 8];
            // 0xFF marks erased bytes. Any slot not written keeps them.
            byte[] measures = Enumerable.Repeat((byte)0xFF, 16 + BANKS * 99 * cellSize).ToArray();
            byte[] dates = new byte[16 + BANKS * 99 * slots * 4];
            foreach ((int bank, int cell, int slot, byte[] data) in results)
            {
                // Slots are numbered across banks and cells. For example, bank 2, cell 1, slot 6
                // with 7 slots gives (99 + 0) * 7 + 6 = 699.
                int index = ((bank - 1) * 99 + cell - 1) * slots + slot;
                metadata[16 + index / 8] |= (byte)(1 << (index % 8));
                data.CopyTo(measures, 16 + ((bank - 1) * 99 + cell - 1) * cellSize + offsets[slot]);
                // The values 2021, 3, 4, 5 and index % 60 are packed at bits 0, 12, 16, 21 and 26.
                // The minute part makes each slot's date differ.
                BitConverter.GetBytes(2021u | 3u << 12 | 4u << 16 | 5u << 21 | (uint)(index % 60) << 26).CopyTo(dates, 16 + index * 4);
            }
            meter.SetFile("A2:/Measures/.metadata", metadata);
            meter.SetFile("A2:/Measures/measures.arch", measures);
            meter.SetFile("A2:/Measures/measdate.arch", dates);
            return metadata;
        }

        private static byte[] Floats(byte[] head, params float[] values)
        {
            // BitConverter writes floats in machine order, which is least significant byte first
            // on x86 and x64.
            return head.Concat(values.SelectMany(BitConverter.GetBytes)).ToArray();
        }

        private static XElement Cell(XDocument xml, int cell)
        {
            // Cells are picked by their number attribute, not by their position.
            return xml.Descendants(SerialJob.Ns + "cell").First(c => (int)c.Attribute("number") == cell);
        }

        private static string Comment(XDocument xml, int cell)
        {
            return Cell(xml, cell).Nodes().OfType<XComment>().FirstOrDefault()?.Value;
        }

        #endregion
    }
}
