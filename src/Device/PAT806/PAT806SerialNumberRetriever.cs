using System.Text;
using System.IO;
using Telbetor.Memory.PAT806;

namespace Telbetor.Device.PAT806
{
    class PAT806COMSerialNumberRetriever : ISerialNumberRetreiver
    {
        #region Privat Fields

        /// <summary>
        /// The page read asks for this size plus 2, which is 258 bytes.
        /// </summary>
        protected const int m_PageSize = 256;
        /// <summary>
        /// Последовательный порт.
        /// </summary>
        protected ISerialPort m_SerialPort;

        /// <summary>
        /// Простой запрос.
        /// </summary>
        protected Query.SimpleQueryDelegate m_Query;

        /// <summary>
        /// Слово состояния.
        /// </summary>
        protected byte SW = 0x02;

        #endregion


        /// <summary>
        /// Конструктор SerialNumberRetriever
        /// </summary>
        /// <param name="serialPort">ISerialPort</param>
        /// <param name="query">Simple query</param>
        public PAT806COMSerialNumberRetriever(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        /// <summary>
        /// Получение серийного номера.
        /// По правилам структуры страницы памяти
        /// познакомтесь в двоичным дампом прибора.
        /// </summary>
        /// <returns>Серийный номер</returns>
        public string RetrieveSerialNumber()
        {
            // Initialize the serialnumber to an empty string
            string serialNumber = string.Empty;

            // 3rd page is the service page with serialnumber and hardware info!
            byte[] pageArray = ReadPage(0x03);

            if (pageArray != null)
            {
                // The serial is the first six ASCII bytes of the page. Byte 6 is skipped and byte
                // 7 holds the status word. A reply shorter than eight bytes throws on the index.
                serialNumber = Encoding.ASCII.GetString(pageArray, 0, 6);
                byte switchWordCOM = pageArray[7];
                // If byte 7 differs from SW (0x02), a FetchException is thrown and the decoded
                // serial is discarded. A null page skips this check and returns the empty string.
                if (switchWordCOM != SW)
                {
                    throw new FetchException(ErrorID.ERRORFILESTRUCTURE);
                }
            }
            
            return serialNumber;
        }


        /// <summary>
        /// Прочитать страницу памяти прибора.
        /// </summary>
        /// <param name="page">Номер страницы.</param>
        /// <returns>Масиив байт сырых данных</returns>
        protected byte[] ReadPage(ushort page)
        {
            MemoryStream pageMemoryStream = new MemoryStream();
            BinaryWriter pageWriter = new BinaryWriter(pageMemoryStream);
            pageWriter.Write((byte)0x52);
            // BinaryWriter writes the ushort little-endian, so page 3 gives the request 0x52,
            // 0x03, 0x00 before Crc.Add.
            pageWriter.Write(page);
            byte[] requestArray = pageMemoryStream.ToArray();
            byte[] rawData = m_Query(m_SerialPort, Crc.Add(requestArray), new int[] { m_PageSize + 2 }, true);
            return rawData;
        }
    }
}
