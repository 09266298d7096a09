/*
 * Turns one 16-byte block into an RCD shape result for a given shape, current multiplier and
 * polarity. A flat index computed from those three enums selects both the result ID, counted from
 * 22008, and the subscripted display name in RCDNames. RCDNames rows are grouped by shape in
 * twelves and by multiplier in pairs. The block supplies a time read as microseconds and returned
 * in milliseconds, plus a flags word whose bits are chosen by the polarity.
 */
using System;
using System.Collections.Specialized;
using Telbetor.Memory.Common.RCD;

namespace Telbetor.Memory.MRP201.RCD
{
    internal class RCDShapeResultDeserializer
    {
        /// <summary>
        /// Deserialize rejects a block of any other length by returning null.
        /// </summary>
        public const int DataSize = 16;
        //one block contains results according to multiplier and polarity
        public const int ResultsPerMultiplier = 2;
        //one block contains results according to passes and shapes
        public const int ResultsPerShape = 12;
        private const int flagsOffset = 3;

        /// <summary>
        /// Deserializes the block according to shape and multiplier
        /// </summary>
        /// <param name="shape">enum value</param>
        /// <param name="multiplier">enum value</param>
        /// <param name="data">single block for this multiplier and shape</param>
        /// <returns>
        /// ShapeResult or null
        /// </returns>
        public static RCDShapeResultMRP201 Deserialize(RCDShapeType shape,
            RCDCurrentMultiplier multiplier,
            RCDPolarity polarity,
            bool rcdAuto,
            byte[] data)
        {
            // A null data array throws NullReferenceException here rather than returning null.
            if (data.Length != DataSize)
            {
                return null; //bad size of data - return empty value
            }

            // For example, with underlying values shape 1, multiplier 2 and polarity 1, index =
            // 1*12 + 2*2 + 1 = 17. That gives ResultID 22025 and the RCDNames[17] row "(2xI Δn
            // Pulse-)". The index must stay below 48 or the RCDNames lookup throws
            // IndexOutOfRangeException.
            int index = (int)shape * ResultsPerShape + (int)multiplier * ResultsPerMultiplier + (int)polarity;
            ResultID resultID = (ResultID)(22008 + index);
            TextWithSubscripts name = new TextWithSubscripts(RCDNames[index]);
            // Positive polarity reads the float at byte 4 and any other polarity reads the float
            // at byte 8, so one block holds a value for each polarity.
            int valueOffset = (int)(polarity == RCDPolarity.POSITIVE ? 4 : 8);
            float resultMs = BitConverter.ToSingle(data, valueOffset);

            // convert us to ms
            resultMs = resultMs / 1000.0f;

            // Flags are the 16-bit value at bytes 2 and 3, widened into the BitVector32, and only
            // the low four bits are read below.
            BitVector32 flags = new BitVector32(BitConverter.ToInt16(data, 2));
            // The four one-bit sections are chained in creation order, so they cover bits 0, 1, 2
            // and 3.
            BitVector32.Section polarityLimitOutside = BitVector32.CreateSection(1);
            BitVector32.Section polarityDoFail = BitVector32.CreateSection(1, polarityLimitOutside);
            BitVector32.Section insideSoeCurrentMinusPolarityTrueAndPlusPolarityFalse = BitVector32.CreateSection(1, polarityDoFail);
            BitVector32.Section doFailPlusPolarityTrueAndMinusPolarityFalse = BitVector32.CreateSection(1, insideSoeCurrentMinusPolarityTrueAndPlusPolarityFalse);

            // Positive polarity reads bit 3 for insideSoeCurrent and bit 1 for doFail, and other
            // polarities read bit 2 and bit 0. For example, flags 0x0A with positive polarity sets
            // both values true, but with negative polarity sets both false.
            bool insideSoeCurrent = flags[polarity == RCDPolarity.POSITIVE ? doFailPlusPolarityTrueAndMinusPolarityFalse : insideSoeCurrentMinusPolarityTrueAndPlusPolarityFalse] > 0? true : false;
            bool doFail = flags[polarity == RCDPolarity.POSITIVE ? polarityDoFail : polarityLimitOutside] > 0 ? true : false;
            
            RCDShapeResultMRP201 result = new RCDShapeResultMRP201(resultID, name, resultMs, multiplier, doFail, rcdAuto, insideSoeCurrent);
            return result;
        }

        static string[][] RCDNames = 
        {
            //0
            new string[]{ "t", "A", "(0.5xI", "Δn", "Sin"+ '+' + ")" }, 
            new string[]{ "t", "A", "(0.5xI", "Δn", "Sin"+ '-' + ")" }, 
            new string[]{ "t", "A", "(1xI", "Δn", "Sin" + '+' +")" }, 
            new string[]{ "t", "A",  "(1xI", "Δn", "Sin" + '-' + ")" }, 
            new string[]{ "t", "A", "(2xI", "Δn", "Sin" + '+' + ")" }, 
            new string[]{ "t", "A", "(2xI", "Δn", "Sin" + '-' +")" },
            new string[]{ "t", "A", "(5xI", "Δn", "Sin" + '+' +")" }, 
            new string[]{ "t", "A", "(5xI", "Δn", "Sin" + '-' + ")" },
            new string[]{ "I", "A", "(Sin" + '+' +")" }, 
            new string[]{ "I", "A", "(Sin" + '-' + ")" }, 
            new string[]{ "t", "AI", "(Sin" + '+' + ")" }, 
            new string[]{ "t", "AI", "(Sin" + '-' + ")" }, 

            //12
            new string[]{ "t", "A", "(0.5xI", "Δn", "Pulse" + '+' + ")" }, 
            new string[]{ "t", "A", "(0.5xI", "Δn", "Pulse" + '-'  + ")" }, 
            new string[]{ "t", "A", "(1xI", "Δn", "Pulse" + '+' + ")" }, 
            new string[]{ "t", "A",  "(1xI", "Δn", "Pulse" + '-' +")" }, 
            new string[]{ "t", "A", "(2xI", "Δn", "Pulse" + '+' + ")" }, 
            new string[]{ "t", "A", "(2xI", "Δn", "Pulse" + '-' + ")" },
            new string[]{ "t", "A", "(5xI", "Δn", "Pulse" + '+' + ")" }, 
            new string[]{ "t", "A", "(5xI", "Δn", "Pulse" + '-' + ")" },
            new string[]{ "I", "A", "(Pulse" + '+' + ")" }, 
            new string[]{ "I", "A", "(Pulse" + '-' + ")" }, 
            new string[]{ "t", "AI", "(Pulse" + '+' +")" },
            new string[]{ "t", "AI", "(Pulse" + '-' + ")" },

            //24
            new string[]{ "t", "A", "(0.5xI", "Δn", "Pulse DC" + '+' +")" }, 
            new string[]{ "t", "A", "(0.5xI", "Δn", "Pulse DC" + '-' + ")" }, 
            new string[]{ "t", "A", "(1xI", "Δn", "Pulse DC" + '+' + ")" }, 
            new string[]{ "t", "A",  "(1xI", "Δn", "Pulse DC" + '-' +  ")" }, 
            new string[]{ "t", "A", "(2xI", "Δn", "Pulse DC" + '+' + ")" }, 
            new string[]{ "t", "A", "(2xI", "Δn", "Pulse DC" + '-' +")" },
            new string[]{ "t", "A", "(5xI", "Δn", "Pulse DC" + '+' +")" }, 
            new string[]{ "t", "A", "(5xI", "Δn", "Pulse DC" + '-' +")" },
            new string[]{ "I", "A", "(Pulse DC" + '+' + ")" }, 
            new string[]{ "I", "A", "(Pulse DC" + '-' + ")" }, 
            new string[]{ "t", "AI", "(Pulse DC" + '+' + ")" }, 
            new string[]{ "t", "AI", "(Pulse DC" + '-' + ")" }, 
           
            //36
            new string[]{ "t", "A", "(0.5xI", "Δn", "DC" + '+' +")" }, 
            new string[]{ "t", "A", "(0.5xI", "Δn", "DC" + '-' +")" }, 
            new string[]{ "t", "A", "(1xI", "Δn", "DC" + '+' + ")" }, 
            new string[]{ "t", "A",  "(1xI", "Δn", "DC" + '-' + ")" }, 
            new string[]{ "t", "A", "(2xI", "Δn", "DC" + '+' + ")" }, 
            new string[]{ "t", "A", "(2xI", "Δn", "DC" + '-' + ")" },
            new string[]{ "t", "A", "(5xI", "Δn", "DC" + '+' +")" }, 
            new string[]{ "t", "A", "(5xI", "Δn", "DC" + '-' +")" },
            new string[]{ "I", "A", "(DC" + '+' + ")" }, 
            new string[]{ "I", "A", "(DC" + '-' + ")" }, 
            new string[]{ "t", "AI", "(DC" + '+' + ")" }, 
            new string[]{ "t", "AI", "(DC" + '-' + ")" }, 
        };
    }
}
