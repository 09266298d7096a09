/*
 * Declares a factory giving a data fetcher per memory type, plus serial number and firmware
 * version retrievers.
 */
using Telbetor;

namespace Telbetor.Device
{
    internal interface IDeviceFactory
    {
        IDataFetcher GetDataFetcher(MemoryType memoryType);
        ISerialNumberRetreiver GetSerialNumberRetriever();
        IFirmwareVersionRetriever GetFirmwareVersionRetriever();
    }
}
