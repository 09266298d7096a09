using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Telbetor.Tests.Stubs;
using Xunit;
using static Telbetor.Tests.Stubs.MeterStandIn.CellAddressing;

namespace Telbetor.Tests
{
    /// <summary>
    /// Cells to XML over a serial port for the families read by a cell fetcher and a results generator: MIC-30, MIC-2510,
    /// MPI-502, MPI-505, MZC-305 (cells 1 and 3 written, cell 2 empty unless noted).
    /// </summary>
    public class SerialFamiliesTests
    {
        [Fact]
        public void Mic30CellsGiveRcontAndInsulationResults()
        {
            SerialJob job = Job(MeterModel.MIC30, CellBank);
            // Cell 1: the expected R = -1.50 Ω is the float -1.5 at offset 4, shown with two
            // decimals.
            job.Meter.SetCell(1, 1, Bytes(212, 0, (ushort)0x0080, 4, -1.5f));
            // Cell 3 holds three 16-byte points at 8, 24 and 40. The t1 values come from the point
            // at 24 and the t2 values from the point at 40. AB1 = 2.000 is 2 GΩ / 1 GΩ of those
            // two points. The 2e-7 A and 5e-9 F values show as IL 200 nA and C 5 nF.
            job.Meter.SetCell(1, 3, Bytes(212, 0, (ushort)0x0040, 2, (short)500,
                8, Mic30Point(2.5e9f, 2e-7f, 510, 60, 0x0400), 24, Mic30Point(1e9f, 5e-7f, 505, 15, 0),
                40, Mic30Point(2e9f, 2.5e-7f, 510, 60, 0), 72, 5e-9f));
            // Cell 2 is never written, yet the fetch must still emit it, marked only with the
            // Empty cell comment.
            XDocument xml = job.FetchCells(1, 1, 3);

            // Has checks membership only, so cells 1 and 3 may carry more lines than those listed.
            Has(xml, 1, "R(cont) ±200mA: R = -1.50 Ω");
            Has(xml, 2, "# Empty cell");
            Has(xml, 3, "RISO: UN = 500 V", "RISO: RISO = 2.500 GΩ", "RISO: UISO = 510 V", "RISO: IL = 200 nA", "RISO: T = 60 s",
                "RISO: HiLE = YES", "RISO: LIMIT I! = NO", "RISO: RISOt1 = 1.000 GΩ", "RISO: ILt1 = 500 nA", "RISO: tt1 = 15 s",
                "RISO: RISOt2 = 2.000 GΩ", "RISO: RISOt3 = ---", "RISO: AB1 = 2.000", "RISO: AB2 = ---", "RISO: C = 5 nF");
        }

        [Fact]
        public void Mic2510CellsGiveRcontTemperatureAndInsulationWithCharacteristic()
        {
            SerialJob job = Job(MeterModel.MIC2510, CellBank);
            // The short 745 at offset 8 comes out as 74.5 °F, so the temperature is read in tenths
            // of a degree.
            job.Meter.SetCell(1, 1, Bytes(494, 0, (ushort)0x0580, 4, 0.25f, 8, (short)745));
            // The time word 0x2000 | 60 still shows as 60 s, so only its low bits hold the time.
            // AB1 and PI both expect 3.00, which is 3 GΩ / 1 GΩ of the t2 and t1 points. The 1e-8
            // F at offset 22 is the 10 nF capacitance.
            job.Meter.SetCell(1, 3, Bytes(494, 0, (ushort)0x0042, 2, (short)1000,
                10, 1010f, 14, 5e9f, 18, 2e-7f, 22, 1e-8f, 26, (ushort)(0x2000 | 60),
                28, Mic2510Point(1e9f, 1e-6f, 15), 38, Mic2510Point(3e9f, 3.3e-7f, 60), 56, (ushort)0x8000,
                58, Mic2510Point(4e9f, 2.5e-7f, 30), 68, Mic2510Point(4.5e9f, 2.2e-7f, 45)));
            XDocument xml = job.FetchCells(1, 1, 3);

            Has(xml, 1, "R(cont) ±200mA: R = 0.25 Ω", "Temperature: Temperature = 74.5 °F");
            Has(xml, 2, "# Empty cell");
            // Lines also fixes the order. The second pair of points, at 58 and 68 after the 0x8000
            // word at 56, follows the ratios. UN comes last even though it sits at offset 2.
            Assert.Equal(new[] { "RISO: RISO_RISO = 5.000 GΩ", "RISO: RISO_UISO = 1010 V", "RISO: RISO_IL = 200.0 nA", "RISO: RISO_TIME = 60 s",
                "RISO: RISO_HILE = NO", "RISO: RISO_LIMITI = YES", "RISO: RISO_NOISE = NO",
                "RISO: RISO_t1 = 1.000 GΩ", "RISO: IL_t1 = 1.000 μA", "RISO: TIME_t1 = 15 s", "RISO: HILE_t1 = NO", "RISO: LIMITI_t1 = NO", "RISO: NOISE_t1 = NO",
                "RISO: RISO_t2 = 3.000 GΩ", "RISO: IL_t2 = 330.0 nA", "RISO: TIME_t2 = 60 s", "RISO: HILE_t2 = NO", "RISO: LIMITI_t2 = NO", "RISO: NOISE_t2 = NO",
                "RISO: RISO_AB1 = 3.00", "RISO: RISO_AB2 = ---", "RISO: RISO_PI = 3.00", "RISO: RISO_DAR = ---", "RISO: RISO_CAP = 10 nF",
                "RISO: RISO_t1 = 4.000 GΩ", "RISO: IL_t1 = 250.0 nA", "RISO: TIME_t1 = 30 s",
                "RISO: RISO_t2 = 4.500 GΩ", "RISO: IL_t2 = 220.0 nA", "RISO: TIME_t2 = 45 s", "RISO: UN = 1000 V" }, Lines(xml, 3));
        }

        [Fact]
        public void Mpi502CellsGiveLoopImpedancesRcontAndRcd()
        {
            SerialJob job = Job(MeterModel.MPI502, CellBank);
            // A single 264-byte MPI-502 cell, split into two parts below. Voltages are ushorts in
            // tenths (2301 → 230.1 V). The expected IK is Un / Z: 230 / 0.5 = 460 A and 230 / 1.25
            // = 184.0 A. R and XL are Z·cos φ and Z·sin φ, where φ is the float after Z: 1.25·cos
            // 0.5 ≈ 1.10 and 1.25·sin 0.5 ≈ 0.60.
            byte[] cell = Bytes(264, 3, (byte)0x04, 4, 0.5f, 8, 0f, 12, (ushort)2301, 14, (ushort)2300,
                19, (byte)0x80, 20, 1.25f, 24, 0.5f, 28, (ushort)2295, 30, (ushort)2300, 35, (byte)0x01, 36, 0.3f, 40, 0.4f);
            // Part 0 takes the first 132 bytes and part 1 the rest, so a field at offset 132 or
            // above lands 132 bytes earlier in part 1.
            job.Meter.SetCellPart(1, 1, 0, cell.Take(132).ToArray());
            job.Meter.SetCellPart(1, 1, 1, cell.Skip(132).ToArray());
            // Un = 0xFFFF makes IK and Un print as ----. UB 1.2 at 52 and RE 40 at 56 are expected
            // as 1.2 V and 0.04 kΩ.
            cell = Bytes(264, 19, (byte)0x00, 20, 250f, 24, 0f, 28, (ushort)2310, 30, (ushort)0xFFFF,
                50, (ushort)0x00C1, 52, 1.2f, 56, 40f, 62, (ushort)30, 82, (ushort)2, 84, 25f, 88, 0f, 130, (ushort)3, 132, 21f, 146, (ushort)3, 148, 28f);
            job.Meter.SetCellPart(1, 2, 0, cell.Take(132).ToArray());
            job.Meter.SetCellPart(1, 2, 1, cell.Skip(132).ToArray());
            XDocument xml = job.FetchCells(1, 1, 3);

            // The expected R(cont) R = 0.35 Ω is the mean of RF 0.3 and RR 0.4 at offsets 36 and
            // 40.
            Assert.Equal(new[] { "ZL-N: ZL-N = 0.50 Ω", "ZL-N: IK = 460 A", "ZL-N: Un = 230 V", "ZL-N: UL-N = 230.1 V", "ZL-N: R = 0.50 Ω", "ZL-N: XL = 0.00 Ω",
                "ZL-PE: ZL-PE = 1.25 Ω", "ZL-PE: IK = 184.0 A", "ZL-PE: Un = 230 V", "ZL-PE: UL-PE = 229.5 V", "ZL-PE: R = 1.10 Ω", "ZL-PE: XL = 0.60 Ω",
                "R(cont) ±200mA: NOISE! = NO", "R(cont) ±200mA: R = 0.35 Ω", "R(cont) ±200mA: RF = 0.30 Ω", "R(cont) ±200mA: RR = 0.40 Ω" }, Lines(xml, 1));
            Assert.Equal(new[] { "ZL-PE(RCD): NOISE! = YES", "ZL-PE(RCD): ZL-PE = 250 Ω", "ZL-PE(RCD): IK = ----", "ZL-PE(RCD): Un = ----",
                "ZL-PE(RCD): UL-PE = 231.0 V", "ZL-PE(RCD): R = ----", "ZL-PE(RCD): XL = ----",
                "RCD: Auto = GOOD", "RCD: RCD type = [ ]", "RCD: IΔn = 30 mA", "RCD: UL = 50 V", "RCD: UB = 1.2 V", "RCD: UB > UL = NO", "RCD: RE = 0.04 kΩ",
                "tA(1xIΔnSin+): tA(1xIΔnSin+) = 25 ms", "tA(1xIΔnSin-): tA(1xIΔnSin-) = RCD!", "IA(Sin+): IA(Sin+) = 21.0 mA", "tAI(Sin+): tAI(Sin+) = 28 ms" }, Lines(xml, 2));
            Has(xml, 3, "# Empty cell");
        }

        [Fact]
        public void Mpi505CellsGiveLoopImpedancesRcontInsulationAndRcd()
        {
            // MPI-505 cells are written slot by slot under bank-cell addressing. Here ZSlot
            // voltages are whole volts, so 229 shows as 229 V, unlike the tenths used by MPI-502.
            SerialJob job = Slotted(MeterModel.MPI505);
            job.Meter.SetCellPart(1, 1, 0, ZSlot(0x08, 0.5f, 0f, 229, 230));
            job.Meter.SetCellPart(1, 1, 1, ZSlot(0x00, 1.5f, 0.5f, 231, 230));
            job.Meter.SetCellPart(1, 1, 3, Bytes(14, 1, (byte)0x80, 2, 0.35f, 6, 0.3f, 10, 0.4f));
            // A negative φ gives a negative XL: 25·sin(-0.5) ≈ -11.99. R = 25·cos(-0.5) ≈ 21.9 and
            // IK = 230 / 25 = 9.20 A.
            job.Meter.SetCellPart(1, 3, 2, ZSlot(0x08, 25f, -0.5f, 230, 230));
            // The RISO float 5e7 Ω is expected as 50.0 MΩ, with UISO 520 V and Un 500 V.
            job.Meter.SetCellPart(1, 3, 4, Bytes(14, 1, (byte)0x40, 2, 5e7f, 6, 520f, 10, 500f));
            job.Meter.SetCellPart(1, 3, 32, Bytes(14, 1, (byte)0x26, 2, 1.2f, 6, 40f, 10, (ushort)230, 12, (ushort)30));
            job.Meter.SetCellPart(1, 3, 34, Bytes(14, 1, (byte)0x06, 2, 0.025f, 6, 0f));
            job.Meter.SetCellPart(1, 3, 37, Bytes(14, 1, (byte)0x05, 2, 0.021f, 6, 0f, 10, (ushort)28));
            XDocument xml = job.FetchCells(1, 1, 3);

            // ZL-PE comes from slot 1: 230 / 1.5 ≈ 153.3 A, 1.5·cos 0.5 ≈ 1.32 and 1.5·sin 0.5 ≈
            // 0.72.
            Assert.Equal(new[] { "ZL-N: ZL-N = 0.50 Ω", "ZL-N: IK = 460 A", "ZL-N: Un = 230 V", "ZL-N: UL-N = 229 V", "ZL-N: R = 0.50 Ω", "ZL-N: XL = 0.00 Ω",
                "ZL-PE: ZL-PE = 1.50 Ω", "ZL-PE: IK = 153.3 A", "ZL-PE: Un = 230 V", "ZL-PE: UL-PE = 231 V", "ZL-PE: R = 1.32 Ω", "ZL-PE: XL = 0.72 Ω",
                "R(cont) ±200mA: NOISE! = NO", "R(cont) ±200mA: R = 0.35 Ω", "R(cont) ±200mA: RF = 0.30 Ω", "R(cont) ±200mA: RR = 0.40 Ω" }, Lines(xml, 1));
            Has(xml, 2, "# Empty cell");
            Assert.Equal(new[] { "ZL-PE(RCD): NOISE! = YES", "ZL-PE(RCD): ZL-PE = 25.0 Ω", "ZL-PE(RCD): IK = 9.20 A", "ZL-PE(RCD): Un = 230 V",
                "ZL-PE(RCD): UL-PE = 230 V", "ZL-PE(RCD): R = 21.9 Ω", "ZL-PE(RCD): XL = -11.99 Ω",
                "RISO: LIMIT I! = YES", "RISO: NOISE! = NO", "RISO: Last wire = YES", "RISO: RISO = 50.0 MΩ", "RISO: UISO = 520 V", "RISO: Un = 500 V",
                "RCD: Auto = GOOD", "RCD: RCD type = [ ]", "RCD: IΔn = 30 mA", "RCD: UL = 50 V", "RCD: UB = 1.2 V", "RCD: UB > UL = NO", "RCD: RE = 0.04 kΩ",
                "tA(1xIΔnSin+): tA(1xIΔnSin+) = 25 ms", "tA(1xIΔnSin+): Auto = YES", "tA(1xIΔnSin-): tA(1xIΔnSin-) = RCD!", "tA(1xIΔnSin-): Auto = NO",
                "IA(Sin+): IA(Sin+) = 21.0 mA", "IA(Sin+): Auto = YES", "tAI(Sin+): tAI(Sin+) = 28 ms", "tAI(Sin+): Auto = YES" }, Lines(xml, 3));
        }

        [Fact]
        public void Mzc305CellsGiveLoopImpedancesInTenthsOfAVolt()
        {
            // For MZC-305 the measured U is in tenths (2304 → 230.4 V), while Un 230 prints as
            // 230.0 V. IK = 230 / 0.3 ≈ 767 A.
            SerialJob job = Slotted(MeterModel.MZC305);
            job.Meter.SetCellPart(1, 1, 0, ZSlot(0x08, 0.3f, 0f, 2304, 230));
            // Un = 0xFFFF blanks IK and Un to ----, and U 4004 is expected as 400 V.
            job.Meter.SetCellPart(1, 3, 1, ZSlot(0x00, 2.5f, 0f, 4004, 0xFFFF));
            // IK = 230 / 250 = 0.920 A.
            job.Meter.SetCellPart(1, 3, 2, ZSlot(0x80, 250f, 0f, 2300, 230));
            XDocument xml = job.FetchCells(1, 1, 3);

            Assert.Equal(new[] { "ZL-N: ZL-N = 0.30 Ω", "ZL-N: IK = 767 A", "ZL-N: Un = 230.0 V", "ZL-N: UL-N = 230.4 V", "ZL-N: R = 0.30 Ω", "ZL-N: XL = 0.00 Ω" }, Lines(xml, 1));
            Has(xml, 2, "# Empty cell");
            Assert.Equal(new[] { "ZL-PE: ZL-PE = 2.50 Ω", "ZL-PE: IK = ----", "ZL-PE: Un = ----", "ZL-PE: UL-PE = 400 V", "ZL-PE: R = 2.50 Ω", "ZL-PE: XL = 0.00 Ω",
                "ZL-PE(RCD): NOISE! = NO", "ZL-PE(RCD): ZL-PE = 250 Ω", "ZL-PE(RCD): IK = 0.920 A", "ZL-PE(RCD): Un = 230.0 V",
                "ZL-PE(RCD): UL-PE = 230.0 V", "ZL-PE(RCD): R = ----", "ZL-PE(RCD): XL = ----" }, Lines(xml, 3));
        }

        private static SerialJob Job(MeterModel model, MeterStandIn.CellAddressing addressing)
        {
            MeterStandIn meter = new MeterStandIn(false) { Addressing = addressing };
            // The model's enum value minus one indexes the per-model reply table, as SerialJob
            // does with Device.ID. The reply is padded to nine characters before the version text.
            meter.Version = MeterParams.VersionReplies[(int)model - 1].PadRight(9) + "V1.00.0";
            return new SerialJob(model, meter);
        }

        /// <summary>A meter of the MPI-505 cell fetcher: 'T' flags 32 bytes from slot 0, 'D' bank cell slot.</summary>
        private static SerialJob Slotted(MeterModel model)
        {
            SerialJob job = Job(model, BankCell);
            // Matches the 32 bytes of slot flags named in the summary.
            job.Meter.SlotFlagsLength = 32;
            return job;
        }

        /// <summary>Bytes of the given length, erased (0xFF), with values (float, ushort, short, byte, byte[]) written at offsets.</summary>
        private static byte[] Bytes(int length, params object[] offsetValuePairs)
        {
            // Filling with 0xFF makes untouched bytes read as erased memory. An unwritten float
            // reads as NaN bits and an unwritten ushort reads as 0xFFFF.
            byte[] data = Enumerable.Repeat((byte)0xFF, length).ToArray();
            for (int i = 0; i < offsetValuePairs.Length; i += 2)
            {
                object value = offsetValuePairs[i + 1];
                // Offsets must be boxed ints, and values must be exactly float, ushort, short,
                // byte or byte[]. A plain int value fails the final cast, which is why callers
                // cast to ushort or short. Multi-byte values use BitConverter's machine byte
                // order.
                byte[] bytes = value is float f ? BitConverter.GetBytes(f) : value is ushort u ? BitConverter.GetBytes(u)
                    : value is short s ? BitConverter.GetBytes(s) : value is byte b ? new[] { b } : (byte[])value;
                // CopyTo throws if a value runs past the buffer, so length must cover the last
                // field written.
                bytes.CopyTo(data, (int)offsetValuePairs[i]);
            }
            return data;
        }

        private static byte[] Mic30Point(float r, float i, float u, int time, int flags)
        {
            return Bytes(16, 0, r, 4, i, 8, u, 12, (ushort)time, 14, (ushort)flags);
        }

        private static byte[] Mic2510Point(float r, float i, int time)
        {
            return Bytes(10, 0, r, 4, i, 8, (ushort)time);
        }

        private static byte[] ZSlot(byte flags, float z, float fi, int u, int un)
        {
            return Bytes(14, 1, flags, 2, z, 6, fi, 10, (ushort)u, 12, (ushort)un);
        }

        /// <summary>A cell's comments ("# text") and results ("result set: name = value unit", flags as results) in order.</summary>
        private static List<string> Lines(XDocument xml, int cell)
        {
            XNamespace ns = SerialJob.Ns;
            // First throws if the cell is missing. Comments become "# text". numericResult,
            // logicalResult and flag elements become "set: name = value unit", taking the set name
            // from the nearest resultSet ancestor. A missing unit casts to null and leaves a
            // trailing space, which TrimEnd removes.
            return xml.Descendants(ns + "cell").First(c => (int)c.Attribute("number") == cell).DescendantNodes()
                .Select(n => n is XComment comment ? "# " + comment.Value
                    : n is XElement e && new[] { "numericResult", "logicalResult", "flag" }.Contains(e.Name.LocalName)
                        ? (e.Ancestors(ns + "resultSet").First().Element(ns + "name").Value + ": " + e.Element(ns + "name").Value
                            + " = " + e.Element(ns + "value").Value + " " + (string)e.Element(ns + "unit")).TrimEnd()
                        : null)
                .Where(line => line != null).ToList();
        }

        private static void Has(XDocument xml, int cell, params string[] expected)
        {
            // This is a set difference, so the test passes when every expected line appears
            // anywhere in the cell. Order, extra lines and duplicates are ignored.
            Assert.Empty(expected.Except(Lines(xml, cell)));
        }
    }
}
