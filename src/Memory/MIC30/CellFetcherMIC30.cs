/*
 * Reads one bank cell from a MIC30 meter over a serial port and splits it into four result slots.
 * FetchCell sends a 'D' request through FetchCellData, then cuts the reply into pieces. The sizes
 * and start positions of those pieces are set up once by Init, which the constructor calls before
 * any fetch can happen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telbetor.Logging;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.Common.Riso;
using Telbetor.Memory.MIC30.Basic;
using Telbetor.Memory.MIC30.Riso;
using Telbetor.Memory.MIC30.Rcont;

namespace Telbetor.Memory.MIC30
{
    class CellFetcherMIC30 : ICellDataFetcher
    {
        protected ISerialPort m_SerialPort;
        protected Query.SimpleQueryDelegate m_Query;

        protected List<byte> m_ResultsDataList;

        /// <summary>
        /// Cell payload length in bytes: 0xD4 = 212.
        /// </summary>
        protected int CELL_SIZE = 0xD4;
        protected int MAX_BANK = 10;
        protected int MAX_CELL = 99;
        protected int MAX_SLOT = 3;
        protected int SLOTS_COUNT = 0x04;

        protected int BASIC_RESULT_SET_SIZE;
        protected int VOLTAGE_RESULT_SET_SIZE;
        protected int RCONT_RESULT_SET_SIZE;
        protected int RISO_RESULT_SET_SIZE;

        protected int BASIC_RESULT_SET_OFFSET;
        protected int VOLTAGE_RESULT_SET_OFFSET;
        protected int RCONT_RESULT_SET_OFFSET;
        protected int RISO_RESULT_SET_OFFSET;

        /// <summary>
        /// Parallel tables filled by Init, with one entry per slot in the order basic, voltage,
        /// Rcont, Riso.
        /// </summary>
        protected int[] m_ResultSetSize;
        protected int[] m_ResultSetOffset;

        public CellFetcherMIC30(ISerialPort serialPort, Query.SimpleQueryDelegate query)
        {
            m_SerialPort = serialPort;
            m_Query = query;
            Init();
        }

        public int GetLastWrittenCell(int bank)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool IsEmpty(int bank, int cell)
        {
            return false;
        }

        public CellData FetchCell(int bankNumber, int cellNumber)
        {
            CellData result = null;
            byte[] cellData = null;
            cellData = FetchCellData(bankNumber, cellNumber);
            if (cellData != null)
            {
                // A reply of the single byte 0xFF marks an empty cell, which comes back as
                // CellData with null slots.
                if (cellData.Length == 1 && cellData[0] == 0xFF)
                {
                    return new CellData(cellNumber, null);
                }
                // Each slot gets a copy of its byte range and a time stamp of 0. A reply shorter
                // than a slot's offset plus size makes Array.Copy throw.
                ResultsSetData[] resultsSetData = new ResultsSetData[this.SLOTS_COUNT];
                for (int i = 0; i < resultsSetData.Length; i++)
                {
                    int size = this.m_ResultSetSize[i];
                    int offset = this.m_ResultSetOffset[i];
                    byte[] data = new byte[size];
                    Array.Copy(cellData, offset, data, 0, size);
                    resultsSetData[i] = new ResultsSetData(data, 0);
                }
                result = new CellData(cellNumber, resultsSetData);
            }
            // Stays null when the query returned no data.
            return result;
        }

        protected byte[] FetchCellData(int bankNumber, int cellNumber)
        {
            // The request is 'D', the cell number and the bank number, one byte each. The casts
            // keep only the low 8 bits, so cell 300 would be sent as 44.
            MemoryStream memoryQueryStream = new MemoryStream();
            BinaryWriter memoryQueryWriter = new BinaryWriter(memoryQueryStream);
            memoryQueryWriter.Write((byte)'D');
            memoryQueryWriter.Write((byte)cellNumber);
            memoryQueryWriter.Write((byte)bankNumber);
            byte[] dataCommand = memoryQueryStream.ToArray();

            // The CRC is appended before sending. The int array passes 3 and CELL_SIZE + 2 = 214
            // to the query delegate.
            return m_Query(m_SerialPort, Crc.Add(dataCommand), new int[] { 3, CELL_SIZE + 2 }, true);
        }

        protected void Init()
        {
            // Sizes are in bytes, and each offset is derived from the values before it: basic
            // starts at 0, voltage at 2 and Rcont at 4.
            this.BASIC_RESULT_SET_SIZE = 2;
            this.VOLTAGE_RESULT_SET_SIZE = 2;
            this.RCONT_RESULT_SET_SIZE = 4;
            this.RISO_RESULT_SET_SIZE = 204;

            this.BASIC_RESULT_SET_OFFSET = 0x00;
            this.VOLTAGE_RESULT_SET_OFFSET = BASIC_RESULT_SET_OFFSET + this.BASIC_RESULT_SET_SIZE;
            this.RCONT_RESULT_SET_OFFSET = VOLTAGE_RESULT_SET_OFFSET + this.VOLTAGE_RESULT_SET_SIZE;
            this.RISO_RESULT_SET_OFFSET = RCONT_RESULT_SET_OFFSET + this.RCONT_RESULT_SET_OFFSET;

            this.m_ResultSetSize = new int[4] { this.BASIC_RESULT_SET_SIZE, this.VOLTAGE_RESULT_SET_SIZE, this.RCONT_RESULT_SET_SIZE, this.RISO_RESULT_SET_SIZE };
            this.m_ResultSetOffset = new int[4] { this.BASIC_RESULT_SET_OFFSET, this.VOLTAGE_RESULT_SET_OFFSET, this.RCONT_RESULT_SET_OFFSET, this.RISO_RESULT_SET_OFFSET };
        }
    }
}
