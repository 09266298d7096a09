namespace Telbetor.Memory.Fullwypas.MPI52X.RCD
{
	using System.Collections;
	using Telbetor.Memory.Common.RCD;

	/// <summary>
	/// Содержит результаты проверки УЗО для типов МПИ-520.
	/// </summary>__________________________________________________
	internal class RCDShapeSetMPI52X
	{
		/// <summary>
		/// Набор результатов проверки тока УЗО сигналов разных форм.
		/// </summary>__________________________________________________
		public RCDShapeResult[] ShapeResults;

		/// <summary>
		/// Конструктор класса. 
		/// </summary>__________________________________________________
		/// <param name="shapeBaseID">Базовый идентификатор результата.</param>
		/// <param name="data">Данные результата.</param>_______________
		/// <param name="switchedOffFlags">Биты флагов, 
		/// указывающие на отключены ли данные результаты.</param>_____
		/// <param name="rcdAuto">True, если в измерении использовалась функция Авто.
		/// False, если использовался Т-режим.</param>__________________
		public RCDShapeSetMPI52X(ResultID shapeBaseID, byte[] data, BitArray switchedOffFlags, bool rcdAuto)
		{
			// data must hold at least 10 floats (40 bytes), or BitConverter throws.
			ShapeResults = new RCDShapeResult[10];

			for (int i = 0; i < ShapeResults.Length; i++)
			{
				ShapeResults[i] = null;

				// This shifts the base id to an index into switchedOffFlags and RCDNames. Both
				// must have at least offset + 10 entries.
				int offset = (int)shapeBaseID - 15042;
				float shapeCurrent = System.BitConverter.ToSingle(data, 4*i);
				// A switched-off result is still kept when its current is above zero. NaN fails
				// that comparison, so it is skipped either way.
				if (switchedOffFlags[offset + i] == false ||  // нет запрета вывода
				    (switchedOffFlags[offset + i] == true && shapeCurrent > 0))  // запрет есть, но результат не nan
				{
					if (!float.IsNaN(shapeCurrent))
					{
						ShapeResults[i] = new RCDShapeResult((ResultID)shapeBaseID + i,
						                                     new TextWithSubscripts(
							                                     RCDShapeResult.RCDNames[offset + i]),
						                                     shapeCurrent, GetMultiplier(i),
						                                     switchedOffFlags[offset + i], rcdAuto);
					}
					else
					{
						ShapeResults[i] = null;
					}
				}
			}
		}

		/// <summary>
		/// Возвращает кратность тестового тока для нужного номера результата.
		/// </summary>
		/// <param name="shapeIndex">Индекс кратности в массиве shapes.</param>
		/// <returns></returns>
		protected RCDCurrentMultiplier GetMultiplier(int shapeIndex)
		{
			// Shapes 8 and 9 get no multiplier.
			switch (shapeIndex)
			{
				case 0:
				case 1:
					return RCDCurrentMultiplier.x05;
				case 2:
				case 3:
					return RCDCurrentMultiplier.x1;
				case 4:
				case 5:
					return RCDCurrentMultiplier.x2;
				case 6:
				case 7:
					return RCDCurrentMultiplier.x5;
				default:
					return RCDCurrentMultiplier.NONE;
			}
		}
	}
}
