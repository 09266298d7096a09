using System;
using System.Collections.Generic;

namespace Telbetor.Memory.PAT80X
{
	/// <summary>
	/// Представляет базовый класс для объекта, выполняющего 
	/// извлечение данных о параметрах из отдельных ячеек 
	/// банка данных ПАТ-80X пользователем в ручном режиме.
	/// </summary>
	internal abstract class CellFetcherPAT80X : Telbetor.Memory.BankCell.ICellDataFetcher, IDataFetcher
	{
		#region Протекторируемые члены класса
		/// <summary>
		/// Данные файла результатов сохранение результатов.
		/// </summary>
		protected List<byte> m_ResultsDataList;

		/// <summary>
		/// Размер блока измерений.
		/// </summary>
		protected int RLN_RESULT_SET_SIZE;
		protected int RPE_RESULT_SET_SIZE;
		protected int RISO_RESULT_SET_SIZE;
		protected int ISUB_RESULT_SET_SIZE;
		protected int IPE_RESULT_SET_SIZE;
		protected int IDELTA_RESULT_SET_SIZE;
		protected int IT_RESULT_SET_SIZE;
		protected int S_RESULT_SET_SIZE;
		protected int CELL_DATA_RESULT_SET_SIZE;

		/// <summary>
		/// Смещения в архиве до начала данного блока результатов.
		/// </summary>
		protected int RLN_RESULT_SET_OFFSET;
		protected int RPE_RESULT_SET_OFFSET;
		protected int RISO_RESULT_SET_OFFSET;
		protected int ISUB_RESULT_SET_OFFSET;
		protected int IPE_RESULT_SET_OFFSET;
		protected int IDELTA_RESULT_SET_OFFSET;
		protected int IT_RESULT_SET_OFFSET;
		protected int S_RESULT_SET_OFFSET;
		protected int CELL_DATA_RESULT_SET_OFFSET;
		
		/// <summary>
		/// Размер результата, полученного в режиме измерений.
		/// </summary>
		protected int[] m_ResultSetSize;
		
		/// <summary>
		/// Смещение результата в архиве.
		/// </summary>
		protected int[] m_ResultSetOffset;
		#endregion

		#region Реализация интерфейса IDataFetcher
		/// <summary>
		/// Возвращает номер последней занятой ячейки.
		/// </summary>
		/// <returns></returns>
		public abstract int GetLastWrittenCell(int bank);

		/// <summary>
		/// Проверяет, является ли ячейка пустой (т.е., не содержит результаты).
		/// </summary>
		/// <param name="bank">Идентификатор банка данных.</param>
		/// <param name="cell">Номер проверяемой ячейки.</param> 
		/// <returns>true - если ячейка пуста. false - если ячейка содержит результаты.</returns>
		public abstract bool IsEmpty(int bank, int cell);
		#endregion

		#region Реализация виртуальной функции FetchCell

		/// <summary>
		/// Выполняет извлечение данных из указанной ячейки указанного банка данных.
		/// </summary>
		/// <param name="bankNumber">Числовой идентификатор банка данных.</param>
		/// <param name="cellNumber">Числовой идентификатор ячейки памяти в указанном банке данных.</param>
		/// <returns>Объект CellData, содержащий извлеченные данные.</returns>
		public Telbetor.Memory.BankCell.CellData FetchCell(int bankNumber, int cellNumber)
		{
			Telbetor.Memory.BankCell.CellData cell = null;
			
			byte[] data = null;
			data = FetchCellData(bankNumber, cellNumber);
			
			if (data != null)
			{
				// A one-byte buffer gives a cell with no result sets, while null data gives null.
				// Callers can tell the two cases apart.
				if (data.Length == 1)
				{
					return new Telbetor.Memory.BankCell.CellData(cellNumber, null);
				}
				// SLOTS_COUNT must equal the length of the size and offset arrays. Init must have
				// run first, or those arrays are null.
				ResultsSetData[] sets = new ResultsSetData[SLOTS_COUNT];
				
				for (int slot = 0; slot < sets.Length; slot++)
				{
					int resultLength = m_ResultSetSize[slot];
					int offset = m_ResultSetOffset[slot];
					
					byte[] localData = new byte[resultLength];
					// The data must cover the last block, which ends at 70 + 18 = 88 bytes, equal
					// to CELL_SIZE. A shorter buffer makes Array.Copy throw.
					System.Array.Copy(data, offset, localData, 0, resultLength);
					
					// This path has no measurement time, so the timestamp is always 0.
					sets[slot] = new ResultsSetData(localData, 0);
				}
				
				cell = new Telbetor.Memory.BankCell.CellData(cellNumber, sets);
			}
			
			return cell;
		}
		#endregion

		#region Абстрактная функция FetchCellData
		/// <summary>
		/// Выполняет получение байт данных для результата 
		/// по идентификатору банка и номеру ячейки.
		/// </summary>
		/// <param name="bankNumber">Номер банка.</param>
		/// <param name="cellNumber">Номер ячейки.</param>
		/// <returns></returns>
		protected abstract byte[] FetchCellData(int bankNumber, int cellNumber);
		#endregion

		/// <summary>
		/// Выполняет инициализацию объекта класса
		/// Обновление позиций данных и размера 
		/// блока результатов.
		/// </summary>
		protected void Init()
		{
			#region Размер данных блока результатов
			//размер данных
			RLN_RESULT_SET_SIZE = 8;
			RPE_RESULT_SET_SIZE = 8;
			RISO_RESULT_SET_SIZE = 8;
			ISUB_RESULT_SET_SIZE = 8;
			IPE_RESULT_SET_SIZE = 8;
			IDELTA_RESULT_SET_SIZE = 8;
			IT_RESULT_SET_SIZE = 8;
			S_RESULT_SET_SIZE = 14;
			CELL_DATA_RESULT_SET_SIZE = 18;
			#endregion

			#region Смещение ячейки
			//смещения
			RLN_RESULT_SET_OFFSET = 0;
			// The blocks sit back to back: 0, 8, 16, 24, 32, 40, 48, then S at 56 and the cell
			// data at 70.
			RPE_RESULT_SET_OFFSET = RLN_RESULT_SET_OFFSET + RLN_RESULT_SET_SIZE;
			RISO_RESULT_SET_OFFSET = RPE_RESULT_SET_OFFSET + RPE_RESULT_SET_SIZE;
			ISUB_RESULT_SET_OFFSET = RISO_RESULT_SET_OFFSET + RISO_RESULT_SET_SIZE;
			IPE_RESULT_SET_OFFSET = ISUB_RESULT_SET_OFFSET + ISUB_RESULT_SET_SIZE;
			IDELTA_RESULT_SET_OFFSET = IPE_RESULT_SET_OFFSET + IPE_RESULT_SET_SIZE;
			IT_RESULT_SET_OFFSET = IDELTA_RESULT_SET_OFFSET + IDELTA_RESULT_SET_SIZE;
			S_RESULT_SET_OFFSET = IT_RESULT_SET_OFFSET + IT_RESULT_SET_SIZE;
			CELL_DATA_RESULT_SET_OFFSET = S_RESULT_SET_OFFSET + S_RESULT_SET_SIZE;
			#endregion

			#region Инициализация массивов данных и смещений
			//инициализация массивов
			m_ResultSetSize = new int[]
			{
				RLN_RESULT_SET_SIZE,
				RPE_RESULT_SET_SIZE,
				RISO_RESULT_SET_SIZE,
				ISUB_RESULT_SET_SIZE,
				IPE_RESULT_SET_SIZE,
				IDELTA_RESULT_SET_SIZE,
				IT_RESULT_SET_SIZE,
				S_RESULT_SET_SIZE,
				CELL_DATA_RESULT_SET_SIZE
			};

			// FetchCell pairs this array with m_ResultSetSize index by index, so both must keep
			// the same order and length.
			m_ResultSetOffset = new int[]
			{
				RLN_RESULT_SET_OFFSET,
				RPE_RESULT_SET_OFFSET,
				RISO_RESULT_SET_OFFSET,
				ISUB_RESULT_SET_OFFSET,
				IPE_RESULT_SET_OFFSET,
				IDELTA_RESULT_SET_OFFSET,
				IT_RESULT_SET_OFFSET,
				S_RESULT_SET_OFFSET,
				CELL_DATA_RESULT_SET_OFFSET
			};
			#endregion
		}

		/// <summary>
		/// CELL_SIZE is the sum of the nine blocks: 7 * 8 + 14 + 18 = 88. SLOTS_COUNT is MAX_SLOT +
		/// 1. Field initializers run before any constructor body, so these are set before Init or
		/// FetchCell use them.
		/// </summary>
		protected int CELL_SIZE = 88;
		protected int MAX_BANK = 10 ;
		protected int MAX_CELL = 99;
		protected int MAX_SLOT = 8;
		protected int SLOTS_COUNT = 9;
	}	
}
