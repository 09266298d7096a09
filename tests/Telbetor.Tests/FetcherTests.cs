/*
 * Drives a Fetcher as a host would, mostly through FetcherHost, which starts a job and waits up to
 * 60 seconds for its first completion or error event; each test then asserts on the Ending, Error,
 * Ids, SerialNumbers or SearchedPorts the host recorded. The file-based jobs use the FileJobsTests
 * builders for an MPI-530 folder and a PAT-80x dump of 99 cells. In the thread and cancel tests a
 * FetchProgress handler acts on the Fetcher mid-job. Because of the inline context, that handler
 * runs on the worker's thread before the job goes on.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// The IFetcher surface as a host uses it: meter facts, schemas, autodetection, the launchers' checks, cancel.
    /// The tests of one class run one at a time, so the tests that autodetect stand here together: one of them
    /// shows a meter drive that the others must not see.
    /// </summary>
    public class FetcherTests
    {
        [Fact]
        public void MeterFactsForSupportedAndUnsupportedMeters()
        {
            Fetcher fetcher = new Fetcher();
            // Supported ids are 1 to 44 without the seven listed, in ascending order. Assert.Equal
            // compares the two sequences element by element, so the order counts as well as the
            // content.
            int[] expected = Enumerable.Range(1, 44).Except(new[] { 21, 33, 36, 37, 38, 39, 40 }).ToArray();
            Assert.Equal(expected, fetcher.GetSupportedMeters());

            Assert.Equal(MemoryType.CELLS, fetcher.GetMeterMemoryType((int)MeterModel.MIC1000));
            Assert.Equal("PAT-805", fetcher.GetMeterNameFromID((int)MeterModel.PAT805));
            Assert.Equal(MemoryType.TREE, fetcher.GetMeterMemoryType((int)MeterModel.MPI530));
            Assert.Equal(MemoryType.BANKSANDCELLS, fetcher.GetMeterMemoryType((int)MeterModel.MPI502));
            Assert.Equal(10, fetcher.GetMeterBankCount((int)MeterModel.MPI502));
            Assert.Equal(99, fetcher.GetMeterCellCount((int)MeterModel.MPI502));
            Assert.Equal(1, fetcher.GetMeterBankStartNumber((int)MeterModel.MPI502));

            int pqm701 = (int)MeterModel.PQM701;
            Assert.Equal(MemoryType.NOMEMORY, fetcher.GetMeterMemoryType(pqm701));
            Assert.Equal(0, fetcher.GetMeterBankCount(pqm701));
            Assert.Equal(0, fetcher.GetMeterCellCount(pqm701));
            Assert.Equal(-1, fetcher.GetMeterBankStartNumber(pqm701));
            // An id outside the known models gets an empty name rather than an exception.
            Assert.Equal("", fetcher.GetMeterNameFromID(99));
        }

        [Fact]
        public void ResultsSchemaIsTheOneTheOutputValidatesAgainst()
        {
            string schema = new Fetcher().GetResultsXmlSchema();
            XmlSchemaSet schemas = new XmlSchemaSet();
            schemas.Add(XmlSchema.Read(new StringReader(schema), null));
            // The minimal document here, one cell holding one numeric result, must validate.
            // Validate(null) has no handler, so the first schema error throws
            // XmlSchemaValidationException.
            FetcherXmlDocument document = new FetcherXmlDocument("PAT-805", "1");
            document.AddCell(1);
            document.AddResultSet(new TextWithSubscripts("R", "PE"));
            document.AddNumericResult(new TextWithSubscripts("R", "PE"), 0.1f, "Ω", "0.10", "Ω", 1f, 1);
            XmlDocument written = new XmlDocument();
            written.LoadXml(document.OuterXml);
            written.Schemas = schemas;
            written.Validate(null);
            // The root then gets a non-numeric number attribute and an extra bank element in the
            // schema's namespace. The test only requires that validation now throws, not which of
            // the two changes is rejected.
            written.DocumentElement.SetAttribute("number", "x");
            written.DocumentElement.AppendChild(written.CreateElement("bank", "http://www.telbetor.pl/RalnoTia.xsd"));
            Assert.Throws<XmlSchemaValidationException>(() => written.Validate(null));
        }

        [Fact]
        public void AutodetectionRunsToItsEndOnThisMachine()
        {
            // Model 0 with "Auto" searches every port the machine reports.
            FetcherHost host = new FetcherHost().Run(f => f.AutodetectMeter(0, "Auto"));
            Assert.Equal("AutodetectionCompleted", host.Ending);
            // no meter answers here: the ports the machine reports are searched, none holds a meter
            Assert.Empty(host.Ids);
            // Distinct drops repeated reports of one port, and both sides are sorted, so only the
            // set of port names is compared.
            Assert.Equal(SerialPort.GetPortNames().OrderBy(p => p), host.SearchedPorts.Distinct().OrderBy(p => p));

            // searching an MPI-520 scans the drives too, and without a meter drive lists the enumerator's fallback device
            host = new FetcherHost().Run(f => f.AutodetectMeter((int)MeterModel.MPI520, "Auto"));
            Assert.Equal(new[] { (int)MeterModel.MPI520 }, host.Ids);
            Assert.Equal(new[] { "AH0000" }, host.SerialNumbers);
        }

        [Fact]
        public void TreeJobReadsTheMpi530AutodetectionFound()
        {
            // the MPI-530's drive: a mounted file system whose root holds its serial number file (tmpfs /dev/shm here)
            string serialDirectory = Path.Combine("/dev/shm", "Serial");
            // The flag records whether this test made the directory, so the cleanup deletes the
            // directory only in that case and leaves one that already existed.
            bool created = !Directory.Exists(serialDirectory);
            Directory.CreateDirectory(serialDirectory);
            File.WriteAllText(Path.Combine(serialDirectory, "Serial.arch"), "AM1234");
            try
            {
                string root = FileJobsTests.BuildMpi530Folder();
                string xml = Path.GetTempFileName();
                // The search asks for an MPI-520 but must list the drive's serial number. The test
                // uses Contains because the list may also hold other devices.
                FetcherHost host = new FetcherHost().Run(f => f.AutodetectMeter((int)MeterModel.MPI520, "Auto"));
                Assert.Contains("AM1234", host.SerialNumbers);

                // The same host is reused. Run resets its ended event, so Ending and Error come
                // from this job's first ending event.
                host.Run(f => f.FetchTreeToXmlFile((int)MeterModel.MPI530, root, "AM1234", "", xml, "Customer_001"));
                Assert.Equal("FetchCompleted", host.Ending);
                XNamespace ns = "http://www.telbetor.pl/RalnoTia.xsd";
                XElement point = XElement.Load(xml).Descendants(ns + "measurementPoint").Single();
                Assert.Equal("M0001", (string)point.Attribute("name"));
                Assert.Equal("0.50", (string)point.Descendants(ns + "numericResult").First().Element(ns + "value"));

                // A serial number that the drive does not hold must end the job with
                // METERNOTPRESENT.
                host.Run(f => f.FetchTreeToXmlFile((int)MeterModel.MPI530, root, "XX0000", "", xml, "Customer_001"));
                Assert.Equal(ErrorID.METERNOTPRESENT, host.Error);
            }
            finally
            {
                File.Delete(Path.Combine(serialDirectory, "Serial.arch"));
                if (created)
                {
                    Directory.Delete(serialDirectory);
                }
            }
        }

        [Fact]
        public void LaunchersRefuseWhatTheyCheck()
        {
            string xml = Path.GetTempFileName();
            int[] one = new[] { 1 };
            // Three refusals: an unknown model id, the second array longer than the other two, and
            // a source that is neither a port nor an existing file.
            Assert.Equal(ErrorID.INVALIDPARAMETERS, new FetcherHost().Run(f =>
                f.FetchCellsToXmlFile(99, "COM1", "", "", xml, one, one, one, "Memory")).Error);
            Assert.Equal(ErrorID.INVALIDPARAMETERS, new FetcherHost().Run(f =>
                f.FetchCellsToXmlFile((int)MeterModel.PAT805, "COM1", "", "", xml, one, new[] { 1, 2 }, one, "Memory")).Error);
            Assert.Equal(ErrorID.INVALIDPARAMETERS, new FetcherHost().Run(f =>
                f.FetchCellsToXmlFile((int)MeterModel.PAT805, "/no/such/port/or/file", "", "", xml, one, one, one, "Memory")).Error);

            // a second job while one runs
            string dump = FileJobsTests.BuildPat80xDump(Enumerable.Repeat(FileJobsTests.Pat80xCell(0xE0, 0, 0, null), 99).ToArray());
            FetcherHost host = new FetcherHost();
            // The progress handler launches a second job while the first still runs. The assertion
            // expects the first ending the host records to carry THREADERROR.
            host.Fetcher.FetchProgress += p => host.Fetcher.FetchDefaultSettingsToXmlFile((int)MeterModel.PAT805, xml);
            host.Run(f => f.FetchCellsToXmlFile((int)MeterModel.PAT805, dump, "", "", xml, one, one, new[] { 99 }, "Memory"));
            Assert.Equal(ErrorID.THREADERROR, host.Error);
        }

        [Fact]
        public void CancelEndsARunningJob()
        {
            string dump = FileJobsTests.BuildPat80xDump(Enumerable.Repeat(FileJobsTests.Pat80xCell(0xE0, 0, 0, null), 99).ToArray());
            FetcherHost host = new FetcherHost();
            // The cancel is requested from inside the running job, at its first progress report.
            host.Fetcher.FetchProgress += p => host.Fetcher.CancelBackgroundWork();
            int[] one = new[] { 1 };
            host.Run(f => f.FetchCellsToXmlFile((int)MeterModel.PAT805, dump, "", "", Path.GetTempFileName(), one, one, new[] { 99 }, "Memory"));
            Assert.Equal(ErrorID.CANCELEDBYUSER, host.Error);
        }
    }
}
