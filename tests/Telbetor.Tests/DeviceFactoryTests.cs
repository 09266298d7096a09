using System;
using System.Collections.Generic;
using System.Linq;
using Telbetor.Device;
using Telbetor.Tests.Stubs;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// The device layer: which factory family DeviceSuperFactory hands each supported meter.
    /// </summary>
    public class DeviceFactoryTests
    {
        [Fact]
        public void EachSupportedMeterGetsTheFactoryFamilyItsCodeNames()
        {
            // A supported model missing from this map is expected to get a null factory, so adding
            // a new serial meter means adding its entry here.
            Dictionary<MeterModel, string> serial = new Dictionary<MeterModel, string>
            {
                { MeterModel.MIC30, "MIC30Factory" }, { MeterModel.MIC2510, "MIC2510Factory" },
                { MeterModel.MPI502, "MPI502Factory" }, { MeterModel.MZC304, "MPI502Factory" }, { MeterModel.MPI505, "MPI505Factory" },
                { MeterModel.MPI510, "MPI51XFactory" }, { MeterModel.MPI511, "MPI51XFactory" }, { MeterModel.MPI508, "MPI51XFactory" },
                { MeterModel.MPI520, "MPI520Factory" }, { MeterModel.MPI525, "MPI525Factory" }, { MeterModel.MRP201, "MRP201Factory" },
                { MeterModel.MRU21, "MRU21Factory" }, { MeterModel.MRU200, "MRUXX0Factory" }, { MeterModel.MRU120, "MRUXX0Factory" },
                { MeterModel.MZC305, "MZC305Factory" }, { MeterModel.MZC306, "MZC305Factory" },
                { MeterModel.PAT800, "PAT80XFromSerialFactory" }, { MeterModel.PAT805, "PAT80XFromSerialFactory" }
            };
            MeterStandIn port = new MeterStandIn(false);
            foreach (int id in new Fetcher().GetSupportedMeters())
            {
                MeterModel model = (MeterModel)id;
                // The two delegates return null and do nothing; the test never calls them and
                // inspects only what CreateDeviceFactory returns.
                IDeviceFactory factory = DeviceSuperFactory.CreateDeviceFactory(model, port, (p, q, r, c) => null, (p, q, r, s) => { });
                // the models the Fetcher reads itself get no factory
                Assert.Equal(serial.ContainsKey(model) ? serial[model] : null, factory == null ? null : factory.GetType().Name);
            }

            // from a path: the MPI-530's folder copy or its drives, the PAT-80x dump
            Assert.Equal("MPI530FromWindowsFileSystemFactory", DeviceSuperFactory.CreateDeviceFactory(MeterModel.MPI530,
                DeviceID.ConnectionType.SDSFILE, "/tmp", p => true).GetType().Name);
            Assert.Equal("MPI530FromUSBMassStorageFactory", DeviceSuperFactory.CreateDeviceFactory(MeterModel.MPI530,
                DeviceID.ConnectionType.SDSDEVICE, "E", p => true).GetType().Name);
            Assert.Equal("PAT80XFromFileFactory", DeviceSuperFactory.CreateDeviceFactory(MeterModel.PAT805,
                DeviceID.ConnectionType.SDSFILE, "/tmp/dump", p => true).GetType().Name);
            // A path is no source for an MPI-502, so the path overload returns null rather than a
            // factory.
            Assert.Null(DeviceSuperFactory.CreateDeviceFactory(MeterModel.MPI502, DeviceID.ConnectionType.SDSFILE, "/tmp", p => true));
        }
    }
}
