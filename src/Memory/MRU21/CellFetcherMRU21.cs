namespace Telbetor.Memory.MRU21
{
	using System;

	using System.IO;


	/// <summary>
	/// Извлекает данные ячеек банка MRU-21 через последовательный порт.
	/// </summary>
	internal class CellFetcherMRU21 : Telbetor.Memory.BankCell.ICellDataFetcher, IDataFetcher
	{
		#region Защищаемые члены класса
		/// <summary>
		/// Объект последовательного порта.
		/// </summary>
		protected ISerialPort m_SerialPort;

		/// <summary>
		///  Запросная функция.
		/// </summary>
		protected Query.SimpleQueryDelegate m_Query;

		/// <summary>
		/// Размер размер банка памяти.
		/// </summary>
		protected int MAX_SLOT;
		protected int MAX_BANK = 10;
		protected int MAX_CELL = 99;
		protected int SLOTS_COUNT = 1;
		#endregion

		#region Private members
		/// <summary>
		/// Размер результата
		/// </summary>
		private readonly int CELL_SIZE = 0x10;
		#endregion
		
		#region Конструкторы
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="serialPort"></param>
		/// <param name="query"></param>
		public CellFetcherMRU21(ISerialPort serialPort, Query.SimpleQueryDelegate query)
		{
			m_SerialPort = serialPort;
			m_Query = query;
		}
		#endregion

		#region Реализация интерфейса IDataFetcher
		/// <summary>
		/// Возвращает номер последней занятой ячейки.
		/// </summary>
		/// <returns></returns>
		public int GetLastWrittenCell(int bank)
		{
			// Command is opcode 0x4F followed by the bank as one byte. Crc.Add appends the
			// checksum.
			MemoryStream mem = new MemoryStream();
			BinaryWriter writerCommand = new BinaryWriter(mem);

			writerCommand.Write((byte)0x4F);
			writerCommand.Write((byte)bank);

			byte[] mecCommand = mem.ToArray();
			// A 3-byte reply is expected, and only its first byte is returned, so the last cell
			// must fit in one byte. Nothing is cached, so every call costs a serial round trip.
			byte[] result = m_Query(m_SerialPort, Crc.Add(mecCommand), new int[] { 3 }, true);
			
			return result[0];
		}
		
		/// <summary>
		/// Проверяет, является ли ячейка пустой (т.е., не содержит результаты).
		/// </summary>
		/// <param name="bank">Идентификатор банка данных.</param>
		/// <param name="cell">Номер проверяемой ячейки.</param> 
		/// <returns>true - если ячейка пуста. false - если ячейка содержит результаты.</returns>
		public bool IsEmpty(int bank, int cell)
		{
			//запрос номера самой последней занятой ячейки для банка bank
			int lastCell = GetLastWrittenCell(bank);
			// Cells past the last written one are empty without being read.
			if (lastCell < cell)
			{
				return true;
			}

			// Otherwise the cell itself is read, and a first byte of 0xFF marks it empty, the same
			// value as ResultType.EMPTY.
			byte[] data = FetchCellDataFromMemory(bank, cell);
			if (data[0] == 0xFF)  // пустой, если результат 0xFF
			{
				return true;
			}
			return false;
		}
		#endregion

		#region Реализация интерфейса Telbetor.Memory.BankCell.ICellDataFetcher
		public Telbetor.Memory.BankCell.CellData FetchCell(int bankNumber, int cellNumber)
		{
			// IsEmpty already reads the cell, so a non-empty cell costs three queries: last cell,
			// cell, and the cell again.
			if (IsEmpty(bankNumber, cellNumber))
			{
				return null;
			}

			Telbetor.Memory.BankCell.CellData cell = null;
			byte[] data = null;
			data = FetchCellDataFromMemory(bankNumber, cellNumber);
			
			if (data != null)
			{
				ResultsSetData[] sets = new ResultsSetData[] { new ResultsSetData(data, 0) };
				cell = new Telbetor.Memory.BankCell.CellData(cellNumber, sets);
			}
			return cell;
		}

		protected byte[] FetchCellDataFromMemory(int bankNumber, int cellNumber)
		{
			MemoryStream mem = new MemoryStream();
			BinaryWriter writerCommand = new BinaryWriter(mem);

			// Opcode 0x54, then bank and cell, each truncated to one byte.
			writerCommand.Write((byte)0x54);
			writerCommand.Write((byte)bankNumber);
			writerCommand.Write((byte)cellNumber);
			
			byte[] mecCommand = mem.ToArray();
			// The reply is accepted as either 3 bytes or CELL_SIZE + 2 = 18 bytes.
			byte[] result = m_Query(m_SerialPort, Crc.Add(mecCommand), new int[] { 3, CELL_SIZE + 2 }, true);
			
			return result;
		}
		#endregion
	}
}
