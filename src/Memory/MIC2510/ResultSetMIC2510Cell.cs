/*
 * Splits one MIC-2510 memory cell into typed result sets, one field per measurement kind, chosen
 * only by slot position (0 basic, 1 voltage, 2 Rcont, 3 temperature, 4 Riso, 5 Unoise). Slot 0
 * must be decoded before slots 2 to 4 because their decoding depends on BASIC's flags and
 * settings; the ascending loop guarantees that order. Any result that is not decoded stays null.
 */
using System;

namespace Telbetor.Memory.MIC2510
{
    using MIC2510.Basic;
    using MIC2510.Riso;
    using MIC2510.Rcont;
    using MIC2510.Temp;
    using MIC2510.Unoise;
    using MIC2510.Voltage;

    class CellResultSet
    {
        public ResultSetMIC2510Basic BASIC = null;
        public ResultSetMIC2510Voltage VOLTAGE = null;
        public ResultSetMIC2510Rcont RCONT = null;
        public ResultSetMIC2510Temp TEMP = null;
        public ResultSetMIC2510Riso RISO = null;
        public ResultSetMIC2510Unoise UNOISE = null;

        /// <summary>
        /// A null array throws FetchException; a null slot or a slot without data is skipped, and
        /// indexes above 5 are ignored.
        /// </summary>
        public CellResultSet(ResultsSetData[] slots, string softwareVersion)
        {
            if (slots == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null && slots[i].Data != null)
                {
                    switch (i)
                    {
                        case 0:
                            this.BASIC = new ResultSetMIC2510Basic(slots[i].Data, slots[i].TimeStamp, softwareVersion);
                            break;
                        case 1:
                            this.VOLTAGE = new ResultSetMIC2510Voltage(slots[i].Data, slots[i].TimeStamp, softwareVersion);
                            break;
                        case 2:
                            // Slots 2 to 4 are decoded only when BASIC exists and reports that
                            // measurement, so data present in such a slot is dropped if slot 0 was
                            // empty or the flag is off.
                            if (this.BASIC != null && this.BASIC.RcontMeasured)
                            {
                                this.RCONT = new ResultSetMIC2510Rcont(slots[i].Data, slots[i].TimeStamp, softwareVersion);
                            }
                            break;
                        case 3:
                            if (this.BASIC != null && this.BASIC.TemperatureMeasured)
                            {
                                // The temperature scale comes from BASIC rather than from this
                                // slot's own bytes.
                                this.TEMP = new ResultSetMIC2510Temp(slots[i].Data, slots[i].TimeStamp, softwareVersion, this.BASIC.TempScale);
                            }
                            break;
                        case 4:
                            if (this.BASIC != null && this.BASIC.RisoMeasured)
                            {
                                // The Riso decoder needs BASIC's auto mode, wire count and
                                // characteristic point count to interpret its data.
                                this.RISO = new ResultSetMIC2510Riso(slots[i].Data, slots[i].TimeStamp, softwareVersion, BASIC.AutoIso, BASIC.Wires, BASIC.CharateristicPointsCount);
                            }
                            break;
                        case 5:
                            this.UNOISE = new ResultSetMIC2510Unoise(slots[i].Data, slots[i].TimeStamp, softwareVersion);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Depends on slot 0 alone: true when it was missing or decoded as empty, whatever the
        /// other slots hold.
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
