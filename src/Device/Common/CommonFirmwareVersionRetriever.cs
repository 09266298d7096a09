/*
 * Sends a fixed firmware-version command to the device through a query delegate and turns the
 * reply bytes into a string. The constructors only store the port, the delegate, the command, the
 * expected reply length and an optional reply layout. RetrieveFirmwareVersion does all of the work
 * on each call. When a layout was given, it cuts a trimmed slice out of the reply; otherwise it
 * returns the whole reply. When the delegate yields null, the result is an empty string.
 */
using System;
using System.Text;
using System.IO;

namespace Telbetor.Device.Common {
    class CommonFirmwareVersionRetriever : IFirmwareVersionRetriever {

        protected ISerialPort m_SerialPort;

        protected Query.SimpleQueryDelegate m_Query;

        protected byte[] m_ReadFirmwareVersionCommand;

        protected int m_ReplyBytesExpected;

        protected VersionReplyFormat m_VersionReplyFormat;

        public CommonFirmwareVersionRetriever(
            ISerialPort serialPort,
            Query.SimpleQueryDelegate query,
            byte[] readFirmwareVersionCommand,
            int replyBytesExpected) {

            m_SerialPort = serialPort;
            m_Query = query;
            m_ReadFirmwareVersionCommand = readFirmwareVersionCommand;
            m_ReplyBytesExpected = replyBytesExpected;
        }

        /// <summary>
        /// Retriever that returns only the software version of the reply, cut out as <paramref name="versionReplyFormat"/> lays it out.
        /// </summary>
        public CommonFirmwareVersionRetriever(
            ISerialPort serialPort,
            Query.SimpleQueryDelegate query,
            byte[] readFirmwareVersionCommand,
            int replyBytesExpected,
            VersionReplyFormat versionReplyFormat)
            : this(serialPort, query, readFirmwareVersionCommand, replyBytesExpected) {

            // Only this constructor sets the layout; the four-argument one leaves it null, so the
            // whole reply is returned.
            m_VersionReplyFormat = versionReplyFormat;
        }

        #region IFirmwareVersionRetriever Members

        /// <inheritdoc/>
        public virtual string RetrieveFirmwareVersion() {

            string firmwareVersion = String.Empty;
            
            // The single expected reply length is handed over as a one-element array.
            byte[] data = m_Query(m_SerialPort, m_ReadFirmwareVersionCommand, new int[] { m_ReplyBytesExpected }, true);

            if (null != data) {
                MemoryStream ms = new MemoryStream(data);
                BinaryReader br = new BinaryReader(ms, Encoding.ASCII);

                // Reading as many ASCII chars as there are bytes maps each reply byte to one
                // character.
                firmwareVersion = new string(br.ReadChars(data.Length));

                // The slice is taken by offset and length, then trimmed; for example, the reply
                // "AB 1.2 XY" with offset 2 and length 5 gives " 1.2 ", which is trimmed to "1.2".
                // Substring throws if offset plus length runs past the end of the reply.
                if (null != m_VersionReplyFormat) {
                    firmwareVersion = firmwareVersion.Substring(m_VersionReplyFormat.SoftwareVersionStringOffset,
                        m_VersionReplyFormat.SoftwareVersionStringLength).Trim();
                }
            }

            return firmwareVersion;
        }

        #endregion
    }

}
