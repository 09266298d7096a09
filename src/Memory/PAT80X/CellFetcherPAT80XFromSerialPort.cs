/*
 * Reads PAT-80X bank cells over a serial port. FetchCellData builds a three-byte command, passes
 * it through Crc.Add and sends it with the query delegate. The base FetchCell then slices the
 * returned bytes into nine result sets. Init runs in the constructor, so the size and offset
 * tables exist before any fetch.
 */
using System;

namespace Telbetor.Memory.PAT80X
{
	using System.IO;
	
	
	/// <summary>
	/// Извлекает данные ячеек банка ПАТ-80X через последовательный порт.
	/// </summary>
	internal class CellFetcherPAT80XFromSerialPort: CellFetcherPAT80X
	{
		#region Защищаемые члены класса
		/// <summary>
		/// Объект последовательного порта.
		/// </summary>
		protected ISerialPort m_SerialPort;
		
		/// <summary>
		/// Запросная функция.
		/// </summary>
		protected Query.SimpleQueryDelegate m_Query;
		#endregion

		#region Public members
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="query"></param>
		public CellFetcherPAT80XFromSerialPort(ISerialPort serialPort, Query.SimpleQueryDelegate query)
		{
			m_SerialPort = serialPort;
			m_Query = query;
			Init();
		}
		#endregion

		#region Вспомогательные функции
		public override int GetLastWrittenCell(int bank)
		{
			throw new Exception("The method or operation is not implemented.");
		}
		
		public override bool IsEmpty(int bank, int cell)
		{
			return false;
		}

		protected override byte[] FetchCellData(int bankNumber, int cellNumber)
		{
			MemoryStream mem = new MemoryStream();
			BinaryWriter writerCommand = new BinaryWriter(mem);

			writerCommand.Write((byte)0x44);
			// The cell number is written before the bank number in this command.
			writerCommand.Write((byte)cellNumber);
			writerCommand.Write((byte)bankNumber);

			byte[] mecCommand = mem.ToArray();
			// With CELL_SIZE at 88, the length list passed is 3 and 90.
			byte[] result = m_Query(m_SerialPort, Crc.Add(mecCommand),  new int[]{3, CELL_SIZE + 2}, true);
			
			return result;	
		}		
		#endregion
	}
}
