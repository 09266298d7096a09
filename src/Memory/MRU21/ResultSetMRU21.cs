namespace Telbetor.Memory.MRU21
{
	using System;
	using Telbetor.Memory.Common;
	using System.Collections.Specialized;

	/// <summary>
	/// Содержит набор выходных данных для прибора MRU21
	/// </summary>
	internal class ResultSetMRU21 : ResultSet
	{
		/// <summary>
		/// Chained sections pack upward from bit 0: ResultType bits 0-7, UN 8-15, ElectrodesError
		/// 16-23, UNErr 24, Noise 25, AutoZero 26, Up 27, DummyFlag1 28-31, which makes 32 bits in
		/// all. Reordering or resizing any section shifts every section after it.
		/// </summary>
		protected static BitVector32.Section ResultTypeFlag = BitVector32.CreateSection(0xFF);
		protected static BitVector32.Section UNFlag = BitVector32.CreateSection(0xFF, ResultTypeFlag);
		protected static BitVector32.Section ElectrodesErrorFlag = BitVector32.CreateSection(0xFF, UNFlag);
		protected static BitVector32.Section UNErrFlag = BitVector32.CreateSection(0x01, ElectrodesErrorFlag);
		protected static BitVector32.Section NoiseFlag = BitVector32.CreateSection(0x01, UNErrFlag);
		protected static BitVector32.Section AutoZeroFlag = BitVector32.CreateSection(0x01, NoiseFlag);
		protected static BitVector32.Section UpFlag = BitVector32.CreateSection(0x01, AutoZeroFlag);
		protected static BitVector32.Section DummyFlag1 = BitVector32.CreateSection(0xF, UpFlag);
		
		protected BitVector32 m_Flags;

		/// <summary>
		/// Перечисление возможных значений типа результата 
		/// измерений для прибора MRU-21.
		/// </summary>
		internal enum ResultType
		{
			RE_2P = 0x01,  //сопротивление заземления, 2 электрода
			RE_3P = 0x02,  //сопротивление заземления, 3 электрода
			RCONT = 0x03,  //сопротивление электрических соединений
			EMPTY = 0xFF  //нет результатов
		}

		/// <summary>
		/// Перечисление возможных значений для напряжения на 
		/// электродах для прибора MRU-21.
		/// </summary>
		internal enum MeasurementVoltage
		{
			U50V = 0x00,
			U25V = 0x01
		}

		/// <summary>
		/// Перечисление возможных значений для флага ошибки на 
		/// электроде для прибора MRU-21.
		/// </summary> 
		internal enum Err
		{
			//Обнаружена
			DETECTED = 0x00,
			
			//Не обнаружена
			NOT_DETECTED = 0x01
		}

		/// <summary>
		/// Перечисление возможных значений для флага шумов для 
		/// прибора MRU-21.
		/// </summary> 
		internal enum Noise
		{
			/// <summary>
			/// Zero means detected, so the stored bit is the inverse of "noise present".
			/// </summary>
			DETECTED = 0x00,
			NOT_DETECTED = 0x01
		}

		/// <summary>
		/// Перечисление возможных значений для режима 
		/// коррекции "0" для прибора MRU-21.
		/// </summary> 
		internal enum AutoZero
		{
			/// <summary>
			/// Zero means auto-zero is on.
			/// </summary>
			ON = 0x00,
			OFF = 0x01
		}

		/// <summary>
		/// Конструктор класса.
		/// Отсчитывает данные из переданного массива байт. 
		/// </summary>
		/// <param name="data">Массив байт.</param>
		/// <param name="softwareVersion">Версия внутреннего программного
		/// обеспечения прибора, с которого были полученны результаты.</param>
		public ResultSetMRU21(byte[] data, string softwareVersion)
			: base(softwareVersion)
		{
			// The first four bytes form the flags word in machine byte order. Data shorter than 4
			// bytes makes BitConverter throw.
			m_Flags = new BitVector32(BitConverter.ToInt32(data, 0));
		}

		/// <summary>
		/// Возвращает тип результата.
		/// </summary>
		/// <param name="data">Данные результата.</param>
		/// <returns></returns>
		public static ResultType GetResultType(byte[] data)
		{
			BitVector32 flags = new BitVector32(BitConverter.ToInt32(data, 0));
			// Low 8 bits of the flags word, which is data[0] on a little-endian machine. For
			// example, 0x03 gives RCONT and 0xFF gives EMPTY.
			return (ResultType)flags[ResultTypeFlag];
		}
	}
}
