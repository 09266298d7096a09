/*
 * Maps an RCD shape index to a current multiplier by pairing consecutive indices, so 0 and 1 share
 * one multiplier, 2 and 3 the next, and so on.
 */
using System;

namespace Telbetor.Memory.Common.RCD
{
    class RCDCurrentMultiplierConverter
    {
        public static RCDCurrentMultiplier ConvertFromShapeIndex(int shapeIndex)
        {
            RCDCurrentMultiplier currentMultiplier;

            // For example, 4 or 5 gives x2 and 7 gives x5, while a negative index or anything from
            // 8 up falls to the default and gives NONE.
            switch (shapeIndex)
            {
                case 0:
                case 1:
                    currentMultiplier = RCDCurrentMultiplier.x05;
                    break;
                case 2:
                case 3:
                    currentMultiplier = RCDCurrentMultiplier.x1;
                    break;
                case 4:
                case 5:
                    currentMultiplier = RCDCurrentMultiplier.x2;
                    break;
                case 6:
                case 7:
                    currentMultiplier = RCDCurrentMultiplier.x5;
                    break;
                default:
                    currentMultiplier = RCDCurrentMultiplier.NONE;
                    break;
            }

            return currentMultiplier;
        }
    }
}
