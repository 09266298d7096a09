/*
 * Extends the data fetcher contract to read the results tree memory and a client chosen by a
 * string path.
 */
using System;
using Telbetor;
using Telbetor.Memory.Tree.ResultsXmlModel;

namespace Telbetor.Memory.Tree
{
    internal interface IResultsTreeMemoryFetcher : IDataFetcher
    {
        ResultsTreeMemory FetchResultsTreeMemory();
        ResultsClient FetchResultsClient(String path);
    }
}
