using System.IO.Ports;

namespace Telbetor
{
    /// <summary>
    /// Serial line settings a meter talks with: baud rate, data bits, stop bits and parity.
    /// Two sets are equal when all four settings are equal.
    /// </summary>
    internal struct TransmissionParams
    {
        #region Fields

        private readonly int m_BaudRate;
        private readonly int m_DataBits;
        private readonly StopBits m_StopBits;
        private readonly Parity m_Parity;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a set of serial line settings.
        /// </summary>
        public TransmissionParams(int baudRate, int dataBits, StopBits stopBits, Parity parity)
        {
            m_BaudRate = baudRate;
            m_DataBits = dataBits;
            m_StopBits = stopBits;
            m_Parity = parity;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Baud rate.
        /// </summary>
        public int BaudRate
        {
            get { return m_BaudRate; }
        }

        /// <summary>
        /// Data bits in a character.
        /// </summary>
        public int DataBits
        {
            get { return m_DataBits; }
        }

        /// <summary>
        /// Stop bits after a character.
        /// </summary>
        public StopBits StopBits
        {
            get { return m_StopBits; }
        }

        /// <summary>
        /// Parity of a character.
        /// </summary>
        public Parity Parity
        {
            get { return m_Parity; }
        }

        #endregion

        #region Equality

        /// <summary>
        /// True when obj is a set of the same four settings.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is TransmissionParams))
            {
                return false;
            }
            TransmissionParams other = (TransmissionParams)obj;
            return m_BaudRate == other.m_BaudRate
                && m_DataBits == other.m_DataBits
                && m_StopBits == other.m_StopBits
                && m_Parity == other.m_Parity;
        }

        /// <summary>
        /// Hash code made of the four settings.
        /// </summary>
        public override int GetHashCode()
        {
            return m_BaudRate ^ (m_DataBits << 24) ^ ((int)m_StopBits << 28) ^ ((int)m_Parity << 30);
        }

        #endregion
    }
}
