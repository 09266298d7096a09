namespace Telbetor.Memory.Fullwypas.MPI52X.Z
{
	/// <summary>
	/// Содержит результат измерения параметров цепи L-N.
	/// </summary>________________________________________________
	internal class ResultSetMPI52XZL_N: ResultSetMPI52XZ
	{
		/// <summary>
		/// Тип сети.
		/// </summary>____________________________________________
		public MainsTypeMPI52X MainsType;

		/// <summary>
		/// Отсчитывает данные из переданного массива байт. 
		/// </summary>____________________________________________
		/// <param name="data">Массив байт.</param>
		/// <param name="timeStamp">Метка времени проведения измерения
		/// (в секундах, прошедших с начала эпохи).</param>________
		/// <param name="softwareVersion">Версия внутреннего программного
		/// обеспечения прибора, с которого были полученны результаты.</param>
		public ResultSetMPI52XZL_N(byte[] data, int timeStamp, string softwareVersion)
			: base(data, timeStamp, softwareVersion)
		{
			// The mains type is held in bits 2 to 3 of the second byte. For example, 0x0C gives 3.
			// The values can only be 0 to 3.
			MainsType = (MainsTypeMPI52X)((data[1] >> 2) & 0x03);
		}
		
		/// <summary>
		/// Возвращает измеренное сопротивление цепи L-N.
		/// </summary>____________________________________________
		public float ZL_NL_L { get { return Z; } }

		/// <summary>
		/// Возвращает напряжение между фазой и нейтралью.
		/// </summary>____________________________________________
		public float UL_N { get { return U; } }
	}
}
