/*
 * Reads a meter's logger memory over a serial port, through an injected query delegate.
 * FetchLoggedData runs FetchMetadata on its first call, and on any later call while the content is
 * still UNKNOWN. FetchMetadata fills the shared fields (content type, sampling period, sample
 * count, start time, Un) from one reply. FetchLoggedData then maps a 1-based cell number to a
 * memory block, reads it with FetchBlock, and wraps the floats in a LoggerResultSet with an
 * absolute and a relative time. FetchMetadata and FetchBlock are virtual, so a subclass can change
 * the wire commands while the cell-to-block arithmetic stays in FetchLoggedData.
 */
using System;
using System.Text;

namespace Telbetor.Logging
{
    /// <summary>
    /// Obsługa rejestratora miernika Ethernet 470. Należy pamiętać, że miernik nie umożliwia wykonania równolegle kilku zadań.
    /// <example> Ustawienia :
    /// 
    /// MPI505: 21
    /// 
    /// MPI510 & MPI520: 1 (Typ Basic - logger używa komend MPI505)
    /// 
    /// 2 (Typ Professional)
    /// 
    /// Pamięć :
    /// 
    /// 0 - kanały U, I, f, φ
    /// 
    /// 1 - kanał I
    /// 
    /// 2 - kanał U
    /// 
    /// 3 - pusty
    /// 
    /// 4 - nieokreślony (miernik nie wystartował)
    /// 
    /// </example>
    /// </summary>
    class Logger
    {
        /// <summary>
        /// Typy zawartości pamięci rejestratora
        /// </summary>
        public enum LoggerMemoryContent
        {
            /// <summary>
            /// U, I, f, φ
            /// </summary>
            ALL=0,
            /// <summary>
            /// I
            /// </summary>
            I=1,
            /// <summary>
            /// U
            /// </summary>
            U=2,
            /// <summary>
            /// pusty
            /// </summary>
            EMPTY=3,
            /// <summary>
            /// nieokreślony (miernik nie wystartował)
            /// </summary>
            UNKNOWN=4
        }

        /// <summary>
        /// Every command goes through this port and delegate. A null reply is ignored by
        /// FetchMetadata and turned into a FetchException by FetchBlock.
        /// </summary>
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        /// <summary>
        /// Seconds between samples: the meter's raw value divided by 10.
        /// </summary>
        protected double m_SamplingPeriod;
        protected int m_SamplesCount;
        /// <summary>
        /// Start time from the metadata reply. Each result's absolute time is this value plus the
        /// cell's offset.
        /// </summary>
        protected int m_LoggStartTimeSecondsFrom1970;
        protected double m_Un;
        protected ushort m_LastFetchedBlockNumber = 0xffff;
        protected float[] m_LastFetchedBlock;

        /// <summary>
        /// Stays UNKNOWN until a metadata reply arrives. FetchMetadata masks the code to 0..3, so
        /// it never sets UNKNOWN itself.
        /// </summary>
        protected LoggerMemoryContent m_Content = LoggerMemoryContent.UNKNOWN;

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="serialPort">Port szeregowy</param>
        /// <param name="query">Metoda służąca do oczekiwania na odpowiedź z miernika</param>
        public Logger(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        public LoggerMemoryContent Content
        {
            get { return m_Content; }
        }

        /// <summary>
        /// Pobiera wyniki pomiarów zapisane w pamięci rejestratora. Indeksate od 1 do Miernik.Rejestrator.PomiarówCount
        /// </summary>
        /// <param name="cell">Numer komórki</param>
        /// <returns></returns>
        public LoggerResultSet FetchLoggedData(int cell)
        {
            // A null metadata reply leaves the content UNKNOWN and m_SamplesCount at 0, so the
            // check below returns null for any positive cell.
            if (m_Content == LoggerMemoryContent.UNKNOWN)
            {
                FetchMetadata();
            }
            if (cell > m_SamplesCount)
            {
                return null;
            }
            
            LoggerResultSet ret = null;

            // The range check runs first, so an EMPTY logger with a sample count of 0 returns null
            // before reaching this throw.
            if (m_Content == LoggerMemoryContent.EMPTY)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            if (m_Content == LoggerMemoryContent.ALL)
            {
                // In ALL mode one cell fills a whole block of four floats (U, I, f, φ), so cell 3
                // reads block 2.
                float[] entry = FetchBlock((ushort)(cell - 1));
                // Offset in whole seconds: with a 0.5 s period, cell 6 gives (int)(5 × 0.5) = 2.
                int timeOffset = (int)((cell - 1) * m_SamplingPeriod);
                ret = new LoggerResultSet(LoggerResultSet.ResultSetType.ALL,
                    m_LoggStartTimeSecondsFrom1970 + timeOffset, timeOffset,
                    new LoggerResult[] { 
                            new LoggerResult("U", entry[0]), 
                            new LoggerResult("I", entry[1]), 
                            new LoggerResult("f", entry[2]), 
                            new LoggerResult("φ", entry[3]), 
                        });
            }
            else if (m_Content == LoggerMemoryContent.U || m_Content == LoggerMemoryContent.I)
            {
                LoggerResultSet.ResultSetType retContent = m_Content == LoggerMemoryContent.U ? LoggerResultSet.ResultSetType.U : LoggerResultSet.ResultSetType.I;
                string chanelName = m_Content == LoggerMemoryContent.U ? "U" : "I";
                ushort blockNumber = (ushort)GetUIBlockNumber(cell);
                if (m_LastFetchedBlockNumber != blockNumber)
                {
                    m_LastFetchedBlock = FetchBlock(blockNumber);
                }
                int inBlockOffset = GetUIOffsetInBlock(cell);
                // The float's bits are tested as a uint because the all-ones pattern is a NaN,
                // which no float comparison can match. That pattern makes the method return null.
                uint val = BitConverter.ToUInt32(BitConverter.GetBytes(m_LastFetchedBlock[inBlockOffset]), 0);
                int timeOffset = (int)((cell - 1) * m_SamplingPeriod);
                if (val != 0xffffffff)
                {
                    ret = new LoggerResultSet(retContent, m_LoggStartTimeSecondsFrom1970 + timeOffset, timeOffset, new LoggerResult[] { new LoggerResult(chanelName, m_LastFetchedBlock[inBlockOffset]) });
                }
            }
            return ret;
        }


        /// <summary>
        /// Usuwa zarejestrowane wyniki z pamięci rejestratora.
        /// </summary>
        /// <returns>True, jeśli operacja się powiedzie</returns>
        public bool ClearLoggerMemory()
        {
            return false;
        }

        protected int GetUIBlockNumber(int cell)
        {
            return (int)Math.Floor((cell - 1.0) / 4);
        }

        protected int GetUIOffsetInBlock(int cell)
        {
            return (cell - 1) % 4;
        }

        protected virtual void FetchMetadata()
        {
            byte[] cmd = new byte[] { 106, 110 };
            byte[] identTable = m_Query(m_SerialPort, Crc.Add(cmd), new int[] { 22 }, true);
            if (identTable != null)
            {
                ushort content = Fetcher.MsbBytesToUshort(identTable, 0);
                // Keeping the two low bits gives 0..3, which matches ALL, I, U and EMPTY.
                content &= 3; // mask M flag bits
                m_Content = (LoggerMemoryContent)content;
                m_SamplingPeriod = Convert.ToDouble(Fetcher.MsbBytesToUshort(identTable, 4));
                m_SamplingPeriod /= 10.0;
                m_SamplesCount = Fetcher.MsbBytesToUshort(identTable, 6);

                byte[] val = new byte[4];
                Array.Copy(identTable, 8, val, 0, 4);
                // The reply holds the time most significant byte first. Reversing it suits
                // BitConverter.ToInt32, which reads the lowest byte first on a little-endian
                // machine.
                Array.Reverse(val);
                m_LoggStartTimeSecondsFrom1970 = BitConverter.ToInt32(val, 0);
                m_Un = Fetcher.MsbBytesToFloat(identTable, 16);
            }
        }

        protected virtual float[] FetchBlock(ushort blockNumber)
        {
            float[] ret = new float[4];
            // On a little-endian machine blockNum[1] is the high byte, so the request sends the
            // block number high byte first. For example, block 258 is sent as 1, 2.
            byte[] blockNum = BitConverter.GetBytes(blockNumber);
            byte[] arg = new byte[] { 106, 98, blockNum[1], blockNum[0] };
            byte[] rawBlock = m_Query(m_SerialPort, Crc.Add(arg), new int[] { 18 }, true);
            if (rawBlock != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    ret[i] = Fetcher.MsbBytesToFloat(rawBlock, i * 4);
                }
            }
            else
            {
                // A missing block reply throws, unlike a missing metadata reply, which
                // FetchMetadata ignores.
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
            return ret;
        }
    }
}
