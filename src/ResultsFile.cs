/*
 * Downloads measurement files from a meter over a request/reply link and exposes their contents
 * per bank and cell. GetFileRapid sends an initialize request naming the file and reads the
 * announced size and chunk count. It then runs the chunked transfer on a worker thread that it
 * joins at once, so the call blocks until the transfer ends. The transfer hands ReadCallback to
 * the progress query, and the callback rebuilds 139-byte frames into m_FileDataList and raises
 * m_StopReading on any error. Subclasses supply paths, cell range, metadata parsing and cell
 * layout, and metadata and results are cached after the first successful fetch.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Threading;

namespace Telbetor
{
    // Ѕазовый класс, представл€ющий любой файл с результатами измерений
    // Ќа данный момент общий код дл€ MPI-520 и MRU-200.
    abstract class ResultsFile
    {
        /// <summary>
        /// One data frame holds an ID byte, a status byte, a two-byte chunk number, a size byte,
        /// 132 data bytes and two CRC bytes: 1+1+2+1+132+2 = 139.
        /// </summary>
        private const int FRAME_LENGHT = 139;
        private const int CHUNK_LENGHT = 132;

        protected ResultsFileMetadata m_Metadata;
        // запрос на получение данных
        protected QueryDelegate m_Query;
        protected QueryDelegateWithProgress m_QueryWithProgress;
        protected DeviceID m_DeviceID;

        /// <summary>
        /// Shared buffer for whichever file the latest GetFileRapid received; each call clears it,
        /// so callers copy out what they keep.
        /// </summary>
        private List<byte> m_FileDataList = new List<byte>();
        /// <summary>
        /// Holds received bytes that do not yet form a complete frame, carried across ReadCallback
        /// calls.
        /// </summary>
        private Queue<byte> m_ResponseQueue = new Queue<byte>();

        /// <summary>
        /// Cached results file; stays null until FetchResultsFile succeeds, after which it is never
        /// downloaded again.
        /// </summary>
        protected List<byte> m_ResultsDataList;

        // –абота с чтением файла и перемещением указател€ чтени€ файла.
        FileChunkSpecs m_Specs;		// размер указанного пром. файла и число частей, на которые он был разделен при передаче
        int m_ChunksToRead;			// число частей файла, ожидающее чтени€ при передаче
        /// <summary>
        /// Announced file size minus the data bytes accepted so far; it must reach zero before an
        /// end frame counts as success.
        /// </summary>
        protected uint m_BytesToRead;
        /// <summary>
        /// ErrorHandle sets this to true, and because it is passed by ref to the progress query,
        /// that query holds the same variable.
        /// </summary>
        private bool m_StopReading;
        private Thread m_ReadThread;

        #region PublicAbstractProperties
        public abstract byte[][] GetCellResults(int bank, int cell);

        public abstract string PathToResultsFile { get; }

        public abstract string PathToMetadataFile { get; }

        public abstract int FirstCell { get; }

        public abstract int LastCell { get; }

        public abstract bool SupportsRapidFileSeek();
        protected abstract ResultsFileMetadata CreateMetadata(byte[] data);
        protected abstract int GetExpectedDataCount(int bank, int cell);
        #endregion PublicAbstractProperties

        public DeviceID Device
        {
            get { return m_DeviceID; }
        }

        public ResultsFile(QueryDelegate query, QueryDelegateWithProgress queryWithProgress, DeviceID deviceID)
        {
            m_Query = query;
            m_QueryWithProgress = queryWithProgress;
            m_DeviceID = deviceID;
        }

        #region PublicMethods
        /// <summary>
        /// Scans every cell from FirstCell to LastCell and keeps the last non-empty one, so gaps
        /// are passed over; 0 means no cell holds data.
        /// </summary>
        public virtual int GetLastWrittenCell(int bank)
        {
            int cell = 0;
            for (int i = FirstCell; i <= LastCell; i++)
            {
                if (!IsEmpty(bank, i))
                {
                    cell = i;
                }
            }

            return cell;
        }

        public bool IsEmpty(int bank, int cell)
        {
            // Metadata is fetched on first use. If that fails, the cell counts as empty and the
            // fetch is tried again on the next call.
            if (m_Metadata == null && !FetchMetadataFile())
            {
                return true;
            }
            return m_Metadata.GetState(bank, cell) == ResultsFileMetadata.State.EMPTY;
        }
        #endregion PublicMethods

        #region ProtectedMethods
        protected bool FetchMetadataFile()
        {
            if (m_Metadata == null)
            {
                // ToArray hands a copy to the parser, since the next transfer clears the shared
                // download buffer.
                if (GetFileRapid(PathToMetadataFile))
                {
                    m_Metadata = CreateMetadata(m_FileDataList.ToArray());
                }
            }
            return m_Metadata != null;
        }

        protected bool FetchResultsFile()
        {
            // если файл ещЄ не был получен - получаем его
            if (m_ResultsDataList == null)
            {
                if (GetFileRapid(PathToResultsFile))
                {
                    // Copied into its own list because every later download reuses and clears
                    // m_FileDataList.
                    m_ResultsDataList = new List<byte>(m_FileDataList);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        protected byte[] FetchDataFromFile(string path, uint offset, uint bytesToFetch)
        {
            // Downloads bytesToFetch bytes of the results file starting at offset. It returns them
            // as a new array, or null when the transfer does not deliver exactly that many.
            if (GetFileRapid(PathToResultsFile, offset, bytesToFetch))
            {
                return m_FileDataList.ToArray();
            }
            return null;
        }

        public bool GetFileRapid(string path)
        {
            // Zero bytes to receive selects the whole-file form of the request in
            // GetFileRapidInitialize.
            return GetFileRapid(path, 0, 0);
        }

        public bool GetFileRapid(string path, uint seekPosition, uint bytesToReceive)
        {
            m_Specs = GetFileRapidInitialize(path, seekPosition, bytesToReceive);
            if (m_Specs == null)
            {
                return false;
            }

            // Buffer, stop flag and counters from any previous transfer are reset before the
            // worker starts.
            m_FileDataList.Clear();
            m_StopReading = false;
            m_ChunksToRead = m_Specs.m_ChunksCount;
            m_BytesToRead = m_Specs.m_FileSize;

            // Start followed straight by Join runs the transfer on its own thread but keeps this
            // call blocking until it finishes.
            m_ReadThread = new Thread(new ThreadStart(GetFileRapidTransfer));
            m_ReadThread.Start();
            m_ReadThread.Join();

            // Success needs exactly the announced size; a stopped or short transfer returns false,
            // and m_FileDataList keeps the partial data.
            if (m_FileDataList.Count == m_Specs.m_FileSize)
            {
                return true;
            }
            return false;
        }

        private FileChunkSpecs GetFileRapidInitialize(string path, uint seekPosition, uint bytesToRecieve)
        {
            if (path == null || path == string.Empty)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            // The request holds a length byte and two fixed bytes, then 0x49 for a whole file or
            // 's' with a 32-bit offset and 32-bit count. The path follows as a length-prefixed
            // string written by BinaryWriter.
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write((byte)0);
            writer.Write((byte)0x4B); writer.Write((byte)0x48);

            // —мещение в файле
            if (seekPosition >= 0 && bytesToRecieve > 0)
            {
                 // BinaryWriter writes this ASCII char as a single byte.
                 writer.Write('s');
                writer.Write((UInt32)seekPosition);
                writer.Write((UInt32)bytesToRecieve);
            }
            else
            {
                writer.Write((byte)0x49);
            }

            writer.Write(path);
            byte[] query = stream.ToArray();

            // The first byte becomes the count of bytes after it. For a whole-file request on the
            // 22-character metadata path, the request is 1+2+1+23 = 27 bytes, so this byte is 26.
            query[0] = (byte)(query.Length - 1);

            // The length byte is set before Crc.Add, so the CRC covers the final request bytes.
            byte[] data = m_Query(Crc.Add(query), new int[] { 1, 10 });

            // A valid reply is exactly 8 bytes: ID, status, a 32-bit file size and a 16-bit chunk
            // count, both read with BitConverter in host byte order.
            if ((data == null) || (data.Length != 8)) return null;

            byte reply_ID = data[0];
            DOSStatus DOS_status = (DOSStatus)data[1];

            // Any other reply ID or a non-OK status makes the fetch fail with null rather than an
            // exception.
            if (reply_ID != 0x53 || DOS_status != DOSStatus.STATUS_OK) return null;

            uint fileSize = BitConverter.ToUInt32(data, 2);
            ushort chunksCount = BitConverter.ToUInt16(data, 6);

            return new FileChunkSpecs(fileSize, chunksCount);
        }

        private void GetFileRapidTransfer()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            // The transfer request is a length byte plus three fixed bytes, so its length byte is
            // 3 and Crc.Add makes it 6 bytes. Its last fixed byte has the same value that marks
            // the end frame in ReadCallback.
            writer.Write((byte)0);
            writer.Write((byte)0x4B); writer.Write((byte)0x48); writer.Write((byte)0x54);
            byte[] query = stream.ToArray();
            query[0] = (byte)(query.Length - 1);

            // ќчищаем очередь
            m_ResponseQueue.Clear();
            // Leftover bytes and the expected chunk number restart for each file.
            m_ChunkNumber = 0;

            // –абочий цикл чтени€
            m_QueryWithProgress(Crc.Add(query), ref m_StopReading, ReadCallback);
        }

        int m_ChunkNumber;
        /// <summary>
        /// Called by the progress query with each batch of received bytes. It returns the
        /// percentage of announced chunks received so far, or 100 once a valid end frame arrives
        /// with no bytes left to read.
        /// </summary>
        private int ReadCallback(byte[] data)
        {
            #region Read data frame
            // добавл€ем пришедшие в пром. очередь
            foreach (byte b in data)
            {
                m_ResponseQueue.Enqueue(b);
            }

            // если в пром. очереди данные с длиной больше или равной 3 - провер€ем их
            while (m_ResponseQueue.Count >= 3)
            {
                // A frame is parsed only once a whole 139 bytes are queued, and the CRC is checked
                // on a copy first, so a bad frame stays in the queue.
                if (m_ResponseQueue.Count >= FRAME_LENGHT)
                {
                    if (Crc.CheckAndTrim(m_ResponseQueue.ToArray(), 0, FRAME_LENGHT) != null)
                    {
                        // The lock guards m_FileDataList, which GetFileRapid reads after the
                        // worker thread ends.
                        lock (m_FileDataList)
                        {
                            byte ID = m_ResponseQueue.Dequeue();
                            DOSStatus DOSStatus = (DOSStatus)m_ResponseQueue.Dequeue();
                            // The chunk number comes low byte first into BitConverter and must
                            // equal the count of frames accepted so far, starting at 0.
                            UInt16 chunkNumber = BitConverter.ToUInt16(new byte[] { m_ResponseQueue.Dequeue(), m_ResponseQueue.Dequeue() }, 0);
                            byte dataParamSize = m_ResponseQueue.Dequeue();

                            // Each failed header check only sets the stop flag; this frame is
                            // still read to its end below.
                            if (ID != (byte)0x44)
                            {
                                ErrorHandle("[ReadCallback] Bad answer ID!");
                            }

                            if (DOSStatus != DOSStatus.STATUS_OK)
                            {
                                ErrorHandle("[ReadCallback] Bad DOS status!");
                            }

                            if (chunkNumber != m_ChunkNumber)
                            {
                                ErrorHandle("[ReadCallback] Bad chunk number!");
                            }

                            if (dataParamSize == 0)
                            {
                                ErrorHandle("[ReadCallback] Bad data part size!");
                            }

                            // ѕоследние байты передачи всегда занулены
                            byte[] data_add = new byte[dataParamSize];
                            // All 132 data slots are dequeued to keep the queue aligned, but only
                            // the first dataParamSize bytes are kept, e.g. a size of 40 keeps 40
                            // and drops 92.
                            for (int i = 0; i < CHUNK_LENGHT; i++)
                            {
                                if (i < dataParamSize)
                                {
                                    data_add[i] = m_ResponseQueue.Dequeue();
                                }
                                else
                                {
                                    m_ResponseQueue.Dequeue();
                                }
                            }
                            // These two dequeues drop the frame's CRC bytes.
                            m_ResponseQueue.Dequeue();
                            m_ResponseQueue.Dequeue();

                            m_FileDataList.AddRange(data_add);
                            m_ChunkNumber++;
                            // The chunk counter drives the next chunk-number check, and the
                            // remaining byte count drives the end-frame check.
                            m_BytesToRead -= dataParamSize;
                        }
                    }
                    else
                    {
                        // The break leaves the bad frame queued and falls through to return the
                        // current progress.
                        ErrorHandle("[ReadCallback] Bad frame CRC!");
                        break;
                    }
                }
                else if ((m_ResponseQueue.Count == 3) && (Crc.CheckAndTrim(m_ResponseQueue.ToArray(), 0, 3) != null) && (Crc.CheckAndTrim(m_ResponseQueue.ToArray(), 0, 3)[0] == (byte)0x54))
                {
                    // An end frame is exactly three queued bytes, one byte plus its CRC, with that
                    // byte equal to 0x54; reaching it while bytes are still expected stops the
                    // transfer.
                    if (m_BytesToRead > 0)
                    {
                        ErrorHandle("[ReadCallback] Termination before all data received!");
                        break;
                    }
                    else
                    {
                        return 100;
                    }
                }
                else
                {
                    // Between 3 and 138 queued bytes that are not an end frame means waiting for
                    // more data; progress is integer percent, e.g. 5 of 20 chunks gives 25.
                    return (m_ChunkNumber * 100 / m_Specs.m_ChunksCount);
                }
            }
            #endregion Read data frame

            return (m_ChunkNumber * 100 / m_Specs.m_ChunksCount);
        }

        /// <summary>
        /// Raising the stop flag is the only effect; the outcome is then judged by the size check
        /// in GetFileRapid.
        /// </summary>
        private void ErrorHandle(string description)
        {
            m_StopReading = true;
        }

        protected void Delete(string path)
        {
        }
        #endregion ProtectedMethods

        #region Types
        /// <summary>
        /// The query delegate takes a framed request and returns the reply bytes. The progress
        /// variant also takes the stop flag by ref and the callback that consumes incoming bytes
        /// and returns a percentage.
        /// </summary>
        public delegate byte[] QueryDelegate(byte[] query, int[] replyBytesExpected);
        public delegate void QueryDelegateWithProgress(byte[] query, ref bool stopReading, ReadProgressCallback readProgress);
        public delegate int ReadProgressCallback(byte[] data);
        #endregion Types

        #region Enums
        /// <summary>
        /// The status comes from reply byte 1 cast to this enum; only STATUS_OK, value 0, counts as
        /// success here.
        /// </summary>
        protected enum DOSStatus
        {
            STATUS_OK,

            STATUS_BUSY,

            STATUS_INVALIDARGUMENT,

            STATUS_NOTFOUND,

            STATUS_ALREADYEXISTS,

            STATUS_READONLYFS,

            STATUS_MAXLIMIT,

            STATUS_NOTAFILE,

            STATUS_NOTADIRECTORY,

            STATUS_CRCERROR,

            STATUS_INTEGRITYERROR,

            STATUS_NOMEMORY,

            STATUS_NOTSET,

            STATUS_INUSE,

            STATUS_IOERROR,

            STATUS_NODISKSPACE,

            STATUS_NOTOPEN,

            STATUS_TOOBIG,

            STATUS_NOTEMPTY,

            STATUS_ACCESSDENIED,

            STATUS_OBJECTREADONLY,

            STATUS_COUNT
        }
        #endregion Enums
    }

    class ResultsFileMPI520 : ResultsFile
    {
        /// <summary>
        /// A cell holds seven result sets back to back at the offsets below, and the last one ends
        /// at 394 + 13 = 407 = CELL_DATA_SIZE.
        /// </summary>
        private const int Z_RESULT_SET_SIZE = 26;
        private const int RCD_RESULT_SET_SIZE = 212;
        private const int RE_RESULT_SET_SIZE = 18;
        private const int RISO_RESULT_SET_SIZE = 86;
        private const int RCONT_RESULT_SET_SIZE = 13;
        private const int CELL_DATA_SIZE = 407;

        private const int Z_LN_RESULT_SET_OFFSET = 0;
        private const int Z_LPE_RESULT_SET_OFFSET = 26;
        private const int Z_LPE_RCD_RESULT_SET_OFFSET = 52;
        private const int RCD_RESULT_SET_OFFSET = 78;
        private const int RE_RESULT_SET_OFFSET = 290;
        private const int RISO_RESULT_SET_OFFSET = 308;
        private const int RCONT_RESULT_SET_OFFSET = 394;

        private int[] m_ResultSetOffset;

        private bool m_SupportsRapidFileSeek;

        private readonly int HEADER_SIZE = 16;

        #region Constructors
        public ResultsFileMPI520(QueryDelegate query, QueryDelegateWithProgress queryWithProgress, bool supportsRapidFileSeek, DeviceID deviceID) : base(query, queryWithProgress, deviceID)
        {
            // Each entry is a set's start within the cell, in the same order as the measurement
            // indexes 0 to 6 used by the metadata.
            m_ResultSetOffset = new int[]{ Z_LN_RESULT_SET_OFFSET,
                                       Z_LPE_RESULT_SET_OFFSET,
                                       Z_LPE_RCD_RESULT_SET_OFFSET,
                                       RCD_RESULT_SET_OFFSET,
                                       RE_RESULT_SET_OFFSET,
                                       RISO_RESULT_SET_OFFSET,
                                       RCONT_RESULT_SET_OFFSET
                                     };

            // Rapid seek stays off unless requested. When on, each cell is fetched with a 407-byte
            // ranged read instead of downloading the whole results file.
            if (supportsRapidFileSeek)
            {
                m_SupportsRapidFileSeek = true;
            }
        }
        #endregion Constructors

        #region PublicProperties
        public override string PathToResultsFile
        {
            get { return "A2:/Measures/measures.arch"; }
        }

        public override string PathToMetadataFile
        {
            get { return "A2:/Measures/.metadata"; }
        }

        public override int FirstCell
	{
		 get { return 1; }
	}

        public override int LastCell
	{
		 get { return 99; }
	}
        #endregion PublicProperties

        public override bool SupportsRapidFileSeek()
        {
            return m_SupportsRapidFileSeek;
        }

        #region PublicMethods
        public override byte[][] GetCellResults(int bank, int cell)
        {
            // A cell with no measurement bits set returns null; otherwise each of the seven slots
            // gets an array only if its own bit is set.
            if (IsEmpty(bank, cell))
            {
                return null;
            }

            byte[][] ResultsArray = null;
            // resultSetOffset is the offset just past the cell's data, and minus CELL_DATA_SIZE it
            // is the cell start, 16 for bank 1 cell 1.
            int resultSetOffset = GetExpectedDataCount(bank, cell);

            ResultsArray = new byte[7][];

            // ќпредел€ем какие результаты настоящие, а какие - место под данные
            ResultsArray[0] = IsEmpty(bank, cell, 0) ? null : new byte[Z_RESULT_SET_SIZE];
            ResultsArray[1] = IsEmpty(bank, cell, 1) ? null : new byte[Z_RESULT_SET_SIZE];
            ResultsArray[2] = IsEmpty(bank, cell, 2) ? null : new byte[Z_RESULT_SET_SIZE];
            ResultsArray[3] = IsEmpty(bank, cell, 3) ? null : new byte[RCD_RESULT_SET_SIZE];
            ResultsArray[4] = IsEmpty(bank, cell, 4) ? null : new byte[RE_RESULT_SET_SIZE];
            ResultsArray[5] = IsEmpty(bank, cell, 5) ? null : new byte[RISO_RESULT_SET_SIZE];
            ResultsArray[6] = IsEmpty(bank, cell, 6) ? null : new byte[RCONT_RESULT_SET_SIZE];

            if (SupportsRapidFileSeek())
            {
                byte[] resultsArrayRaw = null;

                // √рузим всЄ результаты разом. Ѕыстро.
                resultsArrayRaw = FetchDataFromFile(PathToResultsFile, (uint)(resultSetOffset - CELL_DATA_SIZE), (uint)CELL_DATA_SIZE);

                // ≈сли сама€ длинна€ хрень не пуста€ - парсим еЄ по кусочкам в массивы данных результата
                if (resultsArrayRaw != null)
                {
                    // The ranged read starts at the cell, so byte j of set i sits at
                    // m_ResultSetOffset[i] + j in the returned 407 bytes.
                    for (int i = 0; i < ResultsArray.Length; i++)
                    {
                        // ≈сли этот результат не пустой
                        if (ResultsArray[i] != null)
                        {
                            for (int j = 0; j < ResultsArray[i].Length; j++)
                            {
                                // ѕараметр parameterNumber представл€ет собой индекс байта данных данного результата - j.
                                // ћы также должны отметить правый сдвиг области данных размером CELL_DATA_SIZE относительно resultSetOffset.
                                // » смещение разного размера области данных данного результата относительно других. (m_ResultSetOffset). 
                                int parameterNumber = m_ResultSetOffset[i] + j;
                                ResultsArray[i][j] = resultsArrayRaw[parameterNumber];
                            }
                        }
                    }
                }
            }
            // метод старый.
            else if (FetchResultsFile())
            {
                // получим результаты измерений дл€ заданного подразделени€
                for (int i = 0; i < ResultsArray.Length; i++)
                {
                    if (ResultsArray[i] != null)
                    {
                        bool emptyFlag = true;
                        for (int j = 0; j < ResultsArray[i].Length; j++)
                        {
                            // This path indexes the cached whole file directly; for bank 1 cell 1
                            // the set at offset 78 starts at 423 - 407 + 78 = 94.
                            int parameterNumber = resultSetOffset - CELL_DATA_SIZE + m_ResultSetOffset[i] + j;
                            ResultsArray[i][j] = m_ResultsDataList[parameterNumber];
                            if (m_ResultsDataList[parameterNumber] != (byte)0xFF)
                            {
                                emptyFlag = false;
                            }
                        }
                        // On this path a set whose bytes are all 0xFF becomes null, even though
                        // its metadata bit was set.
                        if (emptyFlag)
                        {
                            ResultsArray[i] = null;
                        }
                    }
                }
            }

            return ResultsArray;
        }
        #endregion PublicMethods

        #region ProtectedMethods
        /// <summary>
        /// Looks up one measurement's bit and fetches metadata on first use, as the two-argument
        /// IsEmpty does; the cast relies on CreateMetadata below.
        /// </summary>
        protected bool IsEmpty(int bank, int cell, int measurement)
        {
            if (m_Metadata == null && !FetchMetadataFile())
            {
                return true;
            }
            return ((ResultsFileMetadataMPI520)m_Metadata).GetState(bank, cell, measurement) == ResultsFileMetadata.State.EMPTY;
        }
 
         protected override int GetExpectedDataCount(int bank, int cell)
         {
            // Banks hold 99 cells and both numbers are 1-based; bank 2 cell 1 gives 16 + 100 * 407
            // = 40716, the end of that cell.
            return HEADER_SIZE + (99 * (bank - 1) + cell) * CELL_DATA_SIZE; 
         }
 
        protected override ResultsFileMetadata CreateMetadata(byte[] data)
        {
            return new ResultsFileMetadataMPI520(data);
        }
        #endregion ProtectedMethods
    }
}
