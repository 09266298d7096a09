/*
 * Maps a meter model to the factory that builds its data access objects. One overload is for
 * meters reached over a serial port and the other for data read from a path. Both return null for
 * any model they do not list, so callers must check the result before use.
 */
using Telbetor.Device.Common;


using static Telbetor.Common.Progress;
using Telbetor.Common;

namespace Telbetor.Device
{
    class DeviceSuperFactory
    {
        /// <summary>
        /// Several models share a factory; for example, MPI510, MPI511 and MPI508 all get an
        /// MPI51XFactory. Only the Fullwypas factories, for MPI520, MPI525, MRU200 and MRU120,
        /// receive queryWithProgress; the other branches do not pass it on.
        /// </summary>
        public static IDeviceFactory CreateDeviceFactory(MeterModel ID, ISerialPort serialPort, Query.SimpleQueryDelegate query, QueryWithProgress.QueryDelegateWithProgress queryWithProgress)
        {
            switch (ID)
            {
                case MeterModel.MIC30:
                    return new MIC30.MIC30Factory(serialPort, query);
                case MeterModel.MIC2510:
                    return new MIC2510.MIC2510Factory(serialPort, query);
                case MeterModel.MPI502:
                case MeterModel.MZC304:
                    return new MPI502.MPI502Factory(serialPort, query);
                case MeterModel.MPI505:
                    return new MPI505.MPI505Factory(serialPort, query);
                case MeterModel.MPI510:
                case MeterModel.MPI511:
                case MeterModel.MPI508:
                    return new MPI51X.MPI51XFactory(serialPort, query);
                case MeterModel.MPI520:
                    return new Fullwypas.MPI520.MPI520Factory(serialPort, query, queryWithProgress);
                case MeterModel.MPI525:
                    return new Fullwypas.MPI525.MPI525Factory(serialPort, query, queryWithProgress);
                case MeterModel.MRP201:
                    return new MRP201.MRP201Factory(serialPort, query);
                case MeterModel.MRU21:
                    return new MRU21.MRU21Factory(serialPort, query);
                case MeterModel.MRU200:
                case MeterModel.MRU120:
                    return new Fullwypas.MRUXX0.MRUXX0Factory(serialPort, query, queryWithProgress);
                case MeterModel.MZC305:
                case MeterModel.MZC306:
                    return new MZC305.MZC305Factory(serialPort, query);
                case MeterModel.PAT800:
                case MeterModel.PAT805:
                    return new PAT80X.PAT80XFromSerialFactory(serialPort, query);
                default:
                    return null;
            }
        }

        /// <summary>
        /// PAT800 and PAT805 appear in both overloads, so whether their factory uses the serial
        /// port or a file depends only on which overload the caller picks.
        /// </summary>
        public static IDeviceFactory CreateDeviceFactory(MeterModel ID, DeviceID.ConnectionType connection, string path, ProgressCallback progressUpdater)
        {
            switch (ID)
            {
                //FileSystem: nazwa pliku
                //USB Mass Storage: nazwa napędu
                case MeterModel.MPI530:
                    // For MPI530 the connection type alone chooses the reader: SDSDEVICE selects
                    // USB mass storage, and any other value selects the Windows file system.
                    if (connection == DeviceID.ConnectionType.SDSDEVICE)
                    {
                        return new Fullwypas.MPI530.MPI530FromUSBMassStorageFactory(path, progressUpdater);
                    }
                    else
                    {
                        return new Fullwypas.MPI530.MPI530FromWindowsFileSystemFactory(path, progressUpdater);
                    }
                case MeterModel.PAT800:
                case MeterModel.PAT805:
                    // This factory receives only the path; progressUpdater is not passed on.
                    return new PAT80X.PAT80XFromFileFactory(path);
                default:
                    return null;
            }
        }
    }
}
