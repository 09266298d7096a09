/*
 * Firmware version retriever that needs no device access and always reports the fixed text
 * "unknown".
 */
using Telbetor.Memory.Common;

namespace Telbetor.Device.Common
{
    class UnknownFirmwareVersionRetriever : IFirmwareVersionRetriever
    {
        public string RetrieveFirmwareVersion()
        {
            return "unknown";
        }
    }
}
