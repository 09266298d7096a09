/*
 * Drives the Fetcher's cell generators for the older serial meters through SerialJob against a
 * MeterStandIn loaded with version replies and raw cell bytes, then flattens each cell of the
 * resulting XML to one line of text. Each test lays out little-endian cell bytes with Bytes (and
 * big-endian floats with Msb for one meter), fetches a cell range and compares every line,
 * including the comment an empty cell carries. Cells and Text produce the lines: comments as they
 * are, result sets as [name], logical results as name=value and numeric ones as name=value unit.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Telbetor.Tests.Stubs;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// The Fetcher's inline GenerateCellResults_* of the older meters, through its dispatcher on the meter stand-in.
    /// </summary>
    public class InlineGeneratorsTests
    {
        [Fact]
        public void Mic1000And2500()
        {
            foreach (MeterModel model in new[] { MeterModel.MIC1000, MeterModel.MIC2500 })
            {
                // the version decides whether Uiso under Un is HiLE (1.08 and later) or within 10% (before)
                MeterStandIn meter = Meter(model == MeterModel.MIC1000 ? "MIC-1000 V1.05  " : "MIC-2500 V1.10  ");
                meter.MemoryReadLength = 2;
                meter.SetMemory(0x02FC, new byte[] { 5, 0 });
                // RT1 and RT2 are expected cut to four digits, 1.234 and 3.056 GΩ, and RT3 of -1
                // reads OFL. Ab1, which matches RT2 / RT1 ≈ 2.475, is expected as 2.47.
                meter.SetCell(0, 1, Bytes(0x80, 50, (ushort)15, (ushort)60, (ushort)0, 512.37f, 1.2348e9f, 3.0567e9f, -1f));
                meter.SetCell(0, 2, Bytes(0x81, 0, (ushort)0, (ushort)0, (ushort)0, 0f, 12.38f, 0f, 0f));
                // Cell 3 holds a negative RT, and only HiLE=YES and UISO are expected, with no
                // UNOM and no resistances.
                meter.SetCell(0, 3, Bytes(0x00, 0, (ushort)5, (ushort)0, (byte)0, 100.07f, -2f, 0f, 0f));
                // UISO 490.3 V lies under the 500 V nominal but within 10 % of it, so the version
                // alone decides HiLE and whether RT1 appears.
                meter.SetCell(0, 4, Bytes(0x00, 50, (ushort)0, (ushort)0, (ushort)0, 490.37f, 5.5432e5f, 0f, 0f));
                Assert.Equal(new[]
                {
                    "[RISO]; HiLE=NO; Cable=YES; UNOM=500 V; UISO=512.3 V; RT1=1.234 GΩ; RT2=3.056 GΩ; RT3=OFL; T1=15 s; T2=60 s; Ab1=2.47",
                    "[R]; R=12.3 Ω",
                    "[RISO]; HiLE=YES; Cable=NO; UISO=100.0 V",
                    model == MeterModel.MIC1000 ? "[RISO]; HiLE=NO; Cable=NO; UNOM=500 V; UISO=490.3 V; RT1=554.3 kΩ"
                        : "[RISO]; HiLE=YES; Cable=NO; UNOM=500 V; UISO=490.3 V",
                    "Empty cell"
                }, Cells(new SerialJob(model, meter).FetchCells(0, 1, 5)));
            }
        }

        [Fact]
        public void Mic5000()
        {
            MeterStandIn meter = Meter("MIC-5000 V1.00  ", 2);
            // Here 5.6789e9 is expected rounded to 5.679 GΩ, and Ab1 matches 12.00 / 5.679 ≈ 2.11.
            // A current of -1 reads UFL, where a resistance of -1 reads OFL.
            meter.SetCell(0, 1, Bytes(2, 0, (ushort)2500, 5.6789e9f, 1.2e10f, -1f, 4.4e-7f, 2.1e-7f, -1f, 2512f,
                (ushort)15, (ushort)60, (ushort)0));
            meter.SetCell(0, 2, Bytes(0, 0, (ushort)1000, -2f, 0f, 0f, -1f, 0f, 0f, 1020f, (ushort)0, (ushort)0, (ushort)0));
            Assert.Equal(new[]
            {
                "[RISO]; HiLE=NO; Cable=YES; UNOM=2500 V; UISO=2512 V; RT1=5.679 GΩ; RT2=12.00 GΩ; RT3=OFL; I1=440.0 nA; I2=210.0 nA; I3=UFL; T1=15 s; T2=60 s; Ab1=2.11",
                "[RISO]; HiLE=YES; Cable=NO; UNOM=1000 V; UISO=1020 V; I1=UFL",
                "Empty cell"
            }, Cells(new SerialJob(MeterModel.MIC5000, meter).FetchCells(0, 1, 3)));
        }

        [Fact]
        public void Mie500()
        {
            MeterStandIn meter = Meter("MIE-500  V1.20  ", 2);
            // The expectations tie a word's top bits to the decimal point: 0x2000 with 123 reads
            // 1.23 Ω and 0x4000 with 1870 reads 187 A.
            meter.SetCell(0, 1, Bytes((ushort)0x0000, (ushort)(0x2000 | 123), (ushort)(0x4000 | 1870)));
            // word k at byte 2k: bits, AutoSIN, tA(1x Sin+), IA(SIN+), AutoPULS, tA(0.5x PULS+), Ub, Re; 0xFFFF: not measured
            ushort[] rcd = Enumerable.Repeat((ushort)0xFFFF, 27).ToArray();
            rcd[0] = 0x4901;
            rcd[1] = 0xE5E5;
            rcd[4] = 0x4000 | 237;
            rcd[10] = 0x4000 | 210;
            rcd[12] = 0xAAF8;
            rcd[13] = 0x828D;
            rcd[23] = 0x4000 | 123;
            rcd[24] = 0x1000 | 1;
            meter.SetCell(0, 2, Bytes(rcd.Cast<object>().ToArray()));
            // A first word of 0xFFFF is expected to make the cell empty, as in the MRP tests
            // below.
            meter.SetCell(0, 3, Bytes((ushort)0xFFFF));
            Assert.Equal(new[]
            {
                "[ZS]; ZS=1.23 Ω; IK=187 A",
                "[RCD]; AutoSIN=YES; AutoPULS=NO; Selective=YES; IΔn=30 mA; UL=25 V; UB=12.3 V; RE=1.00 kΩ; tA(1xIΔnSin+)=24 ms; IA(SIN+)=21.0 mA; tA(0.5xIΔnPULS+)=OFL",
                "Empty cell"
            }, Cells(new SerialJob(MeterModel.MIE500, meter).FetchCells(0, 1, 3)));
        }

        [Fact]
        public void Mmr6x0()
        {
            MeterStandIn meter = Meter("MMR-600  V1.00  ");
            // MMR-600 cells are addressed by bank and cell, so bank 1 is used instead of bank 0.
            meter.Addressing = MeterStandIn.CellAddressing.BankCell;
            // Msb stores each float most significant byte first; 0.01234 Ω is expected as 12.34
            // mΩ.
            meter.SetCell(1, 1, Bytes(0x84, 2, (ushort)0, Msb(0.01234f), Msb(0.01236f), Msb(0f)));
            meter.SetCell(1, 2, Bytes(0x33, 5, (ushort)0, Msb(12.345f), Msb(25f), Msb(1.5f)));
            meter.SetCell(1, 3, Bytes(0x00, 7, (ushort)0, Msb(1f), Msb(1f), Msb(1f)));
            // A single 0xFF byte is enough for the cell to be expected as empty.
            meter.SetCell(1, 4, new byte[] { 0xFF });
            SerialJob job = new SerialJob(MeterModel.MMR600, meter);
            Assert.Equal(new[]
            {
                "[R]; Object type=R; R=12.34 mΩ; RF=12.36 mΩ; I=1 A; NOISE!=YES; LIMIT I!=NO; BAT!=OK; Cable order=BAD",
                "[R]; Object type=L(F); R=12.3 Ω; RF=OFL; RR=1.5 Ω; I=1 mA; NOISE!=NO; LIMIT I!=NO; BAT!=BAT!; Cable order=GOOD",
                "[R]; Object type=R; R=error unknown; RF=error unknown; I=error unknown; NOISE!=NO; LIMIT I!=NO; BAT!=OK; Cable order=GOOD",
                "Empty cell"
            }, Cells(job.FetchCells(1, 1, 4)));
        }

        [Fact]
        public void Mrp120()
        {
            MeterStandIn meter = Meter("MRP-120  V1.00  ", 2);
            meter.SetCell(0, 1, Bytes((ushort)0xC000, (ushort)(0x4000 | 237), (ushort)0xFFFF, (ushort)(0x4000 | 65),
                (ushort)0xB28D, (ushort)(0x4000 | 123), (ushort)(0x1000 | 3)));
            meter.SetCell(0, 2, Bytes((ushort)0x0F00, (ushort)0xFFFF, (ushort)0xFFFF, (ushort)(0x4000 | 100),
                (ushort)0xFFFF, (ushort)0xFFFF, (ushort)0xFFFF));
            meter.SetCell(0, 3, Bytes((ushort)0xFFFF));
            Assert.Equal(new[]
            {
                "[RCD]; Selective=YES; IΔn=10 mA; UL=50 V; tA(1xIΔnSin+)=24 ms; IA(SIN+)=6.5 mA; IA(SIN-)=UFL; UB=12.3 V; RE=3.00 kΩ",
                "[RCD]; Selective=NO; IΔn=error mA; UL=25 V; IA(SIN+)=error unknown",
                "Empty cell"
            }, Cells(new SerialJob(MeterModel.MRP120, meter).FetchCells(0, 1, 3)));
        }

        [Fact]
        public void Mrp200()
        {
            MeterStandIn meter = Meter("MRP      V1.00  ", 2);
            meter.SetCell(0, 1, Bytes((ushort)(0x2000 | 123), (ushort)(0x4000 | 15), (ushort)0x0011));
            meter.SetCell(0, 2, Bytes((ushort)(0x4000 | 210), (ushort)0x828D, (ushort)(0x4000 | 0x20 | 0x02 | (1 << 8) | (3 << 11))));
            meter.SetCell(0, 3, Bytes((ushort)(0x4000 | 234), (ushort)(0x4000 | 123), (ushort)(0x8000 | 0x20 | 0x05 | (2 << 8) | (6 << 11))));
            meter.SetCell(0, 4, Bytes((ushort)0xFFFF, (ushort)0xFFFF, (ushort)0xFFFF));
            Assert.Equal(new[]
            {
                "[RS]; RS=1.23 Ω; IK=1.50 kA",
                "[RCD]; Selective=YES; Ground probe=NO; IΔn=30 mA; IA(Puls-)=21.0 mA; RE=OFL",
                "[RCD]; Selective=NO; Ground probe=YES; IΔn=100 mA; tA(2xIΔnDC+)=23 ms; UB=12.3 V",
                "Empty cell"
            }, Cells(new SerialJob(MeterModel.MRP200, meter).FetchCells(0, 1, 4)));
        }

        private static MeterStandIn Meter(string version, int lastCellLength = 1)
        {
            return new MeterStandIn(false) { Version = version, LastCellLength = lastCellLength };
        }

        /// <summary>Each cell as text: its comments, result sets [name], logical results name=value, numeric results name=value unit.</summary>
        private static string[] Cells(XDocument xml)
        {
            // DescendantNodes walks in document order, so a cell's comment, set names and results
            // keep their written order in the joined line.
            return xml.Descendants(SerialJob.Ns + "cell")
                .Select(cell => string.Join("; ", cell.DescendantNodes().Select(Text).Where(s => s != null))).ToArray();
        }

        private static string Text(XNode node)
        {
            XElement e = node as XElement;
            // value runs only in the element cases, so e is never null when it is called.
            Func<string, string> value = name => e.Element(SerialJob.Ns + name).Value;
            // Comments get their own case label; any other non-element node leaves e null, falls
            // through to null, and Cells drops it.
            switch (node is XComment ? "comment" : e?.Name.LocalName)
            {
                case "comment":
                    return ((XComment)node).Value;
                case "resultSet":
                    return "[" + value("name") + "]";
                case "logicalResult":
                    return value("name") + "=" + value("value");
                case "numericResult":
                    // TrimEnd removes the space a unitless value leaves behind, as in Ab1=2.47.
                    return (value("name") + "=" + value("value") + " " + value("unit")).TrimEnd();
            }
            return null;
        }

        private static byte[] Msb(float value)
        {
            // Reversing BitConverter's bytes gives big-endian order on a little-endian machine.
            return BitConverter.GetBytes(value).Reverse().ToArray();
        }

        /// <summary>Bytes least significant first: an int as one byte, a ushort or float as 2 or 4, a byte[] as it is.</summary>
        private static byte[] Bytes(params object[] parts)
        {
            // Convert.ToByte throws for ints outside 0 to 255. Ushorts and floats come out in
            // BitConverter's machine order, which is least significant byte first on little-endian
            // hosts.
            return parts.SelectMany(p => p is float f ? BitConverter.GetBytes(f) : p is ushort u ? BitConverter.GetBytes(u)
                : p is byte[] a ? a : new[] { Convert.ToByte(p) }).ToArray();
        }
    }
}
