using System;
using System.Linq;
using System.Text;
using System.IO;

using Telbetor.Common.FileSystem;

namespace Telbetor.Device.PAT80X
{
    class PAT80XCOMSerialNumberRetriever : ISerialNumberRetreiver
    {
        /// <summary>
        /// One device memory page; a single page read returns at most this many data bytes.
        /// </summary>
        protected const int m_PageSize = 256; // in bytes

        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        public PAT80XCOMSerialNumberRetriever(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        public string RetrieveSerialNumber()
        {
            string serialNumber = String.Empty;
            byte[] pageData = ReadPage(3);// strona 3 server na odczyt numeru seryjnego

            // A null reply from the query leaves the serial number as an empty string.
            if (pageData != null)
            {
                //has to be ascii, for some reason it is windows-1250 so it inserts whitespace btwen chars
                serialNumber = Encoding.ASCII.GetString(pageData, 0, 6);
            }

            return serialNumber;
        }
 
         // pobiera jedna strone z pamieci urzadzenia
         // 82 odczyt pamieci
         // maks 256 bajtow danych przy odczycie pojedynczej strony
        protected byte[] ReadPage(ushort page)
        {
            MemoryStream dataStream = new MemoryStream();
            BinaryWriter dataWriter = new BinaryWriter(dataStream);
            dataWriter.Write((byte)0x52);
            // BinaryWriter writes the page as two little-endian bytes, so the request is three
            // bytes before Crc.Add.
            dataWriter.Write((ushort)page);

            byte[] wResp = Crc.Add(dataStream.ToArray());
            // Expects a 258-byte reply: the 256-byte page plus 2.
            return m_Query(m_SerialPort, wResp, new int[] { m_PageSize + 2 }, true);
        }
    }
}
