namespace Telbetor.Memory.Fullwypas.MPI525
{
	using System;
	using Telbetor.Common.FileSystem;

	using Telbetor.Memory.Fullwypas.MPI52X;

	/// <summary>
	/// Предоставляет возможность извлечения данных о параметрах сети
	/// из отдельных ячеек банка для приборов МПИ-520, МПИ-520/1.
	/// для выбранного типа результатов (Z(L-N), (L-ПE), RCD, AutoRCD, RE, Riso)
	/// из архива файлов.
	/// </summary>
	internal class CellFetcherMPI525 : CellFetcherMPI52X
	{
		/// <summary>
		/// Конструктор класса.
		/// </summary>
		/// <param name="file">Файл с результатами измерений.</param>
		public CellFetcherMPI525(IFile file, bool supportsRapidFileSeek)
			: base(file, supportsRapidFileSeek)
		{	}
		
		/// <summary>
		/// Выполняет инициализацию объекта класса.
		/// </summary>
		protected override void Init()
		{
			// размер одного результата
			Z_RESULT_SET_SIZE = 26;
			RCD_RESULT_SET_SIZE = 212;
			RE_RESULT_SET_SIZE = 18;
			RISO_RESULT_SET_SIZE = 206;
			RCONT_RESULT_SET_SIZE = 13;

			// размер одной ячейки в файле с результатами
			CELL_DATA_SIZE = 
				3 * Z_RESULT_SET_SIZE + 
				RCD_RESULT_SET_SIZE + 
				RE_RESULT_SET_SIZE + 
				RISO_RESULT_SET_SIZE + 
				RCONT_RESULT_SET_SIZE;

			// размер смещения до нужных данных (по результатам)
			Z_LN_RESULT_SET_OFFSET = 0;
			// Each block follows the previous one: Z_LN 0, Z_LPE 26, Z_LPE_RCD 52, RCD 78, RE 290,
			// RISO 308, RCONT 514. The blocks end at 527, which equals CELL_DATA_SIZE.
			Z_LPE_RESULT_SET_OFFSET = Z_LN_RESULT_SET_OFFSET + Z_RESULT_SET_SIZE;
			Z_LPE_RCD_RESULT_SET_OFFSET = Z_LPE_RESULT_SET_OFFSET + Z_RESULT_SET_SIZE;
			RCD_RESULT_SET_OFFSET = Z_LPE_RCD_RESULT_SET_OFFSET + Z_RESULT_SET_SIZE;
			RE_RESULT_SET_OFFSET = RCD_RESULT_SET_OFFSET + RCD_RESULT_SET_SIZE;
			RISO_RESULT_SET_OFFSET = RE_RESULT_SET_OFFSET + RE_RESULT_SET_SIZE;
			RCONT_RESULT_SET_OFFSET = RISO_RESULT_SET_OFFSET + RISO_RESULT_SET_SIZE;
			
			// These bytes come before the first cell in the results file and are added in
			// GetExpectedDataCount.
			HEADER_SIZE = 16;
			
			// The order must match slot numbers 0 to 6, because FetchCell picks the size by slot
			// and reads this array by the same index.
			m_ResultSetOffset = new int[7] 
			{ 
				Z_LN_RESULT_SET_OFFSET, 
				Z_LPE_RESULT_SET_OFFSET, 
				Z_LPE_RCD_RESULT_SET_OFFSET,
				RCD_RESULT_SET_OFFSET, 
				RE_RESULT_SET_OFFSET, 
				RISO_RESULT_SET_OFFSET, 
				RCONT_RESULT_SET_OFFSET
			};
		}
	}
}
