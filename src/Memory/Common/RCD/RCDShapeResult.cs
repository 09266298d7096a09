/*
 * Holds one RCD result (its ID, name, value, current multiplier and two flags) and a static table
 * of label fragments for the RCD results. The constructor stores its arguments without checking
 * them.
 */
using System;

namespace Telbetor.Memory.Common.RCD
{
    class RCDShapeResult
    {
      public  ResultID ID;
        public TextWithSubscripts Name;
        public float Result;
        public RCDCurrentMultiplier Multiplier;
        public bool RCDSwitchedOff;
        public bool RCDAuto;
        
        /// <summary>
        /// Each argument is stored in its field unchanged, and null or out-of-range values are
        /// accepted.
        /// </summary>
        public RCDShapeResult(ResultID id, TextWithSubscripts name, float result, RCDCurrentMultiplier multiplier, bool switchedOff, bool rcdAuto)
        {
        	ID = id;
            Name = name;
            Result = result;
            Multiplier = multiplier;
            RCDSwitchedOff = switchedOff;
            RCDAuto = rcdAuto;
        }
       
        /// <summary>
        /// The table has 40 rows in four groups of ten, in this order: Sin, Pulse, Pulse DC and DC.
        /// Within a group, offsets 0 to 7 are time rows of five fragments: the multiplier index is
        /// offset/2 (0.5, 1, 2, 5) and the polarity is + for even offsets and - for odd. Offsets 8
        /// and 9 are current rows of three fragments, + and then -. For example, index 13 is group
        /// 13/10 = 1 (Pulse) with offset 3, which gives multiplier 1 and polarity -, so the row is
        /// "t", "A", "(1xI", "Δn", "Pulse-)".
        /// </summary>
        public static string[][] RCDNames = new string[][]{
            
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

            
                new string[]{ "t", "A", "(0.5xI", "Δn", "Pulse DC+)" },
                new string[]{ "t", "A", "(0.5xI", "Δn", "Pulse DC-)" }, 
                new string[]{ "t", "A", "(1xI", "Δn", "Pulse DC+)" }, 
                new string[]{ "t", "A", "(1xI", "Δn", "Pulse DC-)" }, 
                new string[]{ "t", "A", "(2xI", "Δn", "Pulse DC+)" }, 
                new string[]{ "t", "A", "(2xI", "Δn", "Pulse DC-)" }, 
                new string[]{ "t", "A", "(5xI", "Δn", "Pulse DC+)" },
                new string[]{ "t", "A", "(5xI", "Δn", "Pulse DC-)" }, 
                new string[]{ "I", "A", "(Pulse DC+)" }, 
                new string[]{ "I", "A", "(Pulse DC-)" }, 

            
                new string[]{ "t", "A", "(0.5xI", "Δn", "DC+)" },
                new string[]{ "t", "A", "(0.5xI", "Δn", "DC-)" }, 
                new string[]{ "t", "A", "(1xI", "Δn", "DC+)" }, 
                new string[]{ "t", "A", "(1xI", "Δn", "DC-)" }, 
                new string[]{ "t", "A", "(2xI", "Δn", "DC+)" }, 
                new string[]{ "t", "A", "(2xI", "Δn", "DC-)" }, 
                new string[]{ "t", "A", "(5xI", "Δn", "DC+)" },
                new string[]{ "t", "A", "(5xI", "Δn", "DC-)" }, 
                new string[]{ "I", "A", "(DC+)" }, 
                new string[]{ "I", "A", "(DC-)" }
            

        
        
        };

    }

}
