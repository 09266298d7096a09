/*
 * Reads the MIC2510 serial number over a serial port. It sends a CRC-protected 'R' read command
 * and takes six ASCII characters from the reply at an offset from
 * MeterParams.SerialNumberAddresses.
 */
using System.IO.Ports;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Common.FileSystem.SDS;
using static Telbetor.Common.Progress;

namespace Telbetor.Device.MIC2510
{
    class MIC2510SerialNumberRetriever : ISerialNumberRetreiver
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        public MIC2510SerialNumberRetriever(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        public string RetrieveSerialNumber()
        {
            string serialNumber = string.Empty;
            byte commandCode = 1;
            // The offset comes from entry 22 of the table. The reply must hold at least that
            // offset plus 6 bytes, or GetString throws ArgumentOutOfRangeException.
            int startIndex = MeterParams.SerialNumberAddresses[22];
            int serialNumberLength = 6;
            byte[] command = Crc.Add(new byte[] { (byte)'R', commandCode, 0 });
            // The query is given 266 as the expected reply length. A null or empty reply leaves
            // the result as the empty string, not null.
            byte[] serialNumberReceived = m_Query(m_SerialPort,
                                                  command,
                                                  new int[] { 266 },
                                                  true);
            if ((serialNumberReceived != null) && (serialNumberReceived.Length > 0))
            {
                serialNumber = System.Text.Encoding.ASCII.GetString(serialNumberReceived, startIndex, serialNumberLength);
            }

            return serialNumber;
        }
    }
}
