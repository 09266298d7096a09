using System.Text;

namespace Telbetor.Device.MIC50XX
{
    /// <summary>
    /// Сериал считывается с помощью следующих запросов :
    /// - Msik/Msikp/Msikd/Mikkz : { 0x52 <i>addr</i>       }
    /// - Msikd/Mikkz :            { 0x52 <i>addr</i> <i>a5/a7</i> } <i>Дополнительный для этих моделей</i>
    /// </summary>
    class MIC50XXSerialNumberRetriever : ISerialNumberRetreiver
    {
        private int m_MeterModel;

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
        public MIC50XXSerialNumberRetriever(ISerialPort serialPort, Query.SimpleQueryDelegate query, int meterModel)
        {
            m_SerialPort = serialPort;
            m_Query = query;

            m_MeterModel = meterModel;
        }

        /// <summary>
        /// Получение серийного номера.
        /// </summary>
        /// <returns>Серийный номер</returns>
        public string RetrieveSerialNumber()
        {
            string serialNumber = string.Empty;

            // Сегмент 0x00, тип 0 - КИП
            byte segmentTypeByte = 0x00;
            // The model is one-based here too, so model 1 uses SerialNumberAddresses[0]. The value
            // is only an offset into the reply; the request itself always asks for segment 0x00.
            int serialNumberAddr = MeterParams.SerialNumberAddresses[m_MeterModel - 1];
            int serialNumberSize = 6;

            // Запрос типа: { 0x52 <i>addr</i> }
            byte[] replyArray = m_Query(m_SerialPort, Crc.Add(new byte[] { 0x52, segmentTypeByte, 0x00 }), new int[] { 266 }, true);

            if (replyArray != null && replyArray.Length > 0)
            {
                // Reads six ASCII bytes starting at the offset; offset 10 gives bytes 10..15. A
                // reply shorter than offset + 6 makes GetString throw. A null or empty reply
                // leaves the empty string.
                serialNumber = Encoding.ASCII.GetString(replyArray, serialNumberAddr, serialNumberSize);
            }

            return serialNumber;
        }
    }
}
