/*
 * Reads PAT806 memory cells either from a saved file or from a meter over a serial port, and
 * splits each 138-byte cell into 13 result-set slots. The abstract CellFetcherPAT806 owns the slot
 * size and offset tables built by Init. It implements FetchCell on top of the bytes that each
 * subclass supplies through FetchCellData. The file fetcher checks the file header once in its
 * constructor and then reads each cell at a computed position. The serial fetcher sends commands
 * through the injected query delegate and caches the last written cell of each bank. Both
 * constructors call Init, which must run before FetchCell is used.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.PAT806
{
    abstract class CellFetcherPAT806 : Telbetor.Memory.BankCell.ICellDataFetcher, Telbetor.IDataFetcher
    {
        public abstract int GetLastWrittenCell(int bank);
        public abstract bool IsEmpty(int bank, int cell);
        protected abstract byte[] FetchCellData(int bankNumber, int cellNumber);

        /// <summary>
        /// A null from FetchCellData gives a null result, and a one-byte reply gives a CellData
        /// with null slots. Otherwise slot i is copied from offset m_ResultSetOffset[i] for
        /// m_ResultSetSize[i] bytes, so the reply must hold at least 138 bytes. Bytes past 138,
        /// such as the last two of a 140-byte file record, are ignored.
        /// </summary>
        public BankCell.CellData FetchCell(int bankNumber, int cellNumber)
        {
            BankCell.CellData cellData = null;
            byte[] cellDataRead = null;

            cellDataRead = FetchCellData(bankNumber, cellNumber);
            if (cellDataRead != null)
            {
                if (cellDataRead.Length == 1)
                {
                    return new BankCell.CellData(cellNumber, null);
                }
                else
                {
                    ResultsSetData[] slots = new ResultsSetData[SLOTS_COUNT];

                    // The loop count comes from SLOTS_COUNT, which must equal the length of both
                    // tables built in Init.
                    for (int i = 0; i < slots.Length; i++)
                    {
                        int resultsSetSize = m_ResultSetSize[i];
                        int resultSetOffset = m_ResultSetOffset[i];
                        byte[] resultSetBytes = new byte[resultsSetSize];
                        Array.Copy(cellDataRead, resultSetOffset, resultSetBytes, 0, resultsSetSize);
                        slots[i] = new ResultsSetData(resultSetBytes, 0);
                    }

                    cellData = new BankCell.CellData(cellNumber, slots);
                }
            }

            return cellData;
        }

        protected List<byte> m_ResultsDataList;

        protected int RLN_RESULT_SET_SIZE;
        protected int RPE_RESULT_SET_SIZE;
        protected int RISO_RESULT_SET_SIZE;
        protected int ISUB_RESULT_SET_SIZE;
        protected int IPE_RESULT_SET_SIZE;
        protected int IDELTA_RESULT_SET_SIZE;
        protected int IT_RESULT_SET_SIZE;
        protected int IL_RESULT_SET_SIZE;
        protected int IP_RESULT_SET_SIZE;
        protected int UR_RESULT_SET_SIZE;
        protected int UP_RESULT_SET_SIZE;
        protected int S_RESULT_SET_SIZE;
        protected int CELL_DATA_RESULT_SET_SIZE;
        
        protected int RLN_RESULT_SET_OFFSET;
        protected int RPE_RESULT_SET_OFFSET;
        protected int RISO_RESULT_SET_OFFSET;
        protected int ISUB_RESULT_SET_OFFSET;
        protected int IPE_RESULT_SET_OFFSET;
        protected int IDELTA_RESULT_SET_OFFSET;
        protected int IT_RESULT_SET_OFFSET;
        protected int IL_RESULT_SET_OFFSET;
        protected int IP_RESULT_SET_OFFSET;
        protected int UR_RESULT_SET_OFFSET;
        protected int UP_RESULT_SET_OFFSET;
        protected int S_RESULT_SET_OFFSET;
        protected int CELL_DATA_RESULT_SET_OFFSET;

        protected int[] m_ResultSetSize;
        protected int[] m_ResultSetOffset;

        /// <summary>
        /// CELL_SIZE equals the sum of the 13 slot sizes set in Init: ten 8-byte slots plus 24, 14
        /// and 20, that is 80 + 24 + 14 + 20 = 138.
        /// </summary>
        protected int CELL_SIZE = 138;
        protected int MAX_BANK = 10;
        protected int MAX_CELL = 99;
        protected int MAX_SLOT = 11;
        protected int SLOTS_COUNT = 13;//RLN, RPE, RISO, ISUB, IPE, IDELTA, IT, IL, IP, UR, UP, S, CELL_DATA

        /// <summary>
        /// Each offset is the running sum of the sizes before it, in slot order: RLN 0, RPE 8, RISO
        /// 16, ISUB 40, IPE 48, IDELTA 56, IT 64, IL 72, IP 80, UR 88, UP 96, S 104 and CELL_DATA
        /// 118, ending at 138. Changing one size shifts every later offset, and both arrays must
        /// keep this same slot order.
        /// </summary>
        protected void Init()
        {
            RLN_RESULT_SET_SIZE    = 8;
            RPE_RESULT_SET_SIZE    = 8;
            RISO_RESULT_SET_SIZE   = 24;
            ISUB_RESULT_SET_SIZE   = 8;
            IPE_RESULT_SET_SIZE    = 8;
            IDELTA_RESULT_SET_SIZE = 8;
            IT_RESULT_SET_SIZE     = 8;
            IL_RESULT_SET_SIZE     = 8;
            IP_RESULT_SET_SIZE     = 8;
            UR_RESULT_SET_SIZE     = 8;
            UP_RESULT_SET_SIZE     = 8;
            S_RESULT_SET_SIZE      = 14;
            CELL_DATA_RESULT_SET_SIZE = 20;

            RLN_RESULT_SET_OFFSET    = 0;
            RPE_RESULT_SET_OFFSET    = RLN_RESULT_SET_OFFSET + RLN_RESULT_SET_SIZE;
            RISO_RESULT_SET_OFFSET   = RPE_RESULT_SET_OFFSET + RPE_RESULT_SET_SIZE;
            ISUB_RESULT_SET_OFFSET   = RISO_RESULT_SET_OFFSET + RISO_RESULT_SET_SIZE;
            IPE_RESULT_SET_OFFSET    = ISUB_RESULT_SET_OFFSET + ISUB_RESULT_SET_SIZE;
            IDELTA_RESULT_SET_OFFSET = IPE_RESULT_SET_OFFSET + IPE_RESULT_SET_SIZE;
            IT_RESULT_SET_OFFSET     = IDELTA_RESULT_SET_OFFSET + IDELTA_RESULT_SET_SIZE;
            IL_RESULT_SET_OFFSET     = IT_RESULT_SET_OFFSET + IT_RESULT_SET_SIZE;
            IP_RESULT_SET_OFFSET     = IL_RESULT_SET_OFFSET + IL_RESULT_SET_SIZE;
            UR_RESULT_SET_OFFSET     = IP_RESULT_SET_OFFSET + IP_RESULT_SET_SIZE;
            UP_RESULT_SET_OFFSET     = UR_RESULT_SET_OFFSET + UR_RESULT_SET_SIZE;
            S_RESULT_SET_OFFSET      = UP_RESULT_SET_OFFSET + UP_RESULT_SET_SIZE;
            CELL_DATA_RESULT_SET_OFFSET = S_RESULT_SET_OFFSET + S_RESULT_SET_SIZE;


            m_ResultSetSize = new int[] { RLN_RESULT_SET_SIZE, 
                                          RPE_RESULT_SET_SIZE, 
                                          RISO_RESULT_SET_SIZE, 
                                          ISUB_RESULT_SET_SIZE, 
                                          IPE_RESULT_SET_SIZE, 
                                          IDELTA_RESULT_SET_SIZE, 
                                          IT_RESULT_SET_SIZE, 
                                          IL_RESULT_SET_SIZE, 
                                          IP_RESULT_SET_SIZE, 
                                          UR_RESULT_SET_SIZE, 
                                          UP_RESULT_SET_SIZE, 
                                          S_RESULT_SET_SIZE,
                                          CELL_DATA_RESULT_SET_SIZE
                                        };

            m_ResultSetOffset = new int [] { RLN_RESULT_SET_OFFSET, 
                                             RPE_RESULT_SET_OFFSET, 
                                             RISO_RESULT_SET_OFFSET, 
                                             ISUB_RESULT_SET_OFFSET, 
                                             IPE_RESULT_SET_OFFSET, 
                                             IDELTA_RESULT_SET_OFFSET, 
                                             IT_RESULT_SET_OFFSET, 
                                             IL_RESULT_SET_OFFSET, 
                                             IP_RESULT_SET_OFFSET, 
                                             UR_RESULT_SET_OFFSET, 
                                             UP_RESULT_SET_OFFSET, 
                                             S_RESULT_SET_OFFSET,
                                             CELL_DATA_RESULT_SET_OFFSET };
        }
    }

    class CellFetcherPAT806FromFile : CellFetcherPAT806
    {
        protected string m_FilePath;

        protected int CELL_SIZE_IN_FILE;
        protected int HEADER_SIZE;
        protected byte SW;

        public CellFetcherPAT806FromFile(string filePath)
        {
            m_FilePath = filePath;
            Init();
            // Each cell record in the file takes CELL_SIZE plus 2 bytes, 140 in all, after a
            // 64-byte header.
            CELL_SIZE_IN_FILE = CELL_SIZE + 2;
            HEADER_SIZE = 64;
            SW = 0x02; //i.e. PAT806

            HeaderRead(filePath);
        }

        /// <summary>
        /// The last two header bytes hold a CRC over the first 62, read by BitConverter in machine
        /// byte order, and byte 23 must equal SW. Any I/O failure becomes FILEERROR, and a CRC or
        /// SW mismatch becomes ERRORFILESTRUCTURE. Both checks run only when all 64 header bytes
        /// were read.
        /// </summary>
        private void HeaderRead(string filePath)
        {
            byte[] header = new byte[HEADER_SIZE];
            int bytesRead = 0;
            try
            {
                using (FileStream fileStream = new FileStream(m_FilePath, FileMode.Open, FileAccess.Read))
                {
                    fileStream.Seek(0, SeekOrigin.Begin);
                    bytesRead = fileStream.Read(header, 0, header.Length);
                }
            }
            catch (Exception)
            {
                throw new FetchException(ErrorID.FILEERROR);
            }

            if (bytesRead == header.Length)
            {
                UInt16 crcCalculated = Crc.Calculate(header, 0, header.Length - 2);
                UInt16 crcExpected = BitConverter.ToUInt16(header, 62);
                if (crcExpected != crcCalculated || (header[23] != SW))
                {
                    throw new FetchException(ErrorID.ERRORFILESTRUCTURE);
                }
            }
        }
        /// <summary>
        /// Every bank reports 99 cells and IsEmpty always returns false, so for files the emptiness
        /// of a cell is decided later from its bytes.
        /// </summary>
        public override int GetLastWrittenCell(int bank)
        {
            return 99;
        }

        public override bool IsEmpty(int bank, int cell)
        {
            return false;
        }

        protected override byte[] FetchCellData(int bankNumber, int cellNumber)
        {
            byte[] readBuffer = new byte[CELL_SIZE_IN_FILE];
            // Banks and cells are 1-based, and each bank spans 99 records. For example, bank 2,
            // cell 1 starts at 64 + (0 + 99) * 140 = 13924.
            int offset = HEADER_SIZE + (cellNumber-1 + (bankNumber-1)*99) * CELL_SIZE_IN_FILE;
            int bytesRead = 0;
            try
            {
                // The file is opened again for each cell, so no handle is held between calls.
                using (FileStream fileStream = new FileStream(m_FilePath, FileMode.Open, FileAccess.Read))
                {
                    fileStream.Seek(offset, SeekOrigin.Begin);
                    bytesRead = fileStream.Read(readBuffer, 0, readBuffer.Length);
                }
            }
            catch (Exception)
            {
                throw new FetchException(ErrorID.FILEERROR);
            }
            // A short read, such as one near the end of the file, returns null, and FetchCell
            // passes that on as a null CellData.
            if (bytesRead == readBuffer.Length)
            {
                return readBuffer;
            }

            return null;
        }
    }

    class CellFetcherPAT806FromSerialPort : CellFetcherPAT806
    {
        protected int m_MeterID;
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        /// <summary>
        /// One cache entry per bank, indexed by bank - 1, so banks 1 to 10 are valid. A null entry
        /// means that bank has not been queried yet.
        /// </summary>
        protected int?[] m_LastWrittenCell = new int?[10];

        public CellFetcherPAT806FromSerialPort(int meterID, ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_MeterID = meterID;
            m_SerialPort = serialPort;
            m_Query = query;
            Init();
        }

        /// <summary>
        /// The first call for a bank sends 0x4F and the bank number with a CRC, and takes the first
        /// reply byte as the last written cell. With no reply it falls back to
        /// MeterParams.CellCounts for this meter ID. The value is then cached for the lifetime of
        /// the fetcher, so later writes on the meter are not seen.
        /// </summary>
        public override int GetLastWrittenCell(int bank)
        {
            if (m_LastWrittenCell[bank - 1] == null)
            {
                int lastWrittenCell = MeterParams.CellCounts[m_MeterID - 1];
                byte[] commandDataResponse = m_Query(m_SerialPort, Crc.Add(new byte[] { 0x4F, (byte)bank }), new int[] { 0x03 }, true);
                if (commandDataResponse != null && commandDataResponse.Length > 0)
                {
                    lastWrittenCell = commandDataResponse[0];
                }
                m_LastWrittenCell[bank - 1] = lastWrittenCell;
            }

            return (int)m_LastWrittenCell[bank - 1];
        }

        public override bool IsEmpty(int bank, int cell)
        {
            // For example, with last written cell 5, cell 6 is empty and cell 5 is not.
            bool isEmpty = (cell > GetLastWrittenCell(bank));
            return isEmpty;
        }
        protected override byte[] FetchCellData(int bankNumber, int cellNumber)
        {
            byte[] commandBytes = null;
            
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            // The request is three bytes in the order command, cell, bank, each cast to a byte.
            // Crc.Add then appends the CRC.
            bw.Write((byte)0x44); //READ CELL COMMAND
            bw.Write((byte)cellNumber);  //requested cell number
            bw.Write((byte)bankNumber);  //requested bank number

            commandBytes = ms.ToArray();

            // The second expected value, CELL_SIZE + 2, is 140, the same as the record length used
            // in the file format.
            return m_Query(m_SerialPort, Crc.Add(commandBytes), new int[] { 0x03, (CELL_SIZE + 2) }, true);
        }
    }
}
