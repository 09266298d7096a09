/*
 * Exercises a SerialJob bound to a MeterStandIn once the port is open. Builders lay out meter
 * memory in the byte formats the decoders read. The tests fetch cells to XML and compare the
 * formatted values, logical results and cell comments, or call session steps by name through
 * SerialJob.Call. Secured models get a serial number in memory and a matching security code, so
 * ConnectMeter's handshake can be made to pass or fail. Only the last test uses a real port name,
 * through the public Fetcher and FetcherHost.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Xml.Linq;
using Telbetor.Memory.ResultsXmlModel;
using Telbetor.Tests.Stubs;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// The session of a serial meter after the port is open, on the meter stand-in: the older meters' inline cell
    /// decoders, the connection test with the security handshake, the last written cells and the
    /// clock of PAT-80x; and the four workers started through the public Fetcher, which stop at Open here.
    /// </summary>
    public class MeterSessionTests
    {
        #region Builders

        /// <summary>A meter of the model: its 'V' reply ("name  Vversion", 16 characters) and, if secured, a serial
        /// number and the code made of it (the 4 bytes, then their sum).</summary>
        private static MeterStandIn Meter(MeterModel model, string version = "1.00")
        {
            // Model IDs are 1-based while the MeterParams tables are 0-based, hence id - 1 in each
            // lookup.
            int id = (int)model;
            MeterStandIn meter = new MeterStandIn(MeterParams.DoubleByteProtocol[id - 1]);
            // The name is padded to 9 characters and the version to 6, so with 'V' between them
            // the reply is 16 characters when both fit; for example "1.00" becomes "1.00  ".
            meter.Version = MeterParams.VersionReplies[id - 1].PadRight(9) + "V" + version.PadRight(6);
            if (MeterParams.MeterSecured[id - 1])
            {
                byte[] serial = { 0x12, 0x34, 0x56, 0x78 };
                meter.SetMemory(MeterParams.SerialNumberAddresses[id - 1], serial);
                // The code is the four serial bytes plus their sum cut to a byte: 0x12 + 0x34 +
                // 0x56 + 0x78 = 276, and (byte)276 = 20 (0x14).
                meter.SecurityCode = serial.Concat(new[] { (byte)serial.Sum(b => b) }).ToArray();
            }
            return meter;
        }

        /// <summary>A float as the MSP430 meters keep it (mantissa low bytes, sign and mantissa high, exponent + 1).</summary>
        private static byte[] Msp430(float value)
        {
            byte[] b = BitConverter.GetBytes(value);
            // Rebuilds the 8-bit IEEE exponent, whose low bit is the top bit of b[2]; for 1.5f
            // (bytes 00 00 C0 3F) it is 0x7F.
            int exponent = ((b[3] & 0x7F) << 1) | (b[2] >> 7);
            // The sign joins the 7 high mantissa bits in the third byte, and the exponent plus one
            // goes last, so 1.5f becomes 00 00 40 80.
            return new[] { b[0], b[1], (byte)((b[3] & 0x80) | (b[2] & 0x7F)), (byte)(exponent + 1) };
        }

        /// <summary>Bytes of the parts: a byte array as it is, a float most significant byte first, a number as a byte.</summary>
        private static byte[] Bytes(params object[] parts)
        {
            // Floats are reversed from BitConverter's little-endian order; other numbers go
            // through Convert.ToByte, which throws outside 0..255.
            return parts.SelectMany(p => p is byte[] a ? a : p is float f ? BitConverter.GetBytes(f).Reverse() : new[] { Convert.ToByte(p) }).ToArray();
        }

        private static byte[] Erased(int length)
        {
            // All-0xFF memory is what these tests use for an erased cell, which the decoders
            // report as "Empty cell".
            return Enumerable.Repeat((byte)0xFF, length).ToArray();
        }

        /// <summary>The logical results of a cell: name=value.</summary>
        private static string[] Logicals(XDocument xml, int cell)
        {
            // First throws if no cell carries that number, so a missing cell fails the test
            // instead of yielding an empty list.
            return xml.Descendants(SerialJob.Ns + "cell").First(c => (int)c.Attribute("number") == cell).Descendants(SerialJob.Ns + "logicalResult")
                .Select(r => r.Element(SerialJob.Ns + "name").Value + "=" + r.Element(SerialJob.Ns + "value").Value).ToArray();
        }

        private static string Comment(XDocument xml, int cell)
        {
            // Joins every XML comment directly under the cell; a cell without comments gives an
            // empty string.
            return string.Concat(xml.Descendants(SerialJob.Ns + "cell").First(c => (int)c.Attribute("number") == cell).Nodes().OfType<XComment>().Select(c => c.Value));
        }

        private static ErrorID Refused(Action action)
        {
            // Assert.Throws requires exactly FetchException, so another exception type or no
            // exception fails the test.
            return Assert.Throws<FetchException>(action).Error;
        }

        #endregion

        #region The inline decoders of the older meters

        [Fact]
        public void Mru10xCellsEarthResistanceAndResistivity()
        {
            MeterStandIn meter = Meter(MeterModel.MRU101);
            meter.LastCellLength = 2;
            meter.SetCell(0, 1, Bytes(Msp430(12.34f), 0x06, 0));
            // Distance byte 9 gives d = 10 m, so the resistivity is 2π·10·1.5 ≈ 94.2 Ωm.
            meter.SetCell(0, 2, Bytes(Msp430(1.5f), 0x2F, 9));
            meter.SetCell(0, 3, Erased(6));
            // Cell 3 is all 0xFF and cell 4 is never written; both must come out empty.
            XDocument xml = new SerialJob(MeterModel.MRU101, meter).FetchCells(0, 1, 4);
            Assert.Equal("12.3 Ω", SerialJob.Numbers(xml, 1)["RE"]);
            // resistivity 2 pi d R of the distance byte + 1
            Assert.Equal(new[] { "ρ", "94.2 Ωm", "Distance", "10 m" }, SerialJob.Numbers(xml, 2).SelectMany(r => new[] { r.Key, r.Value }));
            Assert.Equal("Empty cell", Comment(xml, 3));
            Assert.Equal("Empty cell", Comment(xml, 4));

            // MRU-103/106 have a decoder of their own (their result IDs)
            meter = Meter(MeterModel.MRU106);
            meter.LastCellLength = 2;
            // 1500 Ω crosses into the kΩ range and prints with two decimals.
            meter.SetCell(0, 1, Bytes(Msp430(1500f), 0x0E, 0));
            meter.SetCell(0, 2, Bytes(Msp430(1f), 0x07, 0));
            xml = new SerialJob(MeterModel.MRU106, meter).FetchCells(0, 1, 2);
            Assert.Equal("1.50 kΩ", SerialJob.Numbers(xml, 1)["RE"]);
            Assert.Equal((int)ResultID.MRU103_RE_RE4P, (int)xml.Descendants(SerialJob.Ns + "resultID").Single());
            // Cell 2's result byte is expected to give this warning comment instead of results.
            Assert.Equal("Warning: Unexpected meter's response!", Comment(xml, 2));
        }

        [Fact]
        public void Mzc30xCellsLoopImpedanceNormalAndRcd()
        {
            MeterStandIn meter = Meter(MeterModel.MZC30X);
            meter.LastCellLength = 2;
            // Z = 0.5 Ω at -π/6 gives IK = 220 / 0.5 = 440 A and 230 / 0.5 = 460 A, R = 0.5·cos
            // 30° ≈ 0.43 Ω and XL = 0.5·sin(-30°) = -0.25 Ω.
            meter.SetCell(0, 1, Bytes(Msp430(0.5f), Msp430(-(float)Math.PI / 6)));
            // With the angle bytes erased the cell reads as the RCD method, giving only the
            // currents 220 / 25 = 8.8 A and 230 / 25 = 9.2 A.
            meter.SetCell(0, 2, Bytes(Msp430(25f), Erased(4)));
            meter.SetCell(0, 3, Erased(8));
            XDocument xml = new SerialJob(MeterModel.MZC30X, meter).FetchCells(0, 1, 3);
            Assert.Equal(new[] { "Method=NORMAL" }, Logicals(xml, 1));
            Assert.Equal(new[] { "0.50 Ω", "440 A", "460 A", "-30.0 °", "0.43 Ω", "-0.25 Ω" }, SerialJob.Numbers(xml, 1).Values);
            Assert.Equal(new[] { "Method=RCD" }, Logicals(xml, 2));
            Assert.Equal(new[] { "25 Ω", "8.80 A", "9.20 A" }, SerialJob.Numbers(xml, 2).Values);
            Assert.Equal("Empty cell", Comment(xml, 3));

            // MZC-303E reads its banks by 32768 + 100 * bank + cell
            meter = Meter(MeterModel.MZC303E);
            meter.LastCellLength = 2;
            meter.SetCell(0, 1, Bytes(Msp430(25f), Erased(4)));
            meter.SetCell(1, 1, Bytes(Msp430(2f), Msp430(0f)));
            // Bank index 1 appears in the XML as bank number 2; Z = 2 Ω gives IK(220V) = 110.0 A.
            xml = new SerialJob(MeterModel.MZC303E, meter).FetchCells(1, 1, 2);
            Assert.Equal("2", (string)xml.Descendants(SerialJob.Ns + "bank").Single().Attribute("number"));
            Assert.Equal(new[] { "Method=NORMAL" }, Logicals(xml, 1));
            Assert.Equal("110.0 A", SerialJob.Numbers(xml, 1)["IK(220V)"]);
            Assert.Equal("Empty cell", Comment(xml, 2));
        }

        [Fact]
        public void Mzc310sCellsTwoAndFourPole()
        {
            MeterStandIn meter = Meter(MeterModel.MZC310S);
            meter.MemoryReadLength = 1;
            meter.Addressing = MeterStandIn.CellAddressing.BankCell;
            meter.SetMemory(1 + 3, new byte[] { 3 });
            meter.SetCell(1, 1, Bytes(0, 1, 1, 0, 230f, 229f, 50f, 115.2f, 2f, 1.9f, 0.62f));
            // Cell 2 crosses range limits: IK 2000 A prints as 2.00 kA and 0.19 Ω as 190.0 mΩ.
            meter.SetCell(1, 2, Bytes(1, 2, 0, 7, 380f, 381f, 49.9f, 2000f, 0.19f, 0.15f, 0.5f));
            XDocument xml = new SerialJob(MeterModel.MZC310S, meter).FetchCells(1, 1, 4);
            Assert.Equal(new[] { "U=230/400V" }, Logicals(xml, 1));
            Assert.Equal(new[] { "Un", "230 V", "ULN", "229 V", "f", "50.0 Hz", "IK", "115.2 A", "Z", "2.00 Ω", "R", "1.90 Ω", "XL", "0.62 Ω" },
                SerialJob.Numbers(xml, 1).SelectMany(r => new[] { r.Key, r.Value }));
            Assert.Equal(new[] { "U=220/380V" }, Logicals(xml, 2));
            Assert.Equal(new[] { "Un", "380 V", "ULL", "381 V", "f", "49.9 Hz", "UT", "7 V", "IK", "2.00 kA", "Z", "190.0 mΩ", "R", "150.0 mΩ", "XL", "500 mΩ" },
                SerialJob.Numbers(xml, 2).SelectMany(r => new[] { r.Key, r.Value }));
            // cell 3 is within the last written cell but the meter holds nothing there; cell 4 is past it
            Assert.Equal("Empty cell", Comment(xml, 3));
            Assert.Equal("Empty cell", Comment(xml, 4));
        }

        [Fact]
        public void Mpi51xCellsInsulationAndContinuity()
        {
            MeterStandIn meter = Meter(MeterModel.MPI510, "2.10");
            meter.Addressing = MeterStandIn.CellAddressing.BankCell;
            meter.SlotFlagsLength = 5;
            meter.FirstFlaggedSlot = 1;
            // AutoISO N-PE, 4 wires, AC; RISO (no AutoISO: cable bits 3), current limit and last wire flagged
            meter.SetCellPart(1, 1, 0x1C, Bytes(0x1C, 0x8D, 0x01, 0xF4, 250e6f, 512.3f, 0, 0, 0, 0));
            // Both parts land in cell 1, and the first part's flags are listed before the
            // second's.
            meter.SetCellPart(1, 1, 0x1A, Bytes(0x1A, 0x06, 0x03, 0xE8, 2.5e9f, 1010f, 0, 0, 0, 0));
            // The continuity part's flag byte 0x80 reads as NOISE!=NO, and the negative RF is
            // printed with its sign.
            meter.SetCellPart(1, 2, 36, Bytes(36, 0x80, 0, 0, 0.5f, -0.3f, 123.4f));
            XDocument xml = new SerialJob(MeterModel.MPI510, meter).FetchCells(1, 1, 3);
            Assert.Equal(new[] { "LIMIT I!=YES", "NOISE!=YES", "Cable=4-wire", "AC/DC=AC", "LIMIT I!=NO", "NOISE!=YES", "Last wire=NO", "AC/DC=DC" },
                Logicals(xml, 1));
            Dictionary<string, string> riso = SerialJob.Numbers(xml, 1);
            Assert.Equal("2.50 GΩ", riso["RN-PE"]);
            Assert.Equal("1010.0 V", riso["UISO"]);
            Assert.Equal("1000 V", riso["Un"]);
            Assert.Equal("250 MΩ", riso["RISO"]);
            Assert.Equal(new[] { "NOISE!=NO" }, Logicals(xml, 2));
            Assert.Equal(new[] { "R", "0.50 Ω", "RF", "-0.30 Ω", "RR", "123.4 Ω" }, SerialJob.Numbers(xml, 2).SelectMany(r => new[] { r.Key, r.Value }));
            Assert.Equal("Empty cell", Comment(xml, 3));
        }

        #endregion

        #region Connection test, last written cells, clock

        [Fact]
        public void ConnectionTestChecksTheModelAndEnablesASecuredMeter()
        {
            SerialJob job = new SerialJob(MeterModel.PAT805, Meter(MeterModel.PAT805, "1.09"));
            // ConnectMeter reads the 'V' reply and keeps its version part as the Fetcher's
            // MeterSoftwareVersion.
            job.Call("ConnectMeter", job.Device, job.Meter);
            Assert.Equal("1.09", job.Fetcher.MeterSoftwareVersion);
            // The PAT-805 meter answers a PAT-800 job with a model name that differs, so the
            // connection is refused.
            SerialJob other = new SerialJob(MeterModel.PAT800, job.Meter);
            Assert.Equal(ErrorID.COMMUNICATIONERROR, Refused(() => other.Call("ConnectMeter", other.Device, other.Meter)));

            // the code made of the serial number is accepted, another one refused
            job = new SerialJob(MeterModel.MRU101, Meter(MeterModel.MRU101));
            job.Call("ConnectMeter", job.Device, job.Meter);
            // Raising the meter's expected check byte makes it refuse the code the job sends.
            job.Meter.SecurityCode[4]++;
            Assert.Equal(ErrorID.COMMUNICATIONERROR, Refused(() => job.Call("ConnectMeter", job.Device, job.Meter)));
        }

        [Fact]
        public void LastWrittenCellsOfAMeterWithoutBanksWithBanksAndOfALogger()
        {
            SerialJob job = new SerialJob(MeterModel.MRU101, Meter(MeterModel.MRU101));
            job.Meter.LastCellLength = 2;
            job.Meter.SetCell(0, 300, new byte[6]);
            // m_Storage chooses between the memory and logger paths of QueryLastWrittenCells.
            job.Set("m_Storage", "Memory");
            // Without banks the answer is a single entry, the last written cell.
            Assert.Equal(new[] { 300 }, job.Call("QueryLastWrittenCells", job.Device, job.Meter));

            job = new SerialJob(MeterModel.MZC303E, Meter(MeterModel.MZC303E));
            job.Meter.LastCellLength = 2;
            job.Meter.SetCell(0, 5, new byte[8]);
            job.Meter.SetCell(3, 2, new byte[8]);
            job.Set("m_Storage", "Memory");
            // With banks there is one entry per bank, in bank order, and 0 where nothing was
            // written: bank 0 holds cell 5 and bank 3 holds cell 2.
            Assert.Equal(new[] { 5, 0, 0, 2, 0, 0, 0, 0, 0, 0 }, job.Call("QueryLastWrittenCells", job.Device, job.Meter));

            job = new SerialJob(MeterModel.MPI510, Meter(MeterModel.MPI510));
            job.Meter.LoggerHeader = Bytes(0, 0, 0, 0, 0, 10, 0x01, 0x2C, 0, 0, 0, 0, 0, 0, 0, 0, 230f);
            job.Set("m_Storage", "Logger");
            // The logger path answers from the header, since no cells are set here.
            Assert.Equal(new[] { 300 }, job.Call("QueryLastWrittenCells", job.Device, job.Meter));
        }

        [Fact]
        public void ClockOfAPat80xIsReadAndWritten()
        {
            SerialJob job = new SerialJob(MeterModel.PAT805, Meter(MeterModel.PAT805));
            job.Meter.Clock = new DateTime(2021, 3, 4, 5, 6, 7);
            // The clock crosses the interface as seconds since 1970 in both directions.
            Assert.Equal(TimeResult.GetSecondsFrom1970(job.Meter.Clock), job.Call("QueryRTCTime", job.Device, job.Meter));
            // A leap day two seconds before midnight checks that every date part survives the
            // round trip.
            DateTime time = new DateTime(2024, 2, 29, 23, 59, 58);
            job.Call("SetRTCTime", job.Device, job.Meter, TimeResult.GetSecondsFrom1970(time));
            Assert.Equal(time, job.Meter.Clock);

            job = new SerialJob(MeterModel.MRU101, Meter(MeterModel.MRU101));
            // A meter outside the PAT-80x family is refused with FUNCTIONNOTSUPPORTED.
            Assert.Equal(ErrorID.FUNCTIONNOTSUPPORTED, Refused(() => job.Call("QueryRTCTime", job.Device, job.Meter)));
        }

        [Fact]
        public void SerialWorkersStopAtTheClosedPortWithACommunicationError()
        {
            // With no port name on the machine the test returns early and passes without asserting
            // anything.
            string port = SerialPort.GetPortNames().FirstOrDefault();
            if (port == null)
            {
                return;
            }
            int mru = (int)MeterModel.MRU101, pat = (int)MeterModel.PAT805;
            Action<Fetcher>[] jobs =
            {
                f => f.TestMeterConnection(mru, port, "", ""),
                f => f.GetLastWrittenCells(mru, port, "", "", "Memory"),
                f => f.ReadRTCTime(pat, port, "", ""),
                f => f.WriteRTCTime(pat, port, "", "", 0)
            };
            // Each worker reports its own ending name, paired by index with the jobs above.
            string[] endings = { "TestError", "GetLastWrittenCellsError", "ReadRTCTimeError", "WriteRTCTimeError" };
            for (int i = 0; i < jobs.Length; i++)
            {
                FetcherHost host = new FetcherHost().Run(jobs[i]);
                // Comparing a tuple checks ending and error together and shows both on failure.
                Assert.Equal((endings[i], (ErrorID?)ErrorID.COMMUNICATIONERROR), (host.Ending, host.Error));
            }
        }

        #endregion
    }
}
