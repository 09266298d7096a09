
namespace Telbetor.Device.Common
{
    /// <summary>
    /// Klasa dla odczytu numeru seryjnego z urządzeń obsługiwanych protokołem modbus
    /// Odczyt numeru seryjnego realizowany jest z eepromu. 
    /// Potrzebne jest do tego polecenie odczytu pamięci eepromu.
    /// </summary>
    class EEPROMSerialNumberRetriever : ISerialNumberRetreiver
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;
        protected byte[] m_ReadSerialNumberCommand;
        /// <summary>
        /// False unless the four-argument constructor sets it.
        /// </summary>
        protected bool m_ReverseByteOrder;

        public EEPROMSerialNumberRetriever(ISerialPort serialPort, Query.SimpleQueryDelegate query, byte[] readSerialNumberCommand)
        {
            m_SerialPort = serialPort;
            m_Query = query;
            m_ReadSerialNumberCommand = readSerialNumberCommand;
        }

        /// <summary>
        /// Retriever for a meter that keeps the bytes of its EEPROM in the reverse order (MeterParams.LsbToMsb false).
        /// </summary>
        public EEPROMSerialNumberRetriever(ISerialPort serialPort, Query.SimpleQueryDelegate query, byte[] readSerialNumberCommand, bool reverseByteOrder)
            : this(serialPort, query, readSerialNumberCommand)
        {
            m_ReverseByteOrder = reverseByteOrder;
        }

        #region ISerialNumberRetreiver Members

        public string RetrieveSerialNumber()
        {
            string serialNumber = string.Empty;
            // The serial number is read as a six-byte reply.
            byte[] data = m_Query(m_SerialPort, m_ReadSerialNumberCommand, new int[] { 6 }, true);
            if (data != null)
            {
                if (m_ReverseByteOrder)
                {
                    // Reverses the whole reply in place, so "0000HA" becomes "AH0000".
                    System.Array.Reverse(data);
                }
                char[] seriaNumberTable = new char[data.Length];
                for (int i = 0; i < data.Length; i++)
                {
                    // Each byte becomes the char of the same code, with no text encoding applied.
                    seriaNumberTable[i] = (char)data[i];
                }
                serialNumber = new string(seriaNumberTable);
            }
            return serialNumber;
        }

        #endregion
    }
}
