/*
 * Gets the firmware version through the shared retriever and cuts a fixed-length prefix from the
 * reply, returning the rest.
 */
namespace Telbetor.Device.Common
{
    internal class PAT80XFirmwareVersionRetriever : CommonFirmwareVersionRetriever
    {
        public PAT80XFirmwareVersionRetriever(ISerialPort serialPort, Query.SimpleQueryDelegate query, byte[] readFirmwareVersionCommand, int replyBytesExpected)
            : base(serialPort, query, readFirmwareVersionCommand, replyBytesExpected)
        {
        }

        public override string RetrieveFirmwareVersion()
        {
            int WORDS_TO_REMOVE_COUNT = "PAT-805  V".Length;
            string fwVersion = base.RetrieveFirmwareVersion();
            // Only the prefix length, 10, is used; the characters are not compared. A null reply,
            // or one of 10 characters or fewer, comes back unchanged.
            if (fwVersion != null && fwVersion.Length > WORDS_TO_REMOVE_COUNT)
            {
                fwVersion = fwVersion.Remove(0, WORDS_TO_REMOVE_COUNT);
            }
            return fwVersion;
        }
    }
}
