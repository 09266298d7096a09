/*
 * Builds a shape set from raw bytes: DC shapes get 10 result slots and all other shapes get 12.
 * Each slot marked in planned is decoded from a 16-byte block, and unplanned slots stay null;
 * planned needs at least as many entries as there are slots.
 */
using System;

using Telbetor.Memory.Common.RCD;

namespace Telbetor.Memory.MRP201.RCD
{
	class RCDShapeSetDeserializer
	{
		public static RCDShapeSetMRP201 Deserialize(RCDShapeType shape, bool rcdAuto, bool[] planned, byte[] data)
		{
				RCDShapeResultMRP201[] results;
				if (shape == RCDShapeType.DC)
					results = new RCDShapeResultMRP201[10];
				else
					 results = new RCDShapeResultMRP201[12];

			  for (int i = 0; i < results.Length; i++)
				{
					if (planned[i])
					{
						byte[] resultData = new byte[16];
					  // Slots come in pairs that read the same block. For example, slots 4 and 5
					  // read bytes 32–47, with the even slot taking positive polarity and the odd
					  // slot negative.
					  int offset = (i / 2) * resultData.Length;
					  RCDPolarity polarity = (i % 2 == 0) ? RCDPolarity.POSITIVE : RCDPolarity.NEGATIVE;

					  System.Array.Copy(data, offset, resultData, 0, resultData.Length);

						results[i] = RCDShapeResultDeserializer.Deserialize(shape, (RCDCurrentMultiplier)(i / 2), polarity, rcdAuto, resultData);
					}
				}

				return new RCDShapeSetMRP201(shape, results);
		}
	}
}
