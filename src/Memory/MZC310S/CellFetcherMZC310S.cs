/*
 * Reads stored cells from a banked meter whose banks are numbered from 1, over a serial port
 * through an injected query delegate. GetLastWrittenCell asks once per bank for the newest cell
 * index and caches it, and IsEmpty compares a cell against that index. FetchCell sends the bank
 * and the cell as single bytes and wraps the raw reply in CellData.
 */
using System;
using Telbetor.Enums;

namespace Telbetor.Memory.MZC310S
{
	internal class CellFetcherMZC310S : Telbetor.Memory.BankCell.ICellDataFetcher, Telbetor.IDataFetcher
  {
    protected int m_MeterID;
    protected ISerialPort m_SerialPort;
    protected Query.AdvancedQueryDelegate m_Query;
    /// <summary>
    /// Indexed by bank - 1, so banks 1 to 10 fit, while bank 0 or any bank above 10 throws
    /// IndexOutOfRangeException.
    /// </summary>
    protected int?[] m_LastWrittenCell = new int?[10];

    public CellFetcherMZC310S(int meterID, ISerialPort serialPort, Query.AdvancedQueryDelegate query)
    {
      m_MeterID = meterID;
      m_SerialPort = serialPort;
      m_Query = query;
    }

    #region ICellDataFetcher Members

    public int GetLastWrittenCell(int bank)
    {
      if (!m_LastWrittenCell[bank - 1].HasValue)
      {
        int lastWrittenCell = MeterParams.CellCounts[m_MeterID - 1];
        
        // The bank is added to the second command byte: bank 1 sends CLEAR_STORE_SERVICE_COMMAND's
        // own value, and bank 3 sends that value plus 2.
        byte[] reply = m_Query(m_SerialPort,
                        Crc.Add((byte)Command.AUTO_OSCOPE_BANK_FETCHING_SERVICE_COMMAND,
																(byte)((int)Command.CLEAR_STORE_SERVICE_COMMAND + bank - 1)),
                        new int[] { MeterParams.OCommandReplyLength[m_MeterID - 1] },
                        MeterParams.LastWrittenCellQueryTimeout,
                        MeterParams.QueryDelay[m_MeterID - 1],
                        true,
                        MeterParams.DoubleByteProtocol[m_MeterID - 1]);

        if (reply != null && reply.Length > 0)
        {
          // The index comes from a single byte, so it ranges from 0 to 255.
          lastWrittenCell = reply[0];
        }
        m_LastWrittenCell[bank - 1] = lastWrittenCell;
      }

      return m_LastWrittenCell[bank - 1].Value;
    }

    public bool IsEmpty(int bank, int cell)
    {
      return cell > GetLastWrittenCell(bank);
    }

    public Telbetor.Memory.BankCell.CellData FetchCell(int bankNumber, int cellNumber)
    {
      Telbetor.Memory.BankCell.CellData cellData = null;
      byte[] data = FetchCellData(bankNumber, cellNumber);

      if (data != null && data.Length > 0)
      {
        cellData = new Telbetor.Memory.BankCell.CellData(cellNumber, new ResultsSetData(data, 0));
      }

      return cellData;
    }

    #endregion

    #region ICellDataFetcher Internals

    /// <summary>
    /// The bank and the cell are each cast to one byte, so only their low 8 bits are sent. The
    /// query gets two expected reply lengths, OPartCommandReplyLength first and
    /// FetchCellReplyDataLength second.
    /// </summary>
    protected byte[] FetchCellData(int bank, int cell)
    {
      return m_Query(m_SerialPort,
                Crc.Add((byte)Command.DISPLAY_CELL_COMMAND,
                        (byte)bank,
                        (byte)cell),
                new int[] { MeterParams.OPartCommandReplyLength[m_MeterID - 1], MeterParams.FetchCellReplyDataLength[m_MeterID - 1] },
                MeterParams.ReadTimeout,
                MeterParams.QueryDelay[m_MeterID - 1],
                true,
                MeterParams.DoubleByteProtocol[m_MeterID - 1]);
    }

    #endregion
  }
}
