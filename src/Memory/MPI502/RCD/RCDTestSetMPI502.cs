/*
 * Builds up to twelve RCD shape results from twelve consecutive floats in data. Each one's
 * switched-off flag and name set are looked up by its offset from 0x4675 within the shape ID
 * range.
 */
using System;
using System.Collections;
using Telbetor.Common;
using Telbetor.Memory.Common.RCD;

namespace Telbetor.Memory.MPI502.RCD
{
	class RCDShapeSetMPI502
	{
		public RCDShapeResult[] ShapeResults;
		public RCDShapeSetMPI502(ResultID shapeBaseID, byte[] data, BitArray switchedOffFlags, bool rcdAuto)
		{
			ShapeResults = new RCDShapeResult[12];
			for (int i = 0; i < this.ShapeResults.Length; i++)
			{
				this.ShapeResults[i] = null;
				// shapeIndex indexes both switchedOffFlags and the 24-entry RCDNames table, so
				// (int)shapeBaseID - 0x4675 + 11 must stay below 24 and inside the flag array.
				int shapeIndex = (int)shapeBaseID - 0x4675 + i;
				float value = BitConverter.ToSingle(data, i * 4);
				// A shape is left null only when its flag is set and its value is not above zero.
				// Unflagged shapes are kept even at 0.
				if (!switchedOffFlags[shapeIndex] || (switchedOffFlags[shapeIndex] && value > 0f))
				{
					// Stored values are divided by 1000, so raw 25.0 becomes 0.025. The ID is
					// shapeBaseID plus the position.
					this.ShapeResults[i] = new RCDShapeResult((ResultID)((int)shapeBaseID + i), new TextWithSubscripts(RCDNames[shapeIndex]), value / 1000f, GetMultiplier(i), switchedOffFlags[shapeIndex], rcdAuto);
				}
			}
		}

		/// <summary>
		/// Receives the position within the set, 0 to 11, and pairs of positions share a
		/// multiplier. For example, 5 gives x2, and positions 8 to 11 get NONE.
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
		/// The first twelve entries are the Sin series and the next twelve the Pulse series, in the
		/// same order of multiples and polarity.
		/// </summary>
		public static string[][] RCDNames =
		{ 
			new string[]{ "t", "A", "(0.5xI", "Δn", "Sin+)" },
			new string[]{ "t", "A", "(0.5xI", "Δn", "Sin-)" },
			new string[]{ "t", "A", "(1xI", "Δn", "Sin+)" },
			new string[]{ "t", "A", "(1xI", "Δn", "Sin-)" },
			new string[]{ "t", "A", "(2xI", "Δn", "Sin+)" },
			new string[]{ "t", "A", "(2xI", "Δn", "Sin-)" },
			new string[]{ "t", "A", "(5xI", "Δn", "Sin+)" },
			new string[]{ "t", "A", "(5xI", "Δn", "Sin-)" },
			
			new string[]{ "I", "A", "(Sin+)" },
			new string[]{ "I", "A", "(Sin-)" },
			
			new string[]{ "t", "AI", "(Sin+)" },
			new string[]{ "t", "AI", "(Sin-)" },


			new string[]{ "t", "A", "(0.5xI", "Δn", "Pulse+)" },
			new string[]{ "t", "A", "(0.5xI", "Δn", "Pulse-)" },
			new string[]{ "t", "A", "(1xI", "Δn", "Pulse+)" },
			new string[]{ "t", "A", "(1xI", "Δn", "Pulse-)" },
			new string[]{ "t", "A", "(2xI", "Δn", "Pulse+)" },
			new string[]{ "t", "A", "(2xI", "Δn", "Pulse-)" },
			new string[]{ "t", "A", "(5xI", "Δn", "Pulse+)" },
			new string[]{ "t", "A", "(5xI", "Δn", "Pulse-)" },

			new string[]{ "I", "A", "(Pulse+)" },
			new string[]{ "I", "A", "(Pulse-)" },

			new string[]{ "t", "AI", "(Pulse+)" },
			new string[]{ "t", "AI", "(Pulse-)" }
		};
	}
}
