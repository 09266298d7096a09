/*
 * Extends the data fetcher contract with reads of the whole logger memory and of one registration
 * between two record numbers.
 */
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Logging
{
    internal interface IRegistrationFetcher : IDataFetcher
    {
        ResultsLoggerMemory FetchLoggerMemory();
        ResultsRegistration FetchRegistration(int registrationNumber, int recordNumberFrom, int recordNumberTo);
    }
}
