/*
 * Declares a public reader, hidden from COM, that builds XML result sets from results flags, paths
 * and a file.
 */
using Telbetor.Common.FileSystem;
using System;

namespace Telbetor.Memory.Fullwypas.ArchiveReadersTreeMemory
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IArchiveReader
    {
        ResultsXmlModel.ResultsSet[] GetResultsSetsXmlModel(Byte resultsFlags, String[] paths, IFile file);
    }
}
