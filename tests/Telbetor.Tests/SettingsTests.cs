using System;
using System.Collections.Generic;
using System.IO;
using Telbetor.Settings;
using Telbetor.Settings.PAT80X;
using Telbetor.Settings.PAT80X.AutoTest;
using Telbetor.Settings.PAT80X.Manual;
using Telbetor.Settings.PAT80X.MeterConfig;
using Telbetor.Settings.PAT80X.PrinterConfig;
using Telbetor.Settings.SettingsXmlModel;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// PAT-80x settings: default settings to XML and back (J6, J16), store and fetch over the page commands (J7, J5).
    /// </summary>
    public class SettingsTests
    {
        private static string Generate(ITreeNode settings)
        {
            SettingXmlDocument document = new SettingXmlDocument("PAT-805");
            SettingsXmlGeneratorPAT80X.GenerateSettings_PAT80X(document, settings);
            string path = Path.GetTempFileName();
            document.Save(path);
            return path;
        }

        // as the Fetcher's StoreSettings(device, query, port) builds the tree to store
        private static ITreeNode Parse(string path)
        {
            SettingSet printer, meter;
            SettingClass manual;
            SettingSequenceSet autotest;
            SettingsXmlParserPAT80X.ParseSettingsFromXmlFile(path, out printer, out meter, out manual, out autotest);
            return new TreeNode(new ITreeNode[] { SettingXmlModelToPAT80XPrinterConfigConverter.Convert(printer),
                SettingXmlModelToPAT80XMeterConfigConverter.Convert(meter), SettingXmlModelToPAT80XManualConverter.Convert(manual),
                SettingXmlModelToPAT80XAutoTestConverter.Convert(autotest) }, "Meter settings");
        }

        [Fact]
        public void DefaultSettingsValidateAndParseBack()
        {
            string path = Generate(null);
            Assert.True(SettingXmlDocument.ValidateXmlFile(path));
            string xml = File.ReadAllText(path);
            Assert.Contains("<setting name=\"RISO Unom\" value=\"500 V\" />", xml);
            Assert.Contains("<setting name=\"Limit\" value=\"0.30\" unit=\"Ω\" />", xml);
            Assert.Equal(xml, File.ReadAllText(Generate(Parse(path))));

            // a settings file without the PAT-80x groups is valid but not read; a results file is not valid
            string empty = Path.GetTempFileName();
            new SettingXmlDocument("MPI-530").Save(empty);
            Assert.True(SettingXmlDocument.ValidateXmlFile(empty));
            Assert.Equal(ErrorID.FILEERROR, Assert.Throws<FetchException>(() => Parse(empty)).Error);
            new FetcherXmlDocument("PAT-805", "AB1234").Save(empty);
            Assert.False(SettingXmlDocument.ValidateXmlFile(empty));
        }

        [Fact]
        public void StoredSettingsAreFetchedBack()
        {
            Dictionary<int, byte[]> pages = new Dictionary<int, byte[]>();
            byte ack = 6;
            Query.SimpleQueryDelegate query = (port, bytes, replyBytesExpected, checkAndTrimCRC) =>
            {
                byte[] command = Crc.CheckAndTrim(bytes, 0, bytes.Length);
                int page = command[1] | command[2] << 8;
                if (command[0] == 0x57)
                {
                    pages[page] = command[3..];
                    return new byte[] { ack };
                }
                Assert.Equal(new[] { 258 }, replyBytesExpected);
                return pages[page];
            };
            string path = Generate(null);
            File.WriteAllText(path, File.ReadAllText(path).Replace("\"500 V\"", "\"250 V\"").Replace("\"0.30\"", "\"0.25\""));

            Assert.True(new SettingStorerPAT80X(null, query, new DeviceID()).StoreSettings(Parse(path)));
            Assert.Equal(new[] { 4, 5, 6, 7 }, new SortedSet<int>(pages.Keys));
            Assert.Equal(256, pages[7].Length);
            string fetched = Generate(new SettingFetcherPAT80X(null, query, new DeviceID()).FetchSettings());
            Assert.Contains("\"250 V\"", File.ReadAllText(fetched));
            Assert.Equal(File.ReadAllText(path), File.ReadAllText(fetched));

            ack = 0x15;
            Assert.Equal(ErrorID.COMMUNICATIONERROR,
                Assert.Throws<FetchException>(() => new SettingStorerPAT80X(null, query, new DeviceID()).StoreSettings(Parse(path))).Error);
        }
    }
}
