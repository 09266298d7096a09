/*
 * Wraps the common serial firmware version query for MPI530 meters and throws FetchException with
 * FIRMWAREUPGRADEREQUIRED when the reply is below MPI530Constraints.MinimalFirmwareVersion.
 */
using System;
using static Telbetor.Common.Progress;
using Telbetor.Device.Common;

namespace Telbetor.Device.Fullwypas.MPI530
{
    class MPI530COMFirmwareVersionRetriever : CommonFirmwareVersionRetriever
    {
        public MPI530COMFirmwareVersionRetriever(ISerialPort serialPort, Query.SimpleQueryDelegate query, byte[] readFirmwareVersionCommand, int replyBytesExpected, VersionReplyFormat format)
            : base(serialPort, query, readFirmwareVersionCommand, replyBytesExpected, format)
        {
        }

        public override string RetrieveFirmwareVersion()
        {
            string firmwareVersion = base.RetrieveFirmwareVersion();

            // Compares the versions as text, so "1.06" throws and "1.07" passes. A null version
            // sorts before any string and also throws.
            if (String.Compare(firmwareVersion, MPI530Constraints.MinimalFirmwareVersion) < 0)
            {
                throw new FetchException(ErrorID.FIRMWAREUPGRADEREQUIRED);
            }

            return firmwareVersion;
        }
    }
}
