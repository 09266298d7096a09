using System.IO;
using System.Xml;
using System.Xml.Schema;
using Telbetor.Settings;
using Telbetor.Tests.Stubs;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// PAT-80x settings: default settings and the settings schema through the public Fetcher;
    /// fetch and store through the Fetcher's own GenerateSettings/StoreSettings on the meter stand-in.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void DefaultSettingsFileValidatesAgainstTheSettingsSchema()
        {
            string path = Path.GetTempFileName();
            // Model 34 must produce PAT-800 defaults that include RISO Unom 500 V and a Limit of
            // 0.30 Ω.
            Assert.Equal("FetchCompleted", new FetcherHost().Run(f => f.FetchDefaultSettingsToXmlFile(34, path)).Ending);
            Assert.True(SettingXmlDocument.ValidateXmlFile(path));
            string xml = File.ReadAllText(path);
            Assert.Contains("model=\"PAT-800\"", xml);
            Assert.Contains("<setting name=\"RISO Unom\" value=\"500 V\" />", xml);
            Assert.Contains("<setting name=\"Limit\" value=\"0.30\" unit=\"Ω\" />", xml);

            XmlDocument document = new XmlDocument();
            document.Load(path);
            document.Schemas.Add(XmlSchema.Read(new StringReader(new Fetcher().GetSettingsXmlSchema()), null));
            // Validate with a null handler throws on the first schema error, so reaching the next
            // line is the check.
            document.Validate(null);

            // a meter GenerateSettings does not serve: the file holds just the meter
            Assert.Equal("FetchCompleted", new FetcherHost().Run(f => f.FetchDefaultSettingsToXmlFile(18, path)).Ending);
            XmlDocument other = new XmlDocument();
            other.Load(path);
            Assert.Equal("MPI-520", other.DocumentElement.GetAttribute("model"));
            Assert.False(other.DocumentElement.HasChildNodes);
        }

        [Fact]
        public void SettingsStoredInTheMeterAreFetchedBack()
        {
            MeterStandIn meter = new MeterStandIn(false);
            SerialJob job = new SerialJob(MeterModel.PAT805, meter);
            string defaults = Path.GetTempFileName();
            new FetcherHost().Run(f => f.FetchDefaultSettingsToXmlFile(35, defaults));
            string edited = Path.GetTempFileName();
            // Only two values change, 500 V to 250 V and 0.30 to 0.25, so the round trip below
            // shows whether those edits survive the meter.
            File.WriteAllText(edited, File.ReadAllText(defaults).Replace("\"500 V\"", "\"250 V\"").Replace("\"0.30\"", "\"0.25\""));

            job.Set("m_XmlFilePath", edited);
            job.Call("StoreSettings", job.Device, job.Query, meter);
            Assert.Equal(2, meter.GetPage(5)[2]);

            job.Set("m_SettingXmlDocument", new SettingXmlDocument("PAT-805"));
            job.Call("GenerateSettings", job.Device, job.Query, meter);
            string fetched = Path.GetTempFileName();
            job.Get<SettingXmlDocument>("m_SettingXmlDocument").Save(fetched);
            // Whole-text equality: GenerateSettings must rebuild the edited file exactly.
            Assert.Equal(File.ReadAllText(edited), File.ReadAllText(fetched));

            // a settings file the parser cannot read is refused
            string empty = Path.GetTempFileName();
            new SettingXmlDocument("PAT-805").Save(empty);
            job.Set("m_XmlFilePath", empty);
            // A file holding only the model makes StoreSettings throw FetchException with
            // FILEERROR.
            Assert.Equal(ErrorID.FILEERROR, Assert.Throws<FetchException>(() => job.Call("StoreSettings", job.Device, job.Query, meter)).Error);

            // through the public Fetcher a store ends in StoreError: the port cannot open here
            foreach (string port in System.IO.Ports.SerialPort.GetPortNames())
            {
                // Runs once per port the system lists; with no ports listed, this check does not
                // run.
                FetcherHost host = new FetcherHost().Run(f => f.StoreSettingsInMeter(35, port, "", "", edited));
                Assert.Equal(("StoreError", ErrorID.COMMUNICATIONERROR), (host.Ending, host.Error.Value));
            }
        }
    }
}
