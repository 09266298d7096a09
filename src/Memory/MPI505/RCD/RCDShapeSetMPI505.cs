/*
 * Decodes MPI-505 RCD shape slots into a fixed array of 12 results. Each slot yields a positive
 * and a negative result at positions 2i and 2i+1, and the last slot also yields two extra values
 * at the following two positions. A status byte at offset 1 of each slot holds an auto bit and a
 * skip bit for each polarity. Labels come from RCDNames, found relative to the base ResultID, and
 * multipliers come from the result position.
 */
using Telbetor.Memory.Common.RCD;
using System;

namespace Telbetor.Memory.MPI505.RCD
{
	internal class RCDShapeSetMPI505
	{
		#region Masks

		/// <summary>
		/// An auto bit that is clear means auto; a skip bit that is set means skipped (0x08/0x04
		/// positive, 0x02/0x01 negative).
		/// </summary>
		private const byte m_AutoPlusMask = (byte)0x08;
		private const byte m_RCDPlusMask = (byte)0x04;

		private const byte m_AutoMinusMask = (byte)0x02;
		private const byte m_RCDMinusMask = (byte)0x01;

		#endregion

		public RCDShapeResult[] ShapeResults;

		public RCDShapeSetMPI505(ResultID shapeBaseID, ResultsSetData[] slots)
		{
			int resultIndex = 0;
			// With five slots, the pairs fill positions 0 to 9 and the last slot's extras fill 10
			// and 11.
			this.ShapeResults = new RCDShapeResult[12];

			for (int i = 0; i < slots.Length; i++)
			{
				if (slots[i] != null && slots[i].Data != null)
				{
					byte[] currentSlotData = slots[i].Data;
					ShapeResults[resultIndex] = null;

					// Row in RCDNames: the base ID minus 0x2F0B, plus two rows per slot; if the
					// base maps to row 12, slot 1 uses rows 14 and 15 and its extras would use 16
					// and 17.
					int index = (int)shapeBaseID - 0x2F0B + (2 * i);

					float Positive;

					// Positive value is read from bytes 2 to 5; the negative one from bytes 6 to
					// 9.
					Positive = Fetcher.LsbBytesToFloat(currentSlotData, 2);
					bool AutoPositive = (currentSlotData[1] & m_AutoPlusMask) == 0;
					bool SkipPositive = (currentSlotData[1] & m_RCDPlusMask) > 0;


					// A result is stored unless its skip bit is set and the value is not positive;
					// NaN fails the > 0 test, so a skipped NaN leaves the position null.
					if (!SkipPositive || (SkipPositive && Positive > 0))
					{
						ShapeResults[resultIndex] = new RCDShapeResult((ResultID)((int)shapeBaseID + (2 * i)), new TextWithSubscripts(RCDNames[index]), Positive,
						                                               this.GetMultiplier(2 * i), SkipPositive, AutoPositive);
					}

					resultIndex++;

					float Negative = Fetcher.LsbBytesToFloat(currentSlotData, 6);
					bool AutoNegative = (currentSlotData[1] & m_AutoMinusMask) == 0;
					bool SkipNegative = (currentSlotData[1] & m_RCDMinusMask) > 0;

					if (!SkipNegative || (SkipNegative && Negative > 0))
					{
						ShapeResults[resultIndex] = new RCDShapeResult((ResultID)((int)shapeBaseID + (2 * i) + 1),
						                                               new TextWithSubscripts(RCDNames[index + 1]), Negative, this.GetMultiplier(2 * i + 1), SkipNegative,
						                                               AutoNegative);
					}
					resultIndex++;

					// The extras are stored only when the matching polarity value is not NaN and
					// the raw 16-bit word is not 0xFFFF; a raw 250 becomes 0.25. Their positions
					// advance either way.
					if (i == slots.Length - 1)
					{
						if (!Single.IsNaN(Positive))
						{
							UInt16 DN = Fetcher.LsbBytesToUshort(currentSlotData, 10);

							if (DN != UInt16.MaxValue)
							{
								ShapeResults[resultIndex] = new RCDShapeResult((ResultID)((int)shapeBaseID + (2 * i) + 2), new TextWithSubscripts(RCDNames[index + 2]),
								                                               (DN)/(1000f),
								                                               RCDCurrentMultiplier
								                                               	.NONE, SkipPositive, AutoPositive);


							}
						}
						resultIndex++;

						if (!Single.IsNaN(Negative))
						{
							UInt16 DN = Fetcher.LsbBytesToUshort(currentSlotData, 12);

							if (DN != UInt16.MaxValue)
							{
								ShapeResults[resultIndex] = new RCDShapeResult((ResultID)((int)shapeBaseID + (2 * i) + 3), new TextWithSubscripts(RCDNames[index + 3]),
								                                               (DN)/(1000f),
								                                               RCDCurrentMultiplier
								                                               	.NONE, SkipNegative, AutoNegative);


							}
						}
						resultIndex++;
					}

				}
				else
				{
					// An empty slot still consumes its two positions so later slots keep their
					// places.
					resultIndex++;
					resultIndex++;
				}
			}
		}

		/// <summary>
		/// Pairs of positions 0 to 7 map to x0.5, x1, x2 and x5; anything higher, such as the fifth
		/// slot's pair at 8 and 9 or the extras, gets NONE.
		/// </summary>
		protected RCDCurrentMultiplier GetMultiplier(int shapeIndex)
		{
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

		/// <summary>
		/// Label fragments for each result: the first 12 rows are for Sin and the next 12 for
		/// Pulse, each ordered as the result positions with + and - alternating.
		/// </summary>
		public static String[][] RCDNames = new String[][]{
			new String[]{"t", "A", "(0.5xI", "Δn", "Sin+)"},
			new String[]{"t", "A", "(0.5xI", "Δn", "Sin-)"},
			new String[]{"t", "A", "(1xI", "Δn", "Sin+)"},
			new String[]{"t", "A", "(1xI", "Δn", "Sin-)"},
			new String[]{"t", "A", "(2xI", "Δn", "Sin+)"},
			new String[]{"t", "A", "(2xI", "Δn", "Sin-)"},
			new String[]{"t", "A", "(5xI", "Δn", "Sin+)"},
			new String[]{"t", "A", "(5xI", "Δn", "Sin-)"},
			new String[]{"I", "A", "(Sin+)"},
			new String[]{"I", "A", "(Sin-)"},
			new String[]{"t", "AI", "(Sin+)"},
			new String[]{"t", "AI", "(Sin-)"},

			new String[]{"t", "A", "(0.5xI", "Δn", "Pulse+)"},
			new String[]{"t", "A", "(0.5xI", "Δn", "Pulse-)"},
			new String[]{"t", "A", "(1xI", "Δn", "Pulse+)"},
			new String[]{"t", "A", "(1xI", "Δn", "Pulse-)"},
			new String[]{"t", "A", "(2xI", "Δn", "Pulse+)"},
			new String[]{"t", "A", "(2xI", "Δn", "Pulse-)"},
			new String[]{"t", "A", "(5xI", "Δn", "Pulse+)"},
			new String[]{"t", "A", "(5xI", "Δn", "Pulse-)"},
			new String[]{"I", "A", "(Pulse+)"},
			new String[]{"I", "A", "(Pulse-)"},
			new String[]{"t", "AI", "(Pulse+)"},
			new String[]{"t", "AI", "(Pulse-)"}
		};
	} 
}
