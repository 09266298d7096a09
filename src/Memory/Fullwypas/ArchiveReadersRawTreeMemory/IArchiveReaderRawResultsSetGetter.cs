/*
 * Declares conversion of raw results bytes, with a disc path and a raw source, into XML result
 * sets.
 */
using Telbetor.Common.FileSystem;
using System;

namespace Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory
{
    internal interface IArchiveReaderRawResultsSetGetter
    {
        ResultsXmlModel.ResultsSet[] GetResultsSetsXmlModel(byte[] resultsData, string discPath, IRaw raw);
    }
}
