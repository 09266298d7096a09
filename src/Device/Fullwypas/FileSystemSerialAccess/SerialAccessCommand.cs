using System;
using System.Collections.Generic;
using System.Linq;
using Telbetor.Common.FileSystem;
using System.Threading;
using System.IO;
using System.IO.Ports;
using Telbetor.Common.FileSystem.DOS;


namespace Telbetor.Device.Fullwypas.FileSystemSerialAccess
{
    /// <summary>
    /// Builds the device's file commands and sends them over a serial port. Every request is a
    /// length byte, then 'K' and a command letter, then arguments; Crc.Add appends the checksum. A
    /// read keeps its state in fields, so one instance must not run two reads at once.
    /// </summary>
    class SerialAccessCommand
    {
        // Package protocol defines (without adding CRC)
        private const int FRAME_LENGHT = 139;
        /// <summary>
        /// A data frame is 1 id + 1 status + 2 chunk number + 1 valid count + 132 data + 2 trailing
        /// bytes = 139 (FRAME_LENGHT). Reads and writes both carry at most 132 payload bytes per
        /// chunk.
        /// </summary>
        private const int CHUNK_LENGHT = 132;


        // Communication
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;
        protected QueryWithProgress.QueryDelegateWithProgress m_QueryWithProgress;

        // Fetching measurements
        protected FileChunkSpecs m_Specs;
        /// <summary>
        /// Goes down by each chunk's valid byte count. It must reach zero before the 'T' end packet
        /// arrives, or the end counts as early.
        /// </summary>
        protected uint m_BytesToRead;

        private int m_ChunksToRead;
        private int m_ChunkNumber;
        private List<byte> m_FileDataList = new List<byte>(); // data obtained from file
        /// <summary>
        /// Bytes arrive in pieces of any size. They build up here until a whole frame or end packet
        /// can be parsed.
        /// </summary>
        private Queue<byte> m_ResponseQueue = new Queue<byte>(); // data obtained in one 'protocol' package

        // Constructor
        public SerialAccessCommand(
            ISerialPort serialPort,
            Query.SimpleQueryDelegate query,
            QueryWithProgress.QueryDelegateWithProgress queryWithProgress)
        {
            // Assuming that serial port is open and initialized and application is in server mode
            m_SerialPort = serialPort;
            m_Query = query;
            m_QueryWithProgress = queryWithProgress;
        }


        // Free download
        public byte[] ReadBytes(string path, uint seekPosition, uint bytesToRead)
        {
            // The fields below are reset on every read.
            m_Specs = GetFileRapidInitialize(path, seekPosition, bytesToRead);
            if (m_Specs == null)
                return null;

            m_FileDataList.Clear();
            m_ChunksToRead = (int)m_Specs.m_ChunksCount;
            m_BytesToRead = m_Specs.m_FileSize;

            // Start thread that reads data with progress after it is received
            Thread thread = new Thread(GetFileRapidTransfer);
            // true switches on progress events in the query.
            thread.Start(true);
            // Join blocks until the transfer thread ends. ReadBytes therefore returns only after
            // every callback has run and m_FileDataList is complete.
            thread.Join(); // waiting for end of transmisson (without progress)
            thread = null;

            // Anything other than the size announced by the initialise step gives null, including
            // data cut short by an early end packet.
            if (m_FileDataList.Count == m_Specs.m_FileSize)
                return m_FileDataList.ToArray();
            else
                return null;
        }


        /* Get file methods */

        // Get file: first command in sequence
        private FileChunkSpecs GetFileRapidInitialize(string path, uint seekPosition, uint bytesToRecieve)
        {
            // An empty path throws instead of returning null.
            if (path == null || path == string.Empty)
                throw new FetchException(ErrorID.INVALIDPARAMETERS);

            // Get file binary representation
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            writer.Write((byte)0);
            writer.Write((byte)'K');
            writer.Write((byte)'H');
            // A count of zero selects 'I' (whole file). Otherwise 's' is followed by the seek and
            // the count as little-endian uint32 values.
            if (seekPosition >= 0 && bytesToRecieve > 0)
            {
                writer.Write('s');
                writer.Write(seekPosition);
                writer.Write(bytesToRecieve);
            }
            else
            {
                writer.Write((byte)'I');
            }
            // BinaryWriter writes the string with a 7-bit-encoded length prefix and no zero
            // terminator, unlike the other path commands.
            writer.Write(path);
            byte[] outputBuffer = memoryStream.ToArray();
            // The length byte does not count itself. E.g. 0,'K','H','I' plus a 5-char path with
            // its 1-byte prefix is 10 bytes, so byte 0 becomes 9. The cast keeps only the low
            // eight bits.
            outputBuffer[0] = (byte)(outputBuffer.Length - 1);

            // Execute command and get answer
            byte[] response = m_Query(m_SerialPort, Crc.Add(outputBuffer), new[] { 1, 10 }, true);
            // The reply is 'S', a DOS status, the file size as uint32 and the chunk count as
            // uint16: exactly 8 bytes.
            if (response == null || response.Length != 8)
                return null;

            // Convert to structure
            byte resultChar = response[0];
            DOSStatus dosStatus = (DOSStatus)response[1];
            if (resultChar != 'S' || dosStatus != DOSStatus.NO_ERROR)
                return null;

            // E.g. bytes 2C 01 00 00 give 300 bytes, sent as 3 chunks (132 + 132 + 36).
            uint fileSize = BitConverter.ToUInt32(response, 2); // bytes, from little endian array
            ushort chunksCount = BitConverter.ToUInt16(response, 6); // packets, from little endian array
            return new FileChunkSpecs(fileSize, chunksCount);
        }


        // Get file: second command in sequence
        private void GetFileRapidTransfer(object data)
        {
            // Thread.Start passes the flag boxed as object.
            bool callEvents = (bool)data;

            // Get file binary representation
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            writer.Write((byte)0);
            writer.Write((byte)'K');
            writer.Write((byte)'H');
            // 'T' streams the chunks set up by the preceding 'H' request, so
            // GetFileRapidInitialize must run first.
            writer.Write((byte)'T');
            byte[] outputBuffer = memoryStream.ToArray();
            outputBuffer[0] = (byte)(outputBuffer.Length - 1);

            // Clear response queue
            m_ResponseQueue.Clear();
            // Chunk numbers restart at zero for every transfer, and frames are expected in order.
            m_ChunkNumber = 0;
            // ReadCallback receives each incoming block. Its return value is the progress, and 100
            // marks the transfer finished.
            m_QueryWithProgress(
                m_SerialPort,
                Crc.Add(outputBuffer),
                new QueryWithProgress.ReadProgressCallback(
                    ReadCallback), callEvents);

       }


        /// <summary>
        /// Parses whatever is queued and returns progress from 0 to 100. Bytes that do not yet make
        /// a whole packet stay queued for the next call.
        /// </summary>
        private int ReadCallback(byte[] data)
        {
            // Put all data into queue
            foreach (byte b in data)
                m_ResponseQueue.Enqueue(b);

            // Get packages
            while (m_ResponseQueue.Count >= 3) //header len
            {
                // Check of data package
                if (m_ResponseQueue.Count >= FRAME_LENGHT)
                {
                    // The CRC is checked on the first 139 queued bytes. On a mismatch one byte is
                    // dropped and the check repeats, which brings the parser back in step after
                    // noise.
                    switch (Crc.CheckAndTrim(m_ResponseQueue.ToArray(), 0, (int)FRAME_LENGHT) != null)
                    {
                        case true:
                            lock (m_FileDataList)
                            {
                                byte answerId = m_ResponseQueue.Dequeue();
                                DOSStatus answerStatus = (DOSStatus)m_ResponseQueue.Dequeue();
                                ushort chunkNumber = BitConverter.ToUInt16(
                                    new byte[] { m_ResponseQueue.Dequeue(), m_ResponseQueue.Dequeue() }, 0);
                                byte validBytesCount = m_ResponseQueue.Dequeue();

                                if (answerId != 'D') ErrorHandle("[ReadCallback] Bad answer ID!");
                                if (answerStatus != DOSStatus.NO_ERROR) ErrorHandle("[ReadCallback] Bad DOS status!");
                                if (chunkNumber != m_ChunkNumber) ErrorHandle("[ReadCallback] Bad chunk number!");
                                if (validBytesCount == 0) ErrorHandle("[ReadCallback] Bad data part size!");

                                byte[] dataPart = new byte[validBytesCount];
                                // All 132 data bytes are dequeued even when fewer are valid, so
                                // the next frame starts in step. Only the first validBytesCount
                                // are kept.
                                for (int i = 0; i < CHUNK_LENGHT; i++)
                                {
                                    if (i < validBytesCount)
                                        dataPart[i] = m_ResponseQueue.Dequeue();
                                    else
                                        m_ResponseQueue.Dequeue(); // cut off last bytes 
                                }
                                m_ResponseQueue.Dequeue(); // \r - for debug
                                m_ResponseQueue.Dequeue(); // \n - for debug

                                // Add to received data
                                m_FileDataList.AddRange(dataPart);
                                m_ChunkNumber++;
                                // If the device sends more bytes than announced, this uint wraps
                                // to a large value and the end packet then counts as early.
                                m_BytesToRead -= validBytesCount;
                            }
                            break;
                        default:
                            m_ResponseQueue.Dequeue(); // CRC not correct, drop first byte and go on
                            break;
                    }
                }
                // Check of final packet
                else if (m_ResponseQueue.Count == 3)
                {
                    var trimmed = Crc.CheckAndTrim(m_ResponseQueue.ToArray(), 0, (int)3);
                    // The end packet is exactly three queued bytes that pass the CRC check and
                    // start with 'T'.
                    if (trimmed != null && trimmed[0] == 'T')
                    {
                        if (m_BytesToRead > 0)
                        {
                            ErrorHandle("[ReadCallback] Termination before all data received!");
                            // Returning 100 ends the transfer in both cases. ReadBytes rejects the
                            // short data through its size check.
                            return 100; // terminate thread, incomplete data is rejected by the caller
                        }
                        else // Everything OK, terminate connection
                            return 100; // 100% = - terminate thread
                    }
                    else // Not all data in queue, get out to wait for next data block
                        return GetReadProgress();
                }
                else
                {
                    return GetReadProgress();
                }
            }

            // Reached when the queue drops below 3 bytes after frames have been consumed.
            return GetReadProgress();
        }


        // Return progress of reading.
        private int GetReadProgress()
        {
            // E.g. chunk 2 of 3 gives 2 * 100 / 3 = 66. Integer division rounds down, so 100 is
            // reached only after the last chunk.
            if (m_Specs != null && m_Specs.m_ChunksCount != 0)
            {
                return (int)(m_ChunkNumber * 100 / m_Specs.m_ChunksCount); // 1 - 100
            }
            else // not enough data, return 0
                return 0;
        }


        // On error
        private void ErrorHandle(string description)
        {
            // Do nothing...
        }


        /* Put file methods */
        // On error, function does report failure, and free card has probably file corrupted/empty
        public bool PutFile(string path, byte[] data)
        {
            // Null or empty data returns false before anything is sent, so a zero-length file
            // cannot be written. The order is 'S' with the path, then 'T' chunks numbered from 0,
            // then 'A'. The first failure stops the sequence and 'A' is not sent.
            if (path != null && path != "" && data != null && data.Length > 0)
            {
                if (PutFileBegin(path))
                {
                    int bytesToPut = data.Length;
                    int sentBytesCount = 0;
                    ushort chunkNumber = 0;
                    bool success = true;

                    while (bytesToPut > 0 && success != false)
                    {
                        // create chunk of data acc. length needed
                        byte[] dataChunk = new byte[bytesToPut > CHUNK_LENGHT ? CHUNK_LENGHT : bytesToPut];
                        for (int i = 0; i < dataChunk.Length; i++)
                        {
                            dataChunk[i] = data[sentBytesCount++];
                            bytesToPut--;
                        }

                        // Put another file chunk
                        success = PutFileContinue(chunkNumber++, dataChunk);
                    }

                    // Terminate and close all files
                    if (success && PutFileEnd())
                        return true;
                }
            }

            return false;
        }


        private bool PutFileBegin(string path)
        {
            // Each char is cast to a byte, keeping its low eight bits. No terminator is added,
            // because the length field bounds the path.
            byte[] data = new byte[path.Length];
            int i = 0;
            foreach (char c in path)
                data[i++] = (byte)c;

            return PutFile((char)'S', 0, data); // Start ('S')
        }


        private bool PutFileContinue(ushort chunkNumber, byte[] data)
        {
            return PutFile((char)'T', chunkNumber, data); // Continue ('T')
        }


        private bool PutFileEnd()
        {
            return PutFile((char)'A', 0, null); // Terminate ('A')
        }


        /// <summary>
        /// Request layout: length, 'K', 'P', command, data length (one byte), chunk number (uint16
        /// little endian), data.
        /// </summary>
        private bool PutFile(char command, ushort chunkNumber, byte[] data)
        {
            // Prepare command
            // Formatted as Start+Continue:data[chunkLength]+Terminate
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            writer.Write((byte)0); // field will be filled later
            writer.Write((byte)('K'));
            writer.Write((byte)('P'));
            writer.Write((byte)command);
            // The data length travels as a single byte. 132-byte chunks always fit, but a path
            // must stay at or under 255 characters.
            writer.Write((byte)((data == null) ? 0 : data.Length));
            writer.Write((ushort)chunkNumber);
            if (data != null)
                writer.Write(data);
            byte[] outputBuffer = memoryStream.ToArray();
            outputBuffer[0] = (byte)(outputBuffer.Length - 1);

            // Execute command and get answer
            byte[] response = m_Query(m_SerialPort, Crc.Add(outputBuffer), new[] { 1, 10 }, true);
            // The reply is 8 bytes with the DOS status first. Any other length counts as failure.
            if (response == null || response.Length != 8)
                return false;

            // Convert to structure
            DOSStatus dosStatus = (DOSStatus)response[0];
            if (dosStatus != DOSStatus.NO_ERROR)
                return false;
            else
                return true;
        }


        /* List directory manipulation command */
        public Telbetor.Common.FileSystem.Entry ListDirectory(string path)
        {
            // Listing keeps state on the device. A non-empty path starts a listing and returns the
            // first entry; an empty or null path returns the next one. The result is null at the
            // end or on any error.
            int number = 0;
            string name = "";
            ushort size = 0;


            // Prepare command
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            writer.Write((byte)0); // field will be filled later
            writer.Write((byte)('K'));
            writer.Write((byte)('L'));

            // Add path as string
            if (path != null && path != "")
            {
                foreach (char c in path)
                    writer.Write(c);
            }

            // Finish
            writer.Write((byte)0);
            byte[] outputBuffer = memoryStream.ToArray();
            outputBuffer[0] = (byte)(outputBuffer.Length - 1);

            // Execute command and get answer
            byte[] response = m_Query(m_SerialPort, Crc.Add(outputBuffer), new[] { 1, 10 }, true);
            // Reply layout: status, name length, a 16-byte name field, size as uint16 at 18, type
            // at 20, permission at 21. That needs at least 22 bytes.
            if (response == null || response.Length < 22)
                return null;

            // Convert to structure
            DOSStatus dosStatus = (DOSStatus)response[0];
            if (dosStatus != DOSStatus.NO_ERROR)
                return null;

            number = 0;
            name = "";
            size = 0;

            number = response[1];
            // A name length of 0 marks the end of the listing.
            if (number > 0)
            {
                // Get name
                for (int i = 0; i < 16; i++)
                {
                    char c = (char)(response[i + 2]);
                    // Bytes past the name length pad the 16-byte field and are skipped. A length
                    // above 16 still yields at most 16 characters.
                    if (i < number)
                        name += c;
                }

                // Get rest
                size = BitConverter.ToUInt16(response, 18);
                EntryType type = (EntryType)response[20];
                Permission permission = (Permission)response[21];
                Telbetor.Common.FileSystem.Entry entry = new Telbetor.Common.FileSystem.Entry(name, type, permission);
                // Here size is used only to flag empty files.
                if (type == EntryType.FILE && size == 0)
                    entry.Empty = true; // empty file
                return entry;
            }
            return null;
        }


        /* Create directory command */
        public bool CreateDir(string path)
        {
            // Prepare command
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            writer.Write((byte)0); // field will be filled later
            writer.Write((byte)('K'));
            writer.Write((byte)('T'));

            // Add path as string
            if (path != null && path != "")
            {
                // Only the slash right after the colon is dropped, e.g. "A0:/Logs" is sent as
                // "A0:Logs". ListDirectory sends its paths unchanged.
                path = path.Replace(":/", ":");
                foreach (char c in path)
                    writer.Write(c);
            }

            // Finish
            writer.Write((byte)0);
            byte[] outputBuffer = memoryStream.ToArray();
            outputBuffer[0] = (byte)(outputBuffer.Length - 1);

            // Execute command and get answer
            byte[] response = m_Query(m_SerialPort, Crc.Add(outputBuffer), new[] { 1, 10 }, true);
            if (response == null || response.Length != 8)
                return false;

            // Convert to structure
            return (0 == response[0]);
        }


        /* Delete file command */
        public bool Delete(string path)
        {
            // Prepare command
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            writer.Write((byte)0); // field will be filled later
            writer.Write((byte)('K'));
            writer.Write((byte)('M'));

            // Add path as string
            if (path != null && path != "")
            {
                // As in CreateDir, "A0:/x" is sent as "A0:x".
                path = path.Replace(":/", ":");
                foreach (char c in path)
                    writer.Write(c);
            }

            // Finish
            writer.Write((byte)0);
            byte[] outputBuffer = memoryStream.ToArray();
            outputBuffer[0] = (byte)(outputBuffer.Length - 1);

            // Execute command and get answer
            byte[] response = m_Query(m_SerialPort, Crc.Add(outputBuffer), new[] { 1, 10 }, true);
            if (response == null || response.Length != 8)
                return false;

            // Convert to structure
            return (0 == response[0]);
        }


        /* Erase disc command */
        public bool Erase()
        {
            // Prepare command
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            writer.Write((byte)0); // field will be filled later
            writer.Write((byte)('K'));
            writer.Write((byte)('E'));
            byte[] outputBuffer = memoryStream.ToArray();
            outputBuffer[0] = (byte)(outputBuffer.Length - 1);

            // Execute command and get answer
            byte[] response = m_Query(m_SerialPort, Crc.Add(outputBuffer), new[] { 1, 10 }, true);
            if (response == null || response.Length != 8)
                return false;

            // Convert to structure
            return (6 == response[0]);
        }


        /* Format partition */
        public bool FormatPartition(char discLabel, char partitionLabel)
        {
            // Prepare command
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            writer.Write((byte)0); // field will be filled later
            writer.Write((byte)('K'));
            writer.Write((byte)('F'));
            writer.Write((byte)discLabel);
            writer.Write((byte)partitionLabel);
            byte[] outputBuffer = memoryStream.ToArray();
            outputBuffer[0] = (byte)(outputBuffer.Length - 1);

            // Execute command and get answer
            byte[] response = m_Query(m_SerialPort, Crc.Add(outputBuffer), new[] { 1, 10 }, true);
            if (response == null || response.Length != 8)
                return false;

            // Convert to structure
            return (6 == response[0]);
        }


        /* Get disc information */
        public class DiscInfo
        {
            public uint m_PagesCount;
            public uint m_PageSize;
        }
        public DiscInfo GetDiscInfo(char discLabel)
        {
            // Prepare command
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(memoryStream);
            writer.Write((byte)0); // field will be filled later
            writer.Write((byte)('K'));
            writer.Write((byte)('I'));
            writer.Write((byte)discLabel);
            byte[] outputBuffer = memoryStream.ToArray();
            outputBuffer[0] = (byte)(outputBuffer.Length - 1);

            // Execute command and get answer
            byte[] response = m_Query(m_SerialPort, Crc.Add(outputBuffer), new[] { 1, 10 }, true);
            // Byte 0 is not checked. The page count is a uint32 at 1 and the page size a uint32 at
            // 5, so shorter replies give null.
            if (response == null || response.Length < 9)
                return null;

            // Convert to structure
            return new DiscInfo()
            {
                m_PagesCount = BitConverter.ToUInt32(response, 1),
                m_PageSize = BitConverter.ToUInt32(response, 5)
            };
        }
    }
}
