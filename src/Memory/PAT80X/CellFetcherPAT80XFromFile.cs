using System.IO;
using System;

namespace Telbetor.Memory.PAT80X
{
    // Class enables fetching measurements from file    
    class CellFetcherPAT80XFromFile : CellFetcherPAT80X
    {
        protected string m_FilePath;
        protected int CELL_SIZE_IN_FILE;


        // Constructor; initializes fetching for speficied file
        public CellFetcherPAT80XFromFile(string filePath)
        {
            m_FilePath = filePath;
            Init(); // set values - full scan

            // Each cell in the file takes CELL_SIZE bytes plus a two-byte header.
            CELL_SIZE_IN_FILE = CELL_SIZE + 2; // add cell header size
        }


        // Always returns 99, full scan always
        public override int GetLastWrittenCell(int bank)
        {
            // Reporting 99 makes callers scan every cell of every bank.
            return 99;
        }


        // Always returns false, cell is not empty
        public override bool IsEmpty(int bank, int cell)
        {
            return false;
        }


        // Fetching cell data
        protected override byte[] FetchCellData(int bankNumber, int cellNumber)
        {
            // Read cell
            byte[] cellData = new byte[CELL_SIZE_IN_FILE];
            // Banks and cells count from 1, with 99 cells per bank. Bank 2, cell 1 starts at 99 *
            // CELL_SIZE_IN_FILE.
            int seekPosition = ((cellNumber - 1) + (bankNumber - 1) * 99) * CELL_SIZE_IN_FILE;
            int readBytes = 0;

            FileStream fs = null;

            // Reading bytes from file
            try
            {
                fs = new FileStream(m_FilePath, FileMode.Open, FileAccess.Read);
                fs.Seek(seekPosition, SeekOrigin.Begin);
                readBytes = fs.Read(cellData, 0, cellData.Length);
            }
            catch (Exception)
            {
                // Any open, seek or read failure becomes FILEERROR.
                throw new FetchException(ErrorID.FILEERROR);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }

            // A short read at the end of the file gives null, not a partial cell.
            if (readBytes == cellData.Length) // Read an entire cell number
                return cellData;
            return null;
        }
    }
}
