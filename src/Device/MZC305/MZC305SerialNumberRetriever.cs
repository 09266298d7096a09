/*
 * Reads the MZC305 serial number with two 0x6F requests whose addresses are four apart. It joins
 * the ASCII text of both replies into one string, which stays empty if both reads return nothing.
 */
using System.Text;
using Telbetor.Common.Serial;

namespace Telbetor.Device.MZC305
{
    class MZC305SerialNumberRetriever : ISerialNumberRetreiver
    {
        /// <summary>
        /// Последовательный порт.
        /// </summary>
        protected ISerialPort m_SerialPort;

        /// <summary>
        /// Простой запрос.
        /// </summary>
        protected Query.SimpleQueryDelegate m_Query;

        /// <summary>
        /// Конструктор SerialNumberRetriever
        /// </summary>
        /// <param name="serialPort">ISerialPort</param>
        /// <param name="query">Simple query</param>
        public MZC305SerialNumberRetriever(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        /// <summary>
        /// Получение серийного номера.
        /// </summary>
        /// <returns>Серийный номер</returns>
        public string RetrieveSerialNumber()
        {
            string serialNumber = string.Empty;

            // The table is indexed by the numeric value of DeviceTypeID.DEV_MZC305 itself, with no
            // minus-one step.
            int addr = MeterParams.SerialNumberAddresses[(int)DeviceTypeID.DEV_MZC305];
            byte[] serialNumberPart1 = m_Query(m_SerialPort, Crc.Add(new byte[] { 0x6F, (byte)(addr & 0xFF), (byte)(addr >> 8) }), new int[] { 6 }, true);
            // The second read starts four bytes later, with the address sent low byte first. For
            // example, base 0x0100 sends 0x6F 0x00 0x01 and then 0x6F 0x04 0x01.
            addr += 4;
            byte[] serialNumberPart2 = m_Query(m_SerialPort, Crc.Add(new byte[] { 0x6F, (byte)(addr & 0xFF), (byte)(addr >> 8) }), new int[] { 6 }, true);
            // Each part is optional. A null or empty first reply leaves only the two characters
            // from the second, and an empty second reply leaves the first part alone.
            if (serialNumberPart1 != null && serialNumberPart1.Length > 0)
                serialNumber = Encoding.ASCII.GetString(serialNumberPart1);
            // Only the first two bytes of the second reply are appended, so a non-empty second
            // reply must hold at least two bytes.
            if (serialNumberPart2 != null && serialNumberPart2.Length > 0)
                serialNumber += Encoding.ASCII.GetString(serialNumberPart2, 0, 2);

            return serialNumber;
        }
    }
}
