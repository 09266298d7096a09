/*
 * Declares one operation that generates the results of a single bank cell on a device into a
 * fetcher XML document.
 */
using Telbetor.Device;
using System.Diagnostics.Contracts;

namespace Telbetor
{
    internal interface ICellResultsGenerator
    {
        void GenerateCellResults(int bankNumber, int cellNumber, int totalCellsToFetchCount, DeviceID device, FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory);
    }
}
