/*
 * Snapshot decodes exactly as Record does and passes its snapshot number as the record number.
 */
using System.Management;
using Telbetor.Common;
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Logging.Fullwypas.MPI530
{
    internal class Snapshot : Record
    {
        public Snapshot(byte[] data, ushort snapshotNumber) : base(data, snapshotNumber)
        {
        }
    }
}
