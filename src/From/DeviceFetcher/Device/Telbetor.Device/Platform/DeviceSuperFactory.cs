using Telbetor.Device.Common;


using static Telbetor.Common.Progress;
using Telbetor.Common;

namespace Telbetor.Device
{
    class DeviceSuperFactory
    {
        public static IDeviceFactory CreateDeviceFactory(DeviceID.MeterModel ID, ISerialPort serialPort, Query.SimpleQueryDelegate query, QueryWithProgress.QueryDelegateWithProgress queryWithProgress)
        {
            switch (ID)
            {
                case DeviceID.MeterModel.MIC30:
                    return new MIC30.MIC30Factory(serialPort, query);
                case DeviceID.MeterModel.MIC2510:
                    return new MIC2510.MIC2510Factory(serialPort, query);
                case DeviceID.MeterModel.MPI502:
                case DeviceID.MeterModel.MZC304:
                    return new MPI502.MPI502Factory(serialPort, query);
                case DeviceID.MeterModel.MPI505:
                    return new MPI505.MPI505Factory(serialPort, query);
                case DeviceID.MeterModel.MPI510:
                case DeviceID.MeterModel.MPI511:
                case DeviceID.MeterModel.MPI508:
                    return new MPI51X.MPI51XFactory(serialPort, query);
                case DeviceID.MeterModel.MPI520:
                    return new Fullwypas.MPI520.MPI520Factory(serialPort, query, queryWithProgress);
                case DeviceID.MeterModel.MPI525:
                    return new Fullwypas.MPI525.MPI525Factory(serialPort, query, queryWithProgress);
                case DeviceID.MeterModel.MRP201:
                    return new MRP201.MRP201Factory(serialPort, query);
                case DeviceID.MeterModel.MRU21:
                    return new MRU21.MRU21Factory(serialPort, query);
                case DeviceID.MeterModel.MRU200:
                case DeviceID.MeterModel.MRU120:
                    return new Fullwypas.MRUXX0.MRUXX0Factory(serialPort, query, queryWithProgress);
                case DeviceID.MeterModel.MZC305:
                case DeviceID.MeterModel.MZC306:
                    return new MZC305.MZC305Factory(serialPort, query);
                case DeviceID.MeterModel.PAT800:
                case DeviceID.MeterModel.PAT805:
                    return new PAT80X.PAT80XFromSerialFactory(serialPort, query);
                default:
                    return null;
            }
        }

        public static IDeviceFactory CreateDeviceFactory(DeviceID.MeterModel ID, DeviceID.ConnectionType connection, string path, ProgressCallback progressUpdater)
        {
            switch (ID)
            {
                //FileSystem: nazwa pliku
                //USB Mass Storage: nazwa napędu
                case DeviceID.MeterModel.MPI530:
                    if (connection == Device.DeviceID.ConnectionType.USB)
                    {
                        return new Fullwypas.MPI530.MPI530FromUSBMassStorageFactory(path, progressUpdater);
                    }
                    else
                    {
                        return new Fullwypas.MPI530.MPI530FromWindowsFileSystemFactory(path, progressUpdater);
                    }
                case DeviceID.MeterModel.PAT800:
                case DeviceID.MeterModel.PAT805:
                    return new PAT80X.PAT80XFromFileFactory(path);
                default:
                    return null;
            }
        }
    }
}
