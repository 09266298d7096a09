/*
 * Uses the base retriever's whole ASCII reply, since no layout is passed, and strips a fixed
 * seven-character prefix from it.
 */
using System.Collections.Generic;
using Telbetor.Device.Common;

namespace Telbetor.Device.Fullwypas {
    class FullwypasFirmwareVersionRetriever : CommonFirmwareVersionRetriever {

        public FullwypasFirmwareVersionRetriever(
            ISerialPort serialPort,
            Query.SimpleQueryDelegate query,
            byte[] readFirmwareVersionCommand,
            int replyBytesExpected)
            : base(serialPort, query, readFirmwareVersionCommand, replyBytesExpected){
        
        }

        /// <inheritdoc/>
        public override string RetrieveFirmwareVersion() {
            int numberOfCharsToRemove = 7;

            string firmwareVersion = base.RetrieveFirmwareVersion();

            // Replies of seven characters or fewer come back unchanged. For example, the
            // ten-character "ABCDEFG1.2" becomes "1.2".
            if (null != firmwareVersion && firmwareVersion.Length > numberOfCharsToRemove) {
                firmwareVersion = firmwareVersion.Remove(0, numberOfCharsToRemove);
            }

            return firmwareVersion;
        }
    }

}
