using System;
using System.Linq;
using System.Text;
using System.Diagnostics.Contracts;

namespace Telbetor.Logging.MPI51X
{
    internal class RegistrationFetcherMPI51X : Telbetor.IDataFetcher
    {
        /// <summary>
        /// ALL, I, U and EMPTY equal the values 0 to 3 that the device reports in the two low bits
        /// of its metadata word. UNKNOWN is 4, outside that mask, so it can only mean the metadata
        /// has not been read or the read failed.
        /// </summary>
        public enum LoggerMemoryContent : int
        {
            ALL     = 0,
            I       = (1 << 0),
            U       = (1 << 1),
            EMPTY   = (1 << 0) | (1 << 1),
            UNKNOWN = 3 + 1,
        }

        protected ISerialPort           m_SerialPort;

        protected Query.SimpleQueryDelegate m_Query;

        /// <summary>
        /// Element [s] - time between samples.
        /// </summary>
        protected double m_SamplingPeriod;

        /// <summary>
        /// Number of stored samples, taken from metadata bytes 6–7. FetchLoggedData returns null
        /// for any cell above it.
        /// </summary>
        protected int    m_SamplesCount;

        /// <summary>
        /// * Number of seconds from 1 Jan 1970 00:00:00 until logging start.
        /// </summary>
        protected int    m_LoggStartTimeSecondsFrom1970;

        /// <summary>
        /// Element [V] - nominal voltage.
        /// </summary>
        protected double m_Un;

        protected float[]   m_LastFetchedBlock;

        protected LoggerMemoryContent m_Content = LoggerMemoryContent.UNKNOWN;
        protected UInt16 m_LastFetchedBlockNumber = UInt16.MaxValue;

        public RegistrationFetcherMPI51X(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
        }

        public LoggerMemoryContent Content
        {
            get { return m_Content; }
        }

        /// <summary>
        /// Returns the result set for a 1-based cell. It returns null when the cell lies past the
        /// sample count or when, in U/I mode, the cell's slot holds the no-data marker. It throws
        /// FetchException when the logger reports EMPTY.
        /// </summary>
        public LoggerResultSet FetchLoggedData(int cell)
        {
            if (m_Content == LoggerMemoryContent.UNKNOWN)
            {
                FetchMetadata();
            }

            if (cell > m_SamplesCount)
            {
                return null;
            }

            LoggerResultSet loggerResultSet = null;

            if (m_Content == LoggerMemoryContent.EMPTY)
            {
                throw new Memory.FetchException(ErrorID.INVALIDPARAMETERS);
            }
            else if (m_Content == LoggerMemoryContent.ALL)
            {
                float[] electricalParameters = FetchBlock(/* block number */(UInt16)(cell - 1)); // cell = blockNumber + 1
                Int32 iTime = cell - 1;

                // The time offset is truncated to whole seconds: with a 0.5 s period, cell 4 gives
                // iTime 3 and an offset of 1 s (1.5 truncated).
                loggerResultSet = new LoggerResultSet(
                    LoggerResultSet.ResultSetType.ALL,
                    unixTimeStamp: (Int32)m_LoggStartTimeSecondsFrom1970 + (Int32)(iTime * (double)m_SamplingPeriod),
                    timeSinceLoggingStartUpInSeconds: (Int32)(iTime * (double)m_SamplingPeriod),
                    results: new LoggerResult[]
                    { 
                        new LoggerResult("U", electricalParameters[0]),
                        new LoggerResult("I", electricalParameters[1]),
                        new LoggerResult("f", electricalParameters[2]),
                        new LoggerResult("φ", electricalParameters[3]),
                    });
            }
            else if ((m_Content == LoggerMemoryContent.U || m_Content == LoggerMemoryContent.I))
            {
                var ListType = (m_Content == LoggerMemoryContent.U) ? (LoggerResultSet.ResultSetType.U) : (LoggerResultSet.ResultSetType.I);
                var ResultName = (m_Content == LoggerMemoryContent.U) ? ("U") : ("I");

                // Four cells share each block: cell 6 maps to block 1, offset 1.
                UInt16 blockNumber = (UInt16)GetUIBlockNumber(cell);

                if (m_LastFetchedBlockNumber != blockNumber)
                {
                    m_LastFetchedBlock = FetchBlock(blockNumber);
                }

                Int32 blockOffset = GetUIOffsetInBlock(cell);

                // The raw float bits are compared because the all-ones pattern is a NaN, and a
                // float equality test against NaN is always false.
                UInt32 bufElem = BitConverter.ToUInt32(BitConverter.GetBytes(m_LastFetchedBlock[blockOffset]), 0);
                Int32 iTime = cell - 1;

                if (bufElem != 0xffffffff) // 0xffffffff marks "no more saved data"
                {
                    loggerResultSet = new LoggerResultSet(
                        ListType,
                        unixTimeStamp: (Int32)m_LoggStartTimeSecondsFrom1970 + (Int32)(iTime * (double)m_SamplingPeriod),
                        timeSinceLoggingStartUpInSeconds: (Int32)(iTime * (double)m_SamplingPeriod),
                        results: new LoggerResult[]
                        { 
                            new LoggerResult(ResultName, m_LastFetchedBlock[blockOffset])
                        });
                }
            }
            
            return loggerResultSet;
        }

        public bool ClearLoggerMemory()
        {
            return false;
        }

        #region protected

        /// <summary>
        /// Cells 1–4 give block 0 and cells 5–8 give block 1.
        /// </summary>
        protected int GetUIBlockNumber(int cell)
        {
            return (int)Math.Floor((cell - 1.0) / 4.0);
        }

        protected int GetUIOffsetInBlock(int cell)
        {
            return (cell - 1) % 4;
        }

        /// <summary>
        /// Sends the metadata command and decodes the reply, with every multi-byte field MSB first:
        /// bytes 0–1 hold the mode, 4–5 the period in tenths of a second, 6–7 the sample count,
        /// 8–11 the start time and 16–19 the nominal voltage. A null reply leaves all fields
        /// unchanged, so m_Content stays UNKNOWN.
        /// </summary>
        protected virtual void FetchMetadata()
        {
            byte[] inclusion = new byte[] { 0x6a, 0x6e };

            byte[] query = m_Query.Invoke(m_SerialPort, Crc.Add(inclusion), new int[] { 22 }, true);

            if (query != null)
            {
                UInt16 content = Fetcher.MsbBytesToUshort(query, 0);
                // Only the two low bits carry the mode, which keeps the cast within ALL to EMPTY.
                content &= 3;
                m_Content = (LoggerMemoryContent)content;

                m_SamplingPeriod = System.Convert.ToDouble(Fetcher.MsbBytesToUshort(query, 4));
                m_SamplingPeriod /= 10.0; // Element [s] - time between samples

                m_SamplesCount = Fetcher.MsbBytesToUshort(query, 6);

                { // Number of seconds from 1 Jan 1970 00:00:00 until logging start
                    Byte[] bytesLoggerStartTimeSecondsFrom1970 = new Byte[4];
                    Array.Copy(query, 8, bytesLoggerStartTimeSecondsFrom1970, 0, 4);
                    // Reverses the MSB-first bytes into the order BitConverter reads on
                    // little-endian hosts.
                    Array.Reverse(bytesLoggerStartTimeSecondsFrom1970);
                    m_LoggStartTimeSecondsFrom1970 = BitConverter.ToInt32(bytesLoggerStartTimeSecondsFrom1970, 0);
                }

                m_Un = Fetcher.MsbBytesToFloat(query, 16);
            }
        }

        /// <summary>
        /// Requests one block and decodes four MSB-first floats at offsets 0, 4, 8 and 12. Unlike
        /// FetchMetadata, a null reply here raises FetchException with COMMUNICATIONERROR.
        /// </summary>
        protected virtual float[] FetchBlock(UInt16 blockNumber)
        {
            float[] result = new float[4]; // 4 float values

            byte[] blockNumberBytes = BitConverter.GetBytes(blockNumber);

            // The block number is sent high byte first, so on little-endian hosts block 258
            // becomes 0x01, 0x02.
            byte[] inclusion = new byte[] { 0x6a, 0x62, blockNumberBytes[1], blockNumberBytes[0] };

            byte[] query = m_Query.Invoke(m_SerialPort, Crc.Add(inclusion), new int[] { 18 }, true);

            if (query != null)
            {
                for (int i = 0; i < 4; i++)
                {
                    result[i] = Fetcher.MsbBytesToFloat(query, i * sizeof(float));
                }
            }
            else
            {
                throw new Memory.FetchException(ErrorID.COMMUNICATIONERROR);
            }

            return result;
        }

        #endregion
    }
}
