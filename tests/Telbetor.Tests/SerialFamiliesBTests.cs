/*
 * Drives SerialJob's cell fetch against a MeterStandIn for several meter families, building each
 * meter's memory in the layout its decoder reads. Each cell is compared as one flattened
 * name=value unit string. The shared FetchCells helper fills cells 1 and 3 of bank 1 and leaves
 * cell 2 unset, so each family also shows how an unwritten cell is reported. The last test sets
 * MeterStandIn.Line to cut or corrupt replies to check Query's retries, then feeds out-of-range
 * and short data to see the markers the decoders write.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Telbetor.Tests.Stubs;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// Cells to XML over a serial port for MPI-51x (memory and logger), MRP-201, MRU-21 and PAT-805, on the meter
    /// stand-in through the Fetcher's own serial code; then the query rules these rest on.
    /// </summary>
    public class SerialFamiliesBTests
    {
        #region Builders

        private static MeterStandIn Meter(MeterModel model, MeterStandIn.CellAddressing addressing)
        {
            // Uses Names and a fixed version, giving 9 + 7 = 16 characters, and passes false where
            // the MeterSessionTests builder passes DoubleByteProtocol.
            return new MeterStandIn(false) { Version = MeterParams.Names[(int)model - 1].PadRight(9) + "V1.10.0", Addressing = addressing };
        }

        private static MeterStandIn Mpi51x()
        {
            MeterStandIn meter = Meter(MeterModel.MPI510, MeterStandIn.CellAddressing.BankCell);
            meter.SlotFlagsLength = 5;
            meter.FirstFlaggedSlot = 1;
            return meter;
        }

        private static byte[] Msb(float value)
        {
            // Big-endian float bytes, as the MPI-51x slots and logger blocks hold them.
            return BitConverter.GetBytes(value).Reverse().ToArray();
        }

        /// <summary>An MPI-51x result slot: type, flags, a big-endian ushort, big-endian floats, zeros to 16 bytes.</summary>
        private static byte[] Mpi51xSlot(byte type, byte flags, ushort u, params float[] values)
        {
            // Zeros are appended and the result cut to 16, so three floats fill the slot exactly
            // (4 + 12) and a fourth would be dropped.
            return new byte[] { type, flags, (byte)(u >> 8), (byte)u }.Concat(values.SelectMany(Msb)).Concat(new byte[16]).Take(16).ToArray();
        }

        /// <summary>
        /// An MRP-201 RCD cell as the meter sends it, in four 132-byte quarters (8 unused bytes end the 2nd and 4th):
        /// planned flags, mode flags at 50, Ub at 52, Re at 56, IΔn at 62, 16-byte shape blocks from 64.
        /// </summary>
        private static void SetMrp201Cell(MeterStandIn meter, int cell, ushort flags, float ub, float re, ushort idn, params (int Index, short Flags, float Value)[] sinus)
        {
            // 512 bytes: 48 zeros, then 0xFF, so shape blocks not set below stay erased.
            byte[] d = new byte[48].Concat(Enumerable.Repeat((byte)0xFF, 464)).ToArray();
            BitConverter.GetBytes(flags).CopyTo(d, 50);
            BitConverter.GetBytes(ub).CopyTo(d, 52);
            BitConverter.GetBytes(re).CopyTo(d, 56);
            BitConverter.GetBytes(idn).CopyTo(d, 62);
            foreach (var s in sinus)
            {
                // Byte 2 + Index marks the shape as planned, and shapes share blocks in pairs:
                // Index 2 writes at 64 + 16 = 80 and Index 8 at 64 + 64 = 128, with flags at +2
                // and the value at +4.
                d[2 + s.Index] = 1;
                BitConverter.GetBytes(s.Flags).CopyTo(d, 64 + s.Index / 2 * 16 + 2);
                BitConverter.GetBytes(s.Value).CopyTo(d, 64 + s.Index / 2 * 16 + 4);
            }
            // Eight zero bytes follow each 256-byte half, giving 528 = 4 × 132 bytes, sent as
            // quarters 0 to 3.
            byte[] raw = d.Take(256).Concat(new byte[8]).Concat(d.Skip(256)).Concat(new byte[8]).ToArray();
            for (int quarter = 0; quarter < 4; quarter++)
            {
                meter.SetCellPart(1, cell, quarter, raw.Skip(132 * quarter).Take(132).ToArray());
            }
        }

        private static XElement Cell(XDocument xml, int cell)
        {
            return xml.Descendants(SerialJob.Ns + "cell").First(c => (int)c.Attribute("number") == cell);
        }

        private static string Comment(XDocument xml, int cell)
        {
            return Cell(xml, cell).Nodes().OfType<XComment>().Single().Value;
        }

        /// <summary>A cell's results in document order: name=value unit (numeric, logical, flags, times).</summary>
        private static string Results(XDocument xml, int cell)
        {
            string[] kinds = { "numericResult", "logicalResult", "flag", "timeResult" };
            // Descendants keeps document order; the unit is added only when it is present and
            // non-empty.
            return string.Join("; ", Cell(xml, cell).Descendants().Where(e => kinds.Contains(e.Name.LocalName)).Select(r =>
                r.Element(SerialJob.Ns + "name").Value + "=" + r.Element(SerialJob.Ns + "value").Value
                + ((string)r.Element(SerialJob.Ns + "unit") is string unit && unit != "" ? " " + unit : "")));
        }

        /// <summary>Cells 1-3 of bank 1: cell 1 and cell 3 give these results, cell 2 (not held) is empty.</summary>
        private static XDocument FetchCells(MeterModel model, MeterStandIn meter, string first, string third)
        {
            XDocument xml = new SerialJob(model, meter).FetchCells(1, 1, 3);
            Assert.Equal(first, Results(xml, 1));
            Assert.Equal("Empty cell", Comment(xml, 2));
            Assert.Equal(third, Results(xml, 3));
            return xml;
        }

        #endregion

        [Fact]
        public void Mpi51xMemoryCellsThroughTheFetchersOwnDecoder()
        {
            MeterStandIn meter = Mpi51x();
            // Z = 0.5 Ω at 0.6435 rad (cos 0.8, sin 0.6) gives R = 0.40 Ω, XL = 0.30 Ω and IK =
            // 230 / 0.5 = 460 A, and 229.6 V prints as 230 V.
            meter.SetCellPart(1, 1, 1, Mpi51xSlot(1, 8, 230, 0.5f, 0.6435f, 229.6f));
            meter.SetCellPart(1, 1, 4, Mpi51xSlot(4, 0, 0, 12.3f));
            meter.SetCellPart(1, 3, 36, Mpi51xSlot(36, 0x80, 0, 1.5f, -0.25f, 150f));

            FetchCells(MeterModel.MPI510, meter, "ZL-N=0.50 Ω; IK=460 A; Un=230 V; UL-N=230 V; R=0.40 Ω; XL=0.30 Ω; RE=12.30 Ω",
                "NOISE!=NO; R=1.50 Ω; RF=-0.25 Ω; RR=150.0 Ω");
        }

        [Fact]
        public void Mpi51xLoggerSamples()
        {
            MeterStandIn meter = Mpi51x();
            // Bytes 8 to 11 of the header carry the first sample's time, 1700000000, big-endian.
            meter.LoggerHeader = new byte[] { 0, 0, 0, 0, 0x02, 0x58, 0, 2 }.Concat(BitConverter.GetBytes(1700000000).Reverse())
                .Concat(new byte[4]).Concat(Msb(230f)).ToArray();
            // Each block is U, I, f and an angle; sample 1 gives P = 230.1 × 1.5 ≈ 345 W, and cos
            // 0 = 1.
            meter.SetLoggerBlock(0, new[] { 230.1f, 1.5f, 50f, 0f }.SelectMany(Msb).ToArray());
            // Sample 2 gives S = 231 × 2 = 462 VA, cos 0.5236 ≈ 0.87, P ≈ 400 W and Q = 462 × 0.5
            // = 231 var, stamped 60 s after sample 1.
            meter.SetLoggerBlock(1, new[] { 231f, 2f, 49.9f, 0.5236f }.SelectMany(Msb).ToArray());

            // The extra argument fetches logger samples instead of memory cells; cell 3 has no
            // sample and comes out empty.
            XDocument xml = new SerialJob(MeterModel.MPI510, meter).FetchCells(1, 1, 3, "Logger");

            Assert.Equal("tsample=1700000000 s; tstart distance=0 s; U=230 V; I=1.50 A; f=50.0 Hz; cos φ=1.00; P=345 W; Q=0.00 var; S=345 VA", Results(xml, 1));
            Assert.Equal("tsample=1700000060 s; tstart distance=60 s; U=231 V; I=2.00 A; f=49.9 Hz; cos φ=0.87; P=400 W; Q=231 var; S=462 VA", Results(xml, 2));
            Assert.Equal("Empty cell", Comment(xml, 3));
        }

        [Fact]
        public void Mrp201RcdCells()
        {
            MeterStandIn meter = Meter(MeterModel.MRP201, MeterStandIn.CellAddressing.CellBank);
            // Cell 1 plans shapes 2 and 8 with flags 0x0A; cell 3 plans only shape 2, with flags
            // 0x08, which the expected text shows as RCD! instead of a time.
            SetMrp201Cell(meter, 1, 2 << 5, 1.2f, 40f, 30, (2, 0x0A, 23f), (8, 0x0A, 21f));
            SetMrp201Cell(meter, 3, 1 | 2 << 3 | 1 << 5 | 1 << 7, 3.4f, 20f, 100, (2, 0x08, 40f));

            // RE of 40 Ω prints as 0.04 kΩ in cell 1, while 20 Ω stays in Ω in cell 3.
            FetchCells(MeterModel.MRP201, meter, "Auto=NOAUTO; RCD type=[ ]; IΔn=30 mA; UL=50 V; UB=1.2 V; UB > UL=NO; RE=0.04 kΩ; "
                + "tA(1xIΔnSin+)=23 ms; IA(Sin+)=21.0 mA",
                "Auto=GOOD; RCD type=[S]; IΔn=100 mA; UL=25 V; UB=3.4 V; UB > UL=NO; RE=20 Ω; tA(1xIΔnSin+)=RCD!");
        }

        [Fact]
        public void Mru21EarthAndContinuityCells()
        {
            MeterStandIn meter = Meter(MeterModel.MRU21, MeterStandIn.CellAddressing.BankCell);
            // MRU-21 floats are little-endian after a four-byte head, unlike the big-endian
            // MPI-51x slots; RS of 1200 Ω prints as 1.20 kΩ.
            meter.SetCell(1, 1, new byte[] { 2, 3, 5, 0x0B }.Concat(new[] { 12.3f, 150f, 1200f }.SelectMany(BitConverter.GetBytes)).ToArray());
            meter.SetCell(1, 3, new byte[] { 3, 0, 0, 0 }.Concat(new[] { 0.56f, 0f, 0f }.SelectMany(BitConverter.GetBytes)).ToArray());

            FetchCells(MeterModel.MRU21, meter, "NOISE!=NO; LIMIT!=NO; RE=12.3 Ω; δ=5 %; RH=150 Ω; RS=1.20 kΩ; UN=3 V; Up=25 V",
                "NOISE!=YES; R=0.56 Ω; AUTOZERO=YES");
        }

        [Fact]
        public void Pat805CellsOverSerial()
        {
            MeterStandIn meter = Meter(MeterModel.PAT805, MeterStandIn.CellAddressing.CellBank);
            // Page 3 holds the serial number that appears as the root's SN attribute.
            meter.SetPage(3, Encoding.ASCII.GetBytes("AB1234"));
            meter.SetCell(1, 1, FileJobsTests.Pat80xCell(0x60, 0x02, 0x02, c =>
            {
                BitConverter.GetBytes(0.12f).CopyTo(c, 8);
                c[12] = 30;
                c[14] = 1;  // 2p 10 A after firmware 1.08, 3p before
                c[15] = 1;
            }).Take(88).ToArray());
            meter.SetCell(1, 3, FileJobsTests.Pat80xCell(0xB8, 0x01, 0x00, c => c[7] = 20).Take(88).ToArray());

            XDocument xml = FetchCells(MeterModel.PAT805, meter,
                "Type=AUTO; Pass=PASS; time stamp=1715941800 s; Pass=PASS; RPE=120 mΩ; AUTOZERO=ON; LIMIT=300 mΩ; Inom=10 A",
                "Type=IEC; Pass=FAIL; time stamp=1715941800 s; Pass=FAIL; L Open=YES");
            Assert.Equal("AB1234", (string)xml.Root.Attribute("SN"));
        }

        [Fact]
        public void CutOrCorruptRepliesAreRetriedOddLengthsAndOutOfRangeValuesAsTheCodeWritesThem()
        {
            MeterStandIn meter = Mpi51x();
            SerialJob job = new SerialJob(MeterModel.MPI510, meter);
            byte[] v = Crc.Add(new[] { (byte)'V' });
            int replies = 0;
            // Reply 1 is cut to 10 bytes and reply 2 has its last byte flipped; reply 3 is intact,
            // so Query succeeds after three replies.
            meter.Line = r => ++replies == 1 ? r.Take(10).ToArray() : replies == 2 ? r.Take(17).Append((byte)(r[17] ^ 1)).ToArray() : r;
            Assert.Equal(meter.Version, Encoding.ASCII.GetString(job.Query(meter, v, new[] { 18 }, true)));
            Assert.Equal(3, replies);

            replies = 0;
            // XOR with 1, 2, 3 and so on is never zero, so every reply is corrupt, and Query gives
            // up with COMMUNICATIONERROR after five.
            meter.Line = r => r.Take(17).Append((byte)(r[17] ^ ++replies)).ToArray();
            Assert.Equal(ErrorID.COMMUNICATIONERROR, Assert.Throws<FetchException>(() => job.Query(meter, v, new[] { 18 }, true)).Error);
            Assert.Equal(5, replies);

            meter.Line = null;
            // Z = 5000 Ω and UL-N = 500 V exceed their ranges (>1999 Ω, >440 V), and 230 / 5000 A
            // falls below IK's range (UFL); R and XL print as ----.
            meter.SetCellPart(1, 1, 1, Mpi51xSlot(1, 8, 230, 5000f, 0f, 500f));
            // With only a one-byte part 4 the cell also carries the unexpected-response warning
            // asserted below.
            meter.SetCellPart(1, 1, 4, new byte[] { 4 });
            XDocument xml = job.FetchCells(1, 1, 1);
            Assert.Equal("Warning: Unexpected meter's response!", Comment(xml, 1));
            Assert.Equal("ZL-N=>1999 Ω; IK=UFL; Un=230 V; UL-N=>440 V; R=----; XL=----", Results(xml, 1));
        }
    }
}
