namespace Telbetor.Memory.Fullwypas
{
	using System;
	using System.Collections.Generic;
	using Telbetor.Common.FileSystem;

	/// <summary>
	/// Представляет базовый класс для объекта, выполняющего 
	/// извлечением данных о параметрах из отдельных ячеек банка
	/// из файлов документов. 
	/// Существует два варианта формата данных.
	/// Для приборов МПИ-520, МПИ-520/1 типов результатов 
	/// в одной ячейке на разных слотах свое кол-во результатов.
	/// Для приборов ПАТ-80X типов результатов для каждого слота банка
	/// одинаковое кол-во результатов.
	/// </summary>
	internal abstract class CellFetcherFullwypas : 
		Telbetor.Memory.BankCell.ICellDataFetcher, IDataFetcher
	{
		/// <summary>
		/// Файл с результатами приборов.
		/// </summary>
		protected IFile m_File;

		/// <summary>
		/// Метаданные о содержании банка приборов.
		/// </summary>
		protected ResultsFileMetadata m_Metadata;

		/// <summary>
		/// Указывает, запущена ли загрузка полного файла.
		/// </summary>
		protected bool m_IsGettingWholeFile = false;
		
		/// <summary>
		/// Данные файла результатов сохранение результатов.
		/// </summary>
		protected List<byte> m_ResultsDataList;

		/// <summary>
		/// Данные файла результатов сохранение времени измерений.
		/// </summary>
		protected List<byte> m_MeasDateDataList;

		/// <summary>
		/// Возвращает путь к файлу результатов.
		/// </summary>
		public abstract string PathToResultsFile { get; }
		
		/// <summary>
		/// Возвращает путь к файлу с метаданными.
		/// </summary>
		public abstract string PathToMetadataFile { get; }

		/// <summary>
		/// Возвращает путь к файлу с данными о времени проведения измерений.
		/// </summary>
		public abstract string PathToMeasDateFile { get; }

		/// <summary>
		/// Номер ячейки банка, с которой начинается нумерация.
		/// </summary>
		public abstract int FirstCell { get; }

		/// <summary>
		/// Номер ячейки банка, которой заканчивается нумерация.
		/// </summary>
		public abstract int LastCell { get; }
		
		/// <summary>
		/// Получение данных из банка по идентификаторам банка и ячейки.
		/// </summary>
		/// <param name="bankNumber">Идентификатор банка результатов.</param>
		/// <param name="cellNumber">Номер ячейки банка.</param>
		/// <returns>Данные из запрошенной ячейки.</returns>
		public abstract Telbetor.Memory.BankCell.CellData FetchCell(int bankNumber, int cellNumber);

		/// <summary>
		/// Определяет, поддерживает ли архив устройства
		/// быстрый принцип загрузки результатов.
		/// </summary>
		/// <returns>
		/// True, если архив поддерживает быструю загрузку 
		/// результатов.
		/// </returns>
		public abstract bool SupportsRapidFileSeek();

		/// <summary>
		/// Создает объект метаданных по содержимому файла метаданных.
		/// </summary>
		protected abstract ResultsFileMetadata CreateMetadata(byte[] data);

		/// <summary>
		/// Returns the byte position just past the end of the cell's block in the results file.
		/// FetchCell subtracts the cell size from it to get where the block starts.
		/// </summary>
		protected abstract int GetExpectedDataCount(int bank, int cell);

		/// <summary>
		/// Returns the position that FetchCell uses to find the cell's timestamp block in the
		/// measurement date file.
		/// </summary>
		protected abstract int GetExpectedMeasurementDateCount(int bank, int cell);
		
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="file">Файл с данными архива.</param>
		public CellFetcherFullwypas(IFile file)
		{
			m_File = file;
		}

		/// <summary>
		/// Получает или устанавливает флаг, показывающий,
		/// запущена ли загрузка файла целиком 
		/// (перед началом экспорта результатов).
		/// </summary>
		public bool IsGettingWholeFile
		{
			get
			{
				return m_IsGettingWholeFile;
			}
			set
			{
				m_IsGettingWholeFile = value;
			}
		} 
		
		/// <summary>
		/// Возвращает номер последней занятой ячейки.
		/// </summary>
		/// <returns></returns>
		public int GetLastWrittenCell(int bank)
		{
			// 0 means that no cell is written, or that the metadata could not be read. This works
			// only while FirstCell is above 0.
			int last = 0;

			// The whole range is scanned without stopping at the first empty cell, so gaps are
			// allowed and the highest non-empty cell wins.
			for (int cell = FirstCell; cell <= LastCell; cell++)
			{
				if (!IsEmpty(bank, cell))
				{
					last = cell;
				}
			}

			return last;
		}
		
		/// <summary>
		/// Проверяет, является ли ячейка пустой (т.е., не содержит результаты).
		/// </summary>
		/// <param name="cell">Номер проверяемой ячейки.</param> 
		/// <returns>true - если ячейка пуста. false - если ячейка содержит результаты.</returns>
		public bool IsEmpty(int bank, int cell)
		{
			// Metadata is loaded on the first call and then reused. If the file cannot be read,
			// every cell reports empty, and the read is tried again on the next call.
			if (m_Metadata == null && !FetchMetadataFile())
			{ 
				return true; 
			}
			return m_Metadata.GetState(bank, cell) == ResultsFileMetadata.State.EMPTY;
		}
		
		/// <summary>
		/// Загружает содержимое файла метаданных.
		/// </summary>
		protected bool FetchMetadataFile()
		{
			// A failed read leaves m_Metadata null, so a later call retries. Once loaded, the
			// metadata is never reread.
			if (m_Metadata == null)
			{
				byte[] data = m_File.ReadAllBytes(PathToMetadataFile);
				if (data != null)
				{
					m_Metadata = CreateMetadata(data);
				}
				else
				{
					return false;
				}
			}
			
			return true;
		}
		
		/// <summary>
		/// Загружает содержимое файла с датами измерений.
		/// </summary>
		protected bool FetchMeasdateFile()
		{
			// The whole file is read into memory once and kept. A failed read leaves the list null
			// so it can be retried.
			if (m_MeasDateDataList == null)
			{
				byte[] data = m_File.ReadAllBytes(PathToMeasDateFile);
				if (data != null)
				{
					m_MeasDateDataList = new List<byte>(data);
				}
				else
				{
					return false;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Загружает содержимое файла результатов.
		/// </summary>
		protected bool FetchResultsFile()
		{
			// The whole file is read into memory once and kept, and later changes to the file are
			// not picked up. A failed read returns false and leaves the list null.
			if (m_ResultsDataList == null)
			{
				byte[] data = m_File.ReadAllBytes(PathToResultsFile);
				if (data != null)
				{
					m_ResultsDataList = new List<byte>(data);
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		protected byte[] FetchDataFromFile(string path, uint offset, uint bytesToFetch)
		{
			// A failed read gives null, and callers must check for it.
			byte[] data = m_File.ReadBytes(path, offset, bytesToFetch);
			
			if (data != null)
			{
				return data;
			}
			return null;
		}
	}
}
