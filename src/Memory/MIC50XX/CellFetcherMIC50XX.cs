using System;
using System.Collections.Generic;
using System.Linq;
using Telbetor.Common;
using Telbetor.Memory.Common;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.MIC50XX.Basic;
using Telbetor.Memory.MIC50XX.Rcont;
using Telbetor.Memory.MIC50XX;
using Telbetor.Memory.MIC50XX.Riso;
using System.IO;
using Telbetor.Memory;

namespace Telbetor.Memory.MIC50XX
{
    /// <summary>
    /// Класс получения данных для счетчиков семейства MIC-50XX
    /// </summary>
    internal class CellFetcherMIC50XX : ICellDataFetcher, IDataFetcher
    {
        /// <summary>
        /// Модель прибора        
        /// </summary>
        private int m_MeterModel;

        /// <summary>
        /// Объект доступа к последовательному порту        
        /// </summary>
        protected ISerialPort m_SerialPort;

        /// <summary> 
        /// Делегат асинхронного запроса    
        /// </summary>
        protected Query.SimpleQueryDelegate m_Query;              
 
        /// <summary>
        /// Список данных полученных из ячейки
        /// </summary>
        protected List<Byte> m_ResultsDataList;

        
        /// <summary>
        /// Последние записанные ячейки для каждого банка
        /// </summary>
        protected int?[] m_LastWrittenCell = new int?[10];        

        #region CONSTANSTS

        /// <summary>
        ///  Максимальный размер результата одного банка памяти в мегаомметрах MIC-50XX
        /// </summary>               
        protected int RCONT_RESULT_SET_SIZE;
        protected int RISO_RESULT_SET_SIZE;        
        protected int BASIC_FLAGS_RESULT_SET_SIZE;
        protected int BASIC_CRC_RESULT_SET_SIZE;
        
        /// <summary>
        /// Смещения полей результатов
        /// </summary>
        protected int BASIC_FLAGS_RESULT_SET_OFFSET;        
        protected int RCONT_RESULT_SET_OFFSET;
        protected int RISO_RESULT_SET_OFFSET;        
        protected int BASIC_CRC_RESULT_SET_OFFSET;

        protected int[] m_ResultSetSize;
        protected int[] m_ResultSetOffset;

        /// <summary>
        /// Размер ячейки
        /// </summary>
        protected int CELL_SIZE = 124;
        
        /// <summary>
        /// Количество банков памяти
        /// </summary>
        protected int MAX_BANK = 10;
        
        /// <summary>
        /// Количество ячеек в одном банке
        /// </summary>
        protected int MAX_CELL = 99;

        /// <summary>
        /// Максимальное количество слотов
        /// </summary>
        protected int MAX_SLOT = 5;

        /// <summary>
        /// Количество полей записи ячейки
        /// </summary>
        protected int SLOTS_COUNT = 4;
        #endregion

        /// <summary>
        /// Конструктор класса
        /// </summary>        
        /// <param name="serialPort">объект доступа к последовательному порту</param>
        /// <param name="query">делегат подпрограммы запроса к прибору</param>        
        public CellFetcherMIC50XX(ISerialPort serialPort, Query.SimpleQueryDelegate query, int meterModel)
        {
             m_SerialPort = serialPort;
             m_Query = query;
             m_MeterModel = meterModel;

            Init();
        }

        /// <summary>
        /// Возвращает номер последней ячейки записанной в запрошенный банк.
        /// </summary>        
        /// <param name="bank">Номер банка памяти, для которого выполняется запрос.</param>
        /// <returns>Номер последней записанной ячейки.
        /// </returns>        
        public int GetLastWrittenCell(int bank)
        {
            // The result is cached per bank for the life of the instance, so later writes on the
            // meter are not seen. Valid banks are 1..10; any other value throws
            // IndexOutOfRangeException.
            if (m_LastWrittenCell[bank - 1] == null)
            {
                // If the meter gives no reply, the model's full cell count is used, so IsEmpty
                // then treats every cell as written.
                int lastWrittenCell = MeterParams.CellCounts[m_MeterModel - 1];
               

                byte[] ret = m_Query(m_SerialPort, Crc.Add(new byte[] { 0x4F, (byte)bank }), new int[] { 3 }, true);
                if (ret != null && ret.Length > 0)
                {
                    lastWrittenCell = ret[0];
                }

                m_LastWrittenCell[bank - 1] = lastWrittenCell;
            }

            return m_LastWrittenCell[bank - 1].Value;
        }

        /// <summary>
        /// Возвращает признак пустоты ячейки.
        /// </summary>        
        /// <param name="bank">Номер банка памяти, для которого выполняется запрос.</param>
        /// <param name="cell">Индекс запрашиваемой ячейки.</param>
        /// <returns>true - если ячейка с таким номером еще не была записана, иначе false.</returns>        
        public bool IsEmpty(int bank, int cell)
        {
            // Cells numbered above the last written one are empty, e.g. with last written 5, cell
            // 6 is empty.
            return cell > GetLastWrittenCell(bank);
        }

        /// <summary>
        /// Выполняет запрос и получает запись памяти
        /// </summary>        
        /// <param name="bankNumber">Номер запрашиваемого банка памяти(1..10).</param>        
        /// <param name="cellNumber">Индекс запрашиваемой ячейки.</param>
        /// <returns>Объект данных ячейки памяти(CellData).
        /// </returns>        
        public CellData FetchCell(int bankNumber, int cellNumber)
        {
            CellData result = null;
                        
            byte[] data = null;            

            data = FetchCellData(bankNumber, cellNumber);

            if (data != null)
            {
                // A one-byte 0xFF reply marks an empty cell and yields CellData without slots.
                if ((data.Length == 1)&&(data[0] == 0xFF))
                {   // пустая ячейка
                    return new CellData(cellNumber);
                }

                // A reply shorter than 124 bytes makes Array.Copy throw ArgumentException. All
                // slot time stamps are 0.
                ResultsSetData[] slots = new ResultsSetData[SLOTS_COUNT];
                for (int i = 0; i < slots.Length; i++)
                {
                    int size   = m_ResultSetSize[i];
                    int offset = m_ResultSetOffset[i];
                    byte[] slot = new byte[size];
                    Array.Copy(data, offset, slot, 0, size);
                    slots[i] = new ResultsSetData(slot, 0);
                }

                result = new CellData(cellNumber, slots);
            }

            return result;
        }

        /// <summary>
        /// Reads a bitmap of written cells for the bank. Bit j of byte i marks cell index i*8 + j.
        /// LastWrittenCell becomes the 1-based number of the highest set bit, e.g. byte 1 bit 2
        /// gives index 10 and last written 11. Bits beyond the model's cell count are ignored.
        /// </summary>
        CellsInformation LastCell(int bankNumber)
        {
            int cellsNumber = MeterParams.CellCounts[m_MeterModel - 1];
            byte[] ret = m_Query(m_SerialPort, Crc.Add(new byte[] { 0x50, (byte)bankNumber }), new int[] { 15 }, true);

            CellsInformation info = new CellsInformation(cellsNumber);            

            // With no reply, the info keeps the defaults from the CellsInformation constructor.
            if (ret != null && ret.Length > 0)
            {
                for (int i = 0; i < ret.Length; i++)
                {
                    for (int j = 0; j < 8 && i * 8 + j < cellsNumber; j++)
                    {
                        if ((ret[i] & (1 << j)) != 0)
                        {                           
                            info.Cells[i * 8 + j] = 1;
                            info.LastWrittenCell = i * 8 + j + 1;
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Выполняет запрос получения запланированных данных из памяти.
        /// </summary>        
        /// <param name="bankNumber">Номер запрашиваемого банка памяти(1..10).</param>        
        /// <param name="cellNumber">Индекс запрашиваемой ячейки.</param>        
        /// <returns>массив байт соответствующихзаписе выбранной ячейки памяти.
        /// </returns>        
        protected byte[] FetchCellData(int bankNumber, int cellNumber)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter wr = new BinaryWriter(stream);

            // The request is 0x44, then the cell, then the bank. The cell comes before the bank,
            // and both are truncated to a byte.
            wr.Write((byte)0x44);
            wr.Write((byte)cellNumber);
            wr.Write((byte)bankNumber);

            byte[] param = stream.ToArray();
               
            byte[] data = m_Query(m_SerialPort, Crc.Add(param), new int[] { 3, CELL_SIZE + 2 }, true);


            return data;
        }
      
        /// <summary>
        /// Инициализирует параметры класса
        /// </summary>
        protected void Init()
        {
            // Sizes 2 + 10 + 110 + 2 = 124 = CELL_SIZE, so the four slots tile the whole cell.
            BASIC_FLAGS_RESULT_SET_SIZE = 2;            
            BASIC_CRC_RESULT_SET_SIZE   = 2;
            RCONT_RESULT_SET_SIZE       = 10;
            RISO_RESULT_SET_SIZE        = 110;
             
            
            // Resulting offsets are 0, 2, 12 and 122; each starts where the previous slot ends.
            BASIC_FLAGS_RESULT_SET_OFFSET = 0;               
            RCONT_RESULT_SET_OFFSET       = BASIC_FLAGS_RESULT_SET_OFFSET + BASIC_FLAGS_RESULT_SET_SIZE;            
            RISO_RESULT_SET_OFFSET        = RCONT_RESULT_SET_OFFSET + RCONT_RESULT_SET_SIZE;            
            BASIC_CRC_RESULT_SET_OFFSET   = RISO_RESULT_SET_OFFSET + RISO_RESULT_SET_SIZE;
            
            // Slot order is flags, RCONT, RISO, CRC. Consumers index slots by this position.
            m_ResultSetSize = new int[4] { BASIC_FLAGS_RESULT_SET_SIZE, RCONT_RESULT_SET_SIZE, RISO_RESULT_SET_SIZE, BASIC_CRC_RESULT_SET_SIZE };
            m_ResultSetOffset = new int[4] { BASIC_FLAGS_RESULT_SET_OFFSET, RCONT_RESULT_SET_OFFSET, RISO_RESULT_SET_OFFSET, BASIC_CRC_RESULT_SET_OFFSET };
        }
    }
}
