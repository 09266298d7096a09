namespace Telbetor.Memory.Fullwypas.MPI52X
{
	using System;
	using System.Collections.Generic;

	using Telbetor.Common.FileSystem;

	/// <summary>
	/// Предоставляет возможность извлечения данных о параметрах сети
	/// из отдельных ячеек банка для приборов МПИ-520, МПИ-520/1.
	/// для выбранного типа результатов (Z(L-N), (L-ПE), RCD, AutoRCD, RE, Riso)
	/// из архива файлов.
	/// </summary>
	internal abstract class CellFetcherMPI52X : CellFetcherFullwypas
	{	
		/// <summary>
		/// Размер одного блока результатов.
		/// Используется для подсчета смещения в файле.
		/// </summary>
		protected int Z_RESULT_SET_SIZE;
		protected int RCD_RESULT_SET_SIZE;
		protected int RE_RESULT_SET_SIZE;
		protected int RISO_RESULT_SET_SIZE;
		protected int RCONT_RESULT_SET_SIZE;
		
		/// <summary>
		/// Размер одной ячейки памяти.
		/// </summary>
		protected int CELL_DATA_SIZE;

		/// <summary>
		/// Смещения блоков результатов от начала данных ячейки.
		/// </summary>
		protected int Z_LN_RESULT_SET_OFFSET;
		protected int Z_LPE_RESULT_SET_OFFSET;
		protected int Z_LPE_RCD_RESULT_SET_OFFSET;
		protected int RCD_RESULT_SET_OFFSET;
		protected int RE_RESULT_SET_OFFSET;
		protected int RISO_RESULT_SET_OFFSET;
		protected int RCONT_RESULT_SET_OFFSET;

		/// <summary>
		/// Размер заголовка файла результатов.
		/// </summary>
		protected int HEADER_SIZE;
		
		/// <summary>
		/// Список смещений по результатам.
		/// </summary>
		protected int[] m_ResultSetOffset;

		/// <summary>
		/// Определяет, поддерживает ли архив быструю загрузку результатов.
		/// </summary>
		protected bool m_SupportsRapidFileSeek = false;

		/// <summary>
		/// MAX_SLOT is the highest slot index and SLOTS_COUNT is the number of slots, so
		/// SLOTS_COUNT stays MAX_SLOT + 1. Both, with MAX_CELL, locate timestamps in the
		/// measurement date file.
		/// </summary>
		protected int MAX_BANK = 10;
		protected int MAX_CELL = 99;
		protected int MAX_SLOT = 6;
		protected int SLOTS_COUNT = 7;

		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="file">Файл с результатами измерений.</param>
		public CellFetcherMPI52X(IFile file, bool supportsRapidFileSeek)
			: base(file)
		{
			// Init runs before the rest of this constructor and before any derived constructor
			// body. It should only set the sizes and offsets. Field initializers have already run.
			Init();

			// определяет признак наличия быстрой перемотки файлов
			if (supportsRapidFileSeek)
			{
				m_SupportsRapidFileSeek = true;
			}
		}
		
		/// <summary>
		/// Выполняет инициализацию объекта класса.
		/// </summary>
		protected abstract void Init();
		
		/// <summary>
		/// Возвращает путь к файлу, содержащему результирующие данные.
		/// </summary>
		public override string PathToResultsFile
		{
			get { return "A2:/Measures/measures.arch"; }
		}
		
		/// <summary>
		/// Возвращает путь к файлу результатов (метаданные).
		/// </summary>
		public override string PathToMetadataFile
		{
			get { return "A2:/Measures/.metadata"; }
		}

		/// <summary>
		/// Возвращает путь к файлу с данными о результатах измерений.
		/// </summary>
		public override string PathToMeasDateFile
		{
			get { return "A2:/Measures/measdate.arch"; }
		}

		/// <summary>
		/// Возвращает номер ячейки, с которой начинается нумерация ячеек на устройстве.
		/// </summary>
		public override int FirstCell
		{
			get { return 1; }
		}
		
		/// <summary>
		/// Возвращает номер ячейки, которой заканчивается нумерация ячеек на устройстве.
		/// </summary>
		public override int LastCell
		{
			get { return 99; }
		}
		
		/// <summary>
		/// Определяет, поддерживает ли архив
		/// быструю загрузку результатов.
		/// </summary>
		public override bool SupportsRapidFileSeek()
		{
			return m_SupportsRapidFileSeek;
		}
		
		/// <summary>
		/// Получение данных из банка.
		/// </summary>
		/// <param name="bankNumber">Идентификатор банка результатов.</param>
		/// <param name="cellNumber">Идентификатор ячейки банка.</param>
		/// <returns></returns>
		public override Telbetor.Memory.BankCell.CellData FetchCell(int bankNumber, int cellNumber)
		{
			// Empty cells return null before any result data is read.
			if (IsEmpty(bankNumber, cellNumber))
			{
				return null;
			}

			Telbetor.Memory.BankCell.CellData cell = null;
			byte[] data = null;
			byte[] dataMeasDate = null;

			// This is the end of the cell block. For MPI525, bank 1 cell 1 gives 16 + 1 * 527 =
			// 543, so the block starts at 543 - 527 = 16.
			int offsetInFile = GetExpectedDataCount(bankNumber, cellNumber);
			int offsetInMeasFile = GetExpectedMeasurementDateCount(bankNumber, cellNumber);
			// 4 bytes of timestamp per slot times 7 slots gives 28 bytes.
			int headerSize = 4 * SLOTS_COUNT;
			
			// The rapid path reads only this cell and its 28 timestamp bytes. While the whole file
			// is being loaded, both files are read once, kept, and sliced.
			if (SupportsRapidFileSeek() && !m_IsGettingWholeFile)
			{
				data = FetchDataFromFile(PathToResultsFile, (uint)(offsetInFile - CELL_DATA_SIZE), (uint)CELL_DATA_SIZE);
				dataMeasDate = FetchDataFromFile(PathToMeasDateFile, (uint)(offsetInMeasFile - headerSize), (uint)headerSize);
			}
			else
			{
				// неоптимизированный вариант - загружаем данные целиком и частично выводим
				if (FetchResultsFile())
				{
					List<byte> bytesResultList = new List<byte>(m_ResultsDataList);
					// The copy starts at this cell but runs to the end of the file. Slots are read
					// only within the first CELL_DATA_SIZE bytes.
					bytesResultList.RemoveRange(0, offsetInFile - CELL_DATA_SIZE);
					data = bytesResultList.ToArray();
				}

				if (FetchMeasdateFile())
				{
					List<byte> bytesResultList = new List<byte>(m_MeasDateDataList);
					// Here the date array keeps the rest of the file, so the timestamp is looked
					// up by bank, cell and slot. The rapid path gets only this cell's block, which
					// is why the two branches at the timestamp read differ.
					bytesResultList.RemoveRange(0, 16);
					dataMeasDate = bytesResultList.ToArray();
				}
			}

			if (data != null)
			{	
				ResultsSetData[] sets = new ResultsSetData[7] { null, null, null, null, null, null, null };
				for (int slot = 0; slot < sets.Length; slot++)
				{
					if (!IsEmpty(bankNumber, cellNumber, slot))
					{
						Int32 resultLength = 0;
						switch (slot)
						{
							case 0:
							case 1:
							case 2:
								resultLength = Z_RESULT_SET_SIZE;
								break;
							case 3:
								resultLength = RCD_RESULT_SET_SIZE;
								break;
							case 4:
								resultLength = RE_RESULT_SET_SIZE;
								break;
							case 5:
								resultLength = RISO_RESULT_SET_SIZE;
								break;
							case 6:
								resultLength = RCONT_RESULT_SET_SIZE;
								break;
						}
						
						// The timestamp stays 0 when the date file cannot be read.
						int timeStamp = 0;
						byte[] bufTimeStamp;
						if (dataMeasDate != null)
						{
							if (!SupportsRapidFileSeek() || m_IsGettingWholeFile)
							{
								timeStamp = MeasurementDateFile.GetMeasurementTimeStamp(dataMeasDate, bankNumber, cellNumber, slot, MAX_CELL, SLOTS_COUNT);
							}
							else
							{
								bufTimeStamp = new byte[4];
								// Slot 3 reads bytes 12 to 15 of the 28-byte block.
								Array.Copy(dataMeasDate, (slot * 4), bufTimeStamp, 0, 4);
								timeStamp = MeasurementDateFile.GetMeasurementTimeStamp(bufTimeStamp);
							}
						}
						
						sets[slot] = new ResultsSetData(new byte[resultLength], timeStamp);
						// A slot the metadata marks as used but whose bytes are all 0xFF is
						// dropped.
						bool flagEmpty = true;  // пустой, если все байты результата равны 0xFF
						for (int i = 0; i < sets[slot].Data.Length; i++)
						{
							int offset = m_ResultSetOffset[slot] + i;
							sets[slot].Data[i] = data[offset];
							if (sets[slot].Data[i] != 0xFF)
							{
								flagEmpty = false;
							}
						}
						
						if (flagEmpty)
						{
							sets[slot] = null;
						}
					}
				}
				
				// The cell is built even when every slot ended up null.
				cell = new Telbetor.Memory.BankCell.CellData(cellNumber, sets);
			}
			
			return cell;
		}

		/// <summary>
		/// Проверяет, является ли ячейка пустой, 
		/// т.е. не содержит данные с результатами измерения.
		/// </summary>
		/// <param name="cell">Проверяемая ячейка банка.</param>
		/// <returns>True - ячейка не содержит данные, False - ячейка содержит данные с результатами.</returns>
		protected bool IsEmpty(int bank, int cell, int measurement)
		{
			if (m_Metadata == null && !FetchMetadataFile())
			{
				return true;
			}
			// The cast holds because CreateMetadata here always builds ResultsFileMetadataMPI52X.
			// A failed metadata read reports the slot as empty.
			return ((ResultsFileMetadataMPI52X)m_Metadata).GetState(bank, cell, measurement) == ResultsFileMetadata.State.EMPTY;
		}

		/// <summary>
		/// Расчитывает предполагаемый размер файла результатов и возвращает его.
		/// </summary>
		/// <param name="bank"></param>
		/// <param name="cell"></param>
		/// <returns></returns>
		protected override int GetExpectedDataCount(int bank, int cell)
		{
			// Banks start at 1 with 99 cells each, matching LastCell and MAX_CELL. For MPI525,
			// bank 2 cell 1 gives 16 + 100 * 527 = 52716.
			return HEADER_SIZE + ((99 * (bank - 1)) + cell) * CELL_DATA_SIZE;
		}
		
		/// <summary>
		/// Расчитывает предполагаемый размер файла с датами измерений и возвращает его.
		/// </summary>
		/// <param name="bank"></param>
		/// <param name="cell"></param>
		/// <returns></returns>
		protected override int GetExpectedMeasurementDateCount(int bank, int cell)
		{
			return MeasurementDateFile.GetDataOffsetInFile(bank, cell, MAX_SLOT, MAX_CELL, SLOTS_COUNT) + 4;
		}

		/// <summary>
		/// Создает экземпляр набора данных 
		/// для работы с файлом результатов измерений.
		/// </summary>
		/// <param name="data">Массив байт.</param>
		protected override ResultsFileMetadata CreateMetadata(byte[] data)
		{
			return new ResultsFileMetadataMPI52X(data);
		}
	}
}
