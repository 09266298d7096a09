/*
 * Extends the data fetcher contract to read a cell by bank and cell number, and to ask for a
 * bank's last written cell or whether a cell is empty.
 */
using System;

namespace Telbetor.Memory.BankCell
{
    internal interface ICellDataFetcher : IDataFetcher
    {
        CellData FetchCell(int bankNumber, int cellNumber);
        int GetLastWrittenCell(int bank);
        bool IsEmpty(int bank, int cell);
    }
}
