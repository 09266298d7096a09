/*
 * Turns the raw result frames of one MIC-30 memory cell into typed result sets by slot position:
 * slot 0 is basic, 1 is supply voltage, 2 is RCONT and 3 is RISO. The basic result decides whether
 * slots 2 and 3 are decoded at all, so it must be built first, which the ascending loop
 * guarantees. An absent slot leaves the matching field null.
 */
namespace Telbetor.Memory.MIC30
{
    using System;
    using Telbetor.Memory.MIC30.Rcont;
    using Telbetor.Memory.MIC30.Riso;
    using Telbetor.Memory.MIC30.Basic;
    using Telbetor.Memory.MIC30.Voltage;
    using Telbetor.Memory.BankCell;


    /// <summary>
    /// Result set of single memroy cell content.
    /// </summary>
    internal class CellResultSet
    {
        /// <summary>
        /// Null when slot 0 is absent, and IsEmpty then reports the cell as empty.
        /// </summary>
        public ResultSetMIC30Basic BASIC;
        public ResultSetMIC30Voltage VOLTAGE;        
        public ResultSetMIC30Rcont RCONT;
        public ResultSetMIC30Riso RISO;

        /// <summary>
        /// Initializes a new instance of the <see cref="CellResultSet"/> class.
        /// </summary>
        /// <param name="slots">Array of result frames of memory cell.</param>
        public CellResultSet(ResultsSetData[] slots, string softwareVersion)
        {
            // A null array throws FetchException. An empty array yields a result with all four
            // fields null, which IsEmpty reports as empty.
            if (slots == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            // Indexes above 3 match no case and are ignored.
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null && slots[i].Data != null)
                {                
                    switch (i)
                    {
                        // Basic measurement
                        case 0:
                            BASIC = new ResultSetMIC30Basic(slots[i].Data, slots[i].TimeStamp, softwareVersion);
                            break;
                        // Supply voltage.
                        case 1:
                            VOLTAGE = new ResultSetMIC30Voltage(slots[i].Data, slots[i].TimeStamp, softwareVersion);
                            break;
                        // RCONT measurement
                        case 2:
                            // Decoded only when BASIC exists and marks RCONT as measured;
                            // otherwise the slot data is dropped even if present. Slot 3 follows
                            // the same rule with RisoMeasured.
                            if (BASIC != null && BASIC.RcontMeasured)
                            {
                                RCONT = new ResultSetMIC30Rcont(slots[i].Data, slots[i].TimeStamp, softwareVersion);
                            }
                            break;
                        // Riso
                        case 3:
                            if (BASIC != null && BASIC.RisoMeasured)
                            {
                                RISO = new ResultSetMIC30Riso(slots[i].Data, slots[i].TimeStamp, softwareVersion);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// True when there is no basic result or the basic result reports itself empty, whatever
        /// the other slots hold.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return BASIC == null || BASIC.Empty;
            }
        }

    }
}
