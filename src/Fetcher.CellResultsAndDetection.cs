/*
 * Reads one stored measurement cell from an MRP200 or MZC310S meter over a serial link and writes
 * its decoded values into m_XmlDocument. It also finds which meters are reachable over serial
 * ports, USB mass storage, USB CDC or OR1 dongles. Each cell generator sends a D command through
 * QueryMeter and treats an all-0xFF answer as an empty cell. Otherwise it opens a result set and
 * appends logical and numeric results, each formatted by ResultFormater against a range table
 * chosen from mode bits in the answer. The byte helpers turn raw answer bytes into ushort and
 * float values and convert between single-byte frames and the two-nibble-per-byte frames used with
 * the double-byte protocol. Serial detection opens each candidate port with each transmission
 * parameter set, sends version queries, waits on the shared m_Timeout flag and m_Timer, checks the
 * CRC, and matches the reply against known version strings, storing the software version in
 * m_MeterSoftwareVersion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telbetor.Device;
using System.Xml.Schema;
using System.IO;
using System.IO.Ports;
using System.Timers;
using Telbetor.Memory.MRPXX0;
using Telbetor.Memory.MZC310S;

namespace Telbetor
{
    public partial class Fetcher : IFetcher
    {
        #region CellResults

        #region GenerateCellResults_MRP200

        /// <summary>
        /// Requests the cell with an expected answer length of 8 and reads the answer as three
        /// low-byte-first words: bytes 0–1 hold the first raw result, bytes 2–3 the second, and
        /// bytes 4–5 an option word. The option word picks the result set (RS or RCD), the scale
        /// factors and the range tables. Each raw result goes through MakeMRPXX0Result, so a 0xFFFF
        /// result is left out, while the marker codes become text values with a stored number of 0.
        /// </summary>
        private void GenerateCellResults_MRP200(int cell, ISerialPort serialPort)
        {
            // cell data read & decode
            byte[] data = QueryMeter(
                serialPort,
                GetDCommand(0, cell, MeterModel.MRP200),
                new int[] { 8 },
                MeterParams.ReadTimeout,
                MeterParams.QueryDelay[(Int32)StructureNumber.MRP200],
                true,
                MeterParams.DoubleByteProtocol[(Int32)StructureNumber.MRP200]);

            // The option word is read low byte first, e.g. 0x34 then 0x12 give 0x1234; 0xFFFF,
            // both bytes 0xFF, marks an empty cell.
            ushort optwordsmr = LsbBytesToUshort(data, 4);

            // if cell empty
            if (optwordsmr == 0xFFFF)
            {
                // An empty cell gets only this comment; no result set is opened and nothing else
                // is written.
                this.m_XmlDocument.AddCellComment("Empty cell");
                return;
            }
            else
            {

                // cell cooking
                float realFloat = 0;
                // FloatMultiple scales the first raw result (RS, IA, tA) and FloatMultipleMR the
                // second (IK, RE, UB). Both start at 1, so an option word with no range bits
                // leaves decoded values unchanged.
                float FloatMultiple = 1; //dla optword od 0x20

                float FloatMultipleMR = 1; //dla optword od 0x10

                string textValue;
                // Holds the nominal IΔn in mA decoded below. It stays 0 in RS mode and for an
                // unknown range code, and the RCD type-1 RE branch later uses it to choose its
                // range table.
                int intResult10m_02 = 0;

                // These two option-word flags become the YES/NO Selective and Ground probe results
                // written for every non-RS cell.
                bool siDigitalInput = ((optwordsmr & (System.Int32)BitMask16.SiDigitalEnable) != 0);
                bool grDigitalInput = ((optwordsmr & (System.Int32)BitMask16.GrProbeSignal) != 0);

                // resultFormat and resultName start as null and are assigned in each branch before
                // they are passed on.
                NumericResultFormat resultFormat = null;
                TextWithSubscripts resultName = null;

                // If both the 10e3 and the 10e4 bits are set the factors cancel: 1 × 0.001 × 1000
                // = 1. With only the 10e3 bit, a decoded 5.0 becomes 0.005.
                if ((optwordsmr & (System.Int32)BitMask16.RangeFactor10e3) != 0)
                {
                    FloatMultiple *= 0.001F;
                }
                if ((optwordsmr & (System.Int32)BitMask16.RangeFactor10e4) != 0)
                {
                    FloatMultiple *= 1000.0F;
                }


                // Unlike FloatMultiple this is a plain assignment, so the second result is either
                // unscaled or multiplied by exactly 1000.
                if ((optwordsmr & (System.Int32)BitMask16.RangeFactorMR10e3) != 0)
                {
                    FloatMultipleMR = 1000.0F;
                }

                #region RS Pomiar
                // The masked mode bits decide the set name. Exactly RSPomiar gives an "RS" set;
                // every other value, including ones the switch below does not handle, gives an
                // "RCD" set with the three header results.
                if ((optwordsmr & ((System.Int32)BitMask16.PomiaryW1)) == (System.Int32)BitMask16.RSPomiar)
                {
                    this.m_XmlDocument.AddResultSet(new TextWithSubscripts("R", "S"));
                }
                #endregion
                #region RCD Pomiar
                else
                {
                    // For any non-RS mode the set header carries Selective, Ground probe and IΔn
                    // ahead of the measured values.
                    this.m_XmlDocument.AddResultSet(new TextWithSubscripts("RCD"));

                    this.m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Selective"), (siDigitalInput ? "YES" : "NO"), "YES", "NO", null, 10006);
                    this.m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Ground probe"), (grDigitalInput ? "YES" : "NO"), "YES", "NO", null, 10006);

                    // Shifts the option word and keeps the BitField3 bits to get the IΔn range
                    // code; e.g. a code equal to Range030MA yields the value 30 and the text "30".
                    System.Int32 IanRange = (optwordsmr >> (System.Int32)BitMask16.IanRangeShift) & (System.Int32)BitMask16.BitField3;
                    switch (IanRange)
                    {
                        case (System.Int32)BitMask16.Range010MA: intResult10m_02 = 10; textValue = intResult10m_02.ToString();
                            break;
                        case (System.Int32)BitMask16.Range030MA: intResult10m_02 = 30; textValue = intResult10m_02.ToString();
                            break;
                        case (System.Int32)BitMask16.Range100MA: intResult10m_02 = 100; textValue = intResult10m_02.ToString();
                            break;
                        case (System.Int32)BitMask16.Range300MA: intResult10m_02 = 300; textValue = intResult10m_02.ToString();
                            break;
                        case (System.Int32)BitMask16.Range500MA: intResult10m_02 = 500; textValue = intResult10m_02.ToString();
                            break;
                        // An unknown code writes the text "error" with value 0 and leaves
                        // intResult10m_02 at 0, so the later RE range switch also falls to its
                        // error format.
                        default: intResult10m_02 = 0; textValue = "error";
                            break;
                    }
                    // IΔn is written as a whole number of mA with multiplicity 1 and the text
                    // chosen above.
                    this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), intResult10m_02, "mA", textValue, "mA", 1.0F, 10002);
                }
                #endregion

                // This is the same masked value tested for the result set name, so the RS case
                // here pairs with the RS set opened above.
                System.Int32 rangeMode = optwordsmr & (System.Int32)BitMask16.PomiaryW1;

                switch (rangeMode)
                {
                    #region RS Pomiar pkt1 i pkt2
                    // RS mode: the first word is RS in Ω scaled by FloatMultiple, the second is IK
                    // in A scaled by FloatMultipleMR.
                    case (System.Int32)BitMask16.RSPomiar:
                        {
                            // The block is skipped when the raw word is 0xFFFF. When
                            // MakeMRPXX0Result returns a marker text ("RCD", "OFL" or "UFL"), that
                            // text is shown with an empty unit and the stored value is forced to
                            // 0. Otherwise the scaled number is formatted against the MRP200 RS
                            // ranges; the other branches below follow the same pattern.
                            if (MakeMRPXX0Result(LsbBytesToUshort(data, 0), out textValue, out realFloat, MeterModel.MRP200))
                            {
                                if (textValue != null)
                                {
                                    resultFormat = new NumericResultFormat(textValue, "", 1f);
                                    realFloat = 0;
                                }
                                else 
                                {
                                    // ResultFormater turns the scaled number into the display
                                    // text, unit and multiplicity from the RS table; the raw float
                                    // is stored alongside.
                                    realFloat *= FloatMultiple;
                                    resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RsRanges, realFloat);
                                }

                                this.m_XmlDocument.AddNumericResult(
                                    new TextWithSubscripts("R", "S"),
                                    realFloat,
                                    "Ω",
                                    resultFormat.Value,
                                    resultFormat.Unit,
                                    resultFormat.Multiplicity,
                                    10000);
                            }

                            // The second word goes through the same handling with FloatMultipleMR
                            // and the IK ranges; e.g. raw 0x4050 decodes to 8.0, which the MR
                            // factor bit turns into 8000 A before formatting.
                            if (MakeMRPXX0Result(LsbBytesToUshort(data, 2), out textValue, out realFloat, MeterModel.MRP200))
                            {
                                if (textValue != null)
                                {
                                    resultFormat = new NumericResultFormat(textValue, "", 1f);
                                    realFloat = 0;
                                }
                                else
                                {
                                    realFloat *= FloatMultipleMR;
                                    resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200IkRanges, realFloat);
                                }
                                
                                this.m_XmlDocument.AddNumericResult(
                                    new TextWithSubscripts("I", "K"),
                                    realFloat,
                                    "A",
                                    resultFormat.Value,
                                    resultFormat.Unit,
                                    resultFormat.Multiplicity,
                                    10001);
                            }
                            break;
                        }
                    #endregion
                    #region RCD Pomiar typ1
                    // RCD type 1: the first word is the trip current IA in mA, the second the
                    // resistance RE in Ω.
                    case (System.Int32)BitMask16.RCDTYPE1:
                        {
                            if (MakeMRPXX0Result(LsbBytesToUshort(data, 0), out textValue, out realFloat, MeterModel.MRP200))
                            {
                                int code;

                                if (textValue != null)
                                {
                                    resultFormat = new NumericResultFormat(textValue, "", 1f);
                                    realFloat = 0;
                                }
                                else
                                {
                                    // Worked number: raw 0x2003 decodes to 0.03; with no range
                                    // bits FloatMultiple is 1, so 0.03 × 1000 gives 30 mA.
                                    realFloat *= FloatMultiple;
                                    realFloat *= 1000f; // to mA

                                    // The RCD-type field selects the IA range table by waveform
                                    // and nominal current, with plus and minus variants of one
                                    // waveform sharing a table. Any code not listed gives an
                                    // "error"/"unknown" format with multiplicity 0, while the
                                    // value is still written.
                                    Int32 ktype = (optwordsmr & (Int32)BitMask16.RCDType) >> (Int32)BitMask16.RCDTypeShift;
                                    switch (ktype)
                                    {
                                        case (Int32)KTypeMask.Sin10mA:
                                        case (Int32)KTypeMask.Sin10mAMinus:
                                            resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaSin10mARanges, realFloat); break;
                                        case (Int32)KTypeMask.Sin30mA:
                                        case (Int32)KTypeMask.Sin30mAMinus:
                                            resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaSin30mARanges, realFloat); break;
                                        case (Int32)KTypeMask.Sin100mA:
                                        case (Int32)KTypeMask.Sin100mAMinus:
                                            resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaSin100mARanges, realFloat); break;
                                        case (Int32)KTypeMask.Sin300mA:
                                        case (Int32)KTypeMask.Sin300mAMinus:
                                            resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaSin300mARanges, realFloat); break;
                                        case (Int32)KTypeMask.Sin500mA:
                                        case (Int32)KTypeMask.Sin500mAMinus:
                                            resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaSin500mARanges, realFloat); break;
                                        //
                                        case (Int32)KTypeMask.Puls10mAPlus:
                                        case (Int32)KTypeMask.Puls10mAMinus:
                                        case (Int32)KTypeMask.PulsDC10mAPlus:
                                        case (Int32)KTypeMask.PulsDC10mAMinus:
                                            resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaPuls10mARanges, realFloat); break;
                                        case (Int32)KTypeMask.Puls30mAPlus:
                                        case (Int32)KTypeMask.Puls30mAMinus:
                                        case (Int32)KTypeMask.PulsDC30mAPlus:
                                        case (Int32)KTypeMask.PulsDC30mAMinus:
                                            resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaPuls30mARanges, realFloat); break;
                                        case (Int32)KTypeMask.Puls100mAPlus:
                                        case (Int32)KTypeMask.Puls100mAMinus:
                                        case (Int32)KTypeMask.PulsDC100mAPlus:
                                        case (Int32)KTypeMask.PulsDC100mAMinus:
                                            resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaPuls100mARanges, realFloat); break;
                                        case (Int32)KTypeMask.Puls300mAPlus:
                                        case (Int32)KTypeMask.Puls300mAMinus:
                                        case (Int32)KTypeMask.PulsDC300mAPlus:
                                        case (Int32)KTypeMask.PulsDC300mAMinus:
                                            resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaPuls300mARanges, realFloat); break;
                                        //
                                        case (Int32)KTypeMask.DC10mAPlus: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC10mARanges, realFloat); break;
                                        // The DC plus and minus cases are written out separately,
                                        // but each pair uses the same table, like the grouped
                                        // cases above.
                                        case (Int32)KTypeMask.DC10mAMinus: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC10mARanges, realFloat); break;
                                        case (Int32)KTypeMask.DC30mAPlus: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC30mARanges, realFloat); break;
                                        case (Int32)KTypeMask.DC30mAMinus: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC30mARanges, realFloat); break;
                                        case (Int32)KTypeMask.DC100mAPlus: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC100mARanges, realFloat); break;
                                        case (Int32)KTypeMask.DC100mAMinus: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC100mARanges, realFloat); break;
                                        case (Int32)KTypeMask.DC300mAPlus: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC300mARanges, realFloat); break;
                                        case (Int32)KTypeMask.DC300mAMinus: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC300mARanges, realFloat); break;
                                        default: resultFormat = new NumericResultFormat("error", "unknown", 0f); break;
                                    }
                                }

                                // The polarity field is read separately from the RCD-type field
                                // and only sets the displayed name and the result code. An
                                // unmatched value gives a bare "IA" name and code 0.
                                int polarity = (optwordsmr >> (System.Int32)BitMask16.PolarityShift) & (System.Int32)BitMask16.BitField3;
                                switch (polarity)
                                {
                                    case (System.Int32)BitMask16.POLARITYSINPLUS: resultName = new TextWithSubscripts("I", "A", "(Sin+)"); code = 10031; break;
                                    case (System.Int32)BitMask16.POLARITYSINMINUS: resultName = new TextWithSubscripts("I", "A", "(Sin-)"); code = 10032; break;
                                    case (System.Int32)BitMask16.POLARITYPULSPLUS: resultName = new TextWithSubscripts("I", "A", "(Puls+)"); code = 10033; break;
                                    case (System.Int32)BitMask16.POLARITYPULSMINUS: resultName = new TextWithSubscripts("I", "A", "(Puls-)"); code = 10034; break;
                                    case (System.Int32)BitMask16.POLARITYPULSDCPLUS: resultName = new TextWithSubscripts("I", "A", "(PulsDC+)"); code = 10035; break;
                                    case (System.Int32)BitMask16.POLARITYPULSDCMINUS: resultName = new TextWithSubscripts("I", "A", "(PulsDC-)"); code = 10036; break;
                                    case (System.Int32)BitMask16.POLARITYDCPLUS: resultName = new TextWithSubscripts("I", "A", "(DC+)"); code = 10037; break;
                                    case (System.Int32)BitMask16.POLARITYDCMINUS: resultName = new TextWithSubscripts("I", "A", "(DC-)"); code = 10038; break;
                                    default: resultName = new TextWithSubscripts("I", "A", ""); code = 0; break;
                                }

                                // IA is stored with unit "mA", including the marker-text case
                                // where the value is 0.
                                this.m_XmlDocument.AddNumericResult(
                                    resultName,
                                    realFloat,
                                    "mA",
                                    resultFormat.Value,
                                    resultFormat.Unit,
                                    resultFormat.Multiplicity,
                                    code);
                            }

                            // The second word is RE in Ω scaled by FloatMultipleMR. Its range
                            // table is chosen by the IΔn decoded earlier: 10, 30, 100, 300 or 500
                            // mA.
                            if (MakeMRPXX0Result(LsbBytesToUshort(data, 2), out textValue, out realFloat, MeterModel.MRP200))
                            {
                                if (textValue != null)
                                {
                                    resultFormat = new NumericResultFormat(textValue, "", 1f);
                                    realFloat = 0;
                                }
                                else
                                {
                                    realFloat *= FloatMultipleMR;

                                    switch (intResult10m_02)
                                    {
                                        case 10: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDRe10mARanges, realFloat); break;
                                        case 30: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDRe30mARanges, realFloat); break;
                                        case 100: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDRe100mARanges, realFloat); break;
                                        case 300: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDRe300mARanges, realFloat); break;
                                        case 500: resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDRe500mARanges, realFloat); break;
                                        // This case is reached when the IΔn range code was unknown
                                        // and intResult10m_02 stayed 0.
                                        default: resultFormat = new NumericResultFormat("error", "unknown", 0f); break;
                                    }

                                }

                                this.m_XmlDocument.AddNumericResult(
                                    new TextWithSubscripts("R", "E"),
                                    realFloat,
                                    "Ω",
                                    resultFormat.Value,
                                    resultFormat.Unit,
                                    resultFormat.Multiplicity,
                                    10005);
                            }

                        }
                        break;
                    #endregion
                    #region RCD Pomiar typ2,typ3,typ4
                    // RCD types 2, 3 and 4 share one path: the first word is the time tA in
                    // seconds, the second UB in V.
                    case (System.Int32)BitMask16.RCDTYPE2:
                    case (System.Int32)BitMask16.RCDTYPE3:
                    case (System.Int32)BitMask16.RCDTYPE4:
                        {
                            if (MakeMRPXX0Result(LsbBytesToUshort(data, 0), out textValue, out realFloat, MeterModel.MRP200))
                            {
                                if (textValue != null)
                                {
                                    resultFormat = new NumericResultFormat(textValue, "", 1f);
                                    realFloat = 0;
                                }
                                else
                                {
                                    // tA uses FloatMultiple and one range table for all three
                                    // types.
                                    realFloat *= FloatMultiple;
                                    resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDtaRanges, realFloat);
                                }

                                System.Int32 polarity = (optwordsmr >> (System.Int32)BitMask16.PolarityShift) & (System.Int32)BitMask16.BitField3;

                                // Packs the mode bits and the polarity field into one key by
                                // shifting polarity left by 3 and OR-ing in the mode. One lookup
                                // in KtypePolarity then yields both the IΔn multiple (1x, 2x, 5x)
                                // and the waveform for the name and code.
                                System.Int32 ktypePolARITYMask = rangeMode | (polarity << 3);
                                int code;
                                switch (ktypePolARITYMask)
                                {
                                    case (Int32)KtypePolarity.Range1xSinP: resultName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin+)"); code = 10007; break;
                                    case (Int32)KtypePolarity.Range1xSinM: resultName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin-)"); code = 10008; break;
                                    case (Int32)KtypePolarity.Range2xSinP: resultName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin+)"); code = 10009; break;
                                    case (Int32)KtypePolarity.Range2xSinM: resultName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin-)"); code = 10010; break;
                                    case (Int32)KtypePolarity.Range5xSinP: resultName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin+)"); code = 10011; break;
                                    case (Int32)KtypePolarity.Range5xSinM: resultName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin-)"); code = 10012; break;
                                    //
                                    case (Int32)KtypePolarity.Range1xPulsP: resultName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Puls+)"); code = 10013; break;
                                    case (Int32)KtypePolarity.Range1xPulsM: resultName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Puls-)"); code = 10014; break;
                                    case (Int32)KtypePolarity.Range2xPulsP: resultName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Puls+)"); code = 10015; break;
                                    case (Int32)KtypePolarity.Range2xPulsM: resultName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Puls-)"); code = 10016; break;
                                    case (Int32)KtypePolarity.Range5xPulsP: resultName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Puls+)"); code = 10017; break;
                                    case (Int32)KtypePolarity.Range5xPulsM: resultName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Puls-)"); code = 10018; break;
                                    //
                                    case (Int32)KtypePolarity.Range1xPulsDCP: resultName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PulsDC+)"); code = 10019; break;
                                    case (Int32)KtypePolarity.Range1xPulsDCM: resultName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PulsDC-)"); code = 10020; break;
                                    case (Int32)KtypePolarity.Range2xPulsDCP: resultName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PulsDC+)"); code = 10021; break;
                                    case (Int32)KtypePolarity.Range2xPulsDCM: resultName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PulsDC-)"); code = 10022; break;
                                    case (Int32)KtypePolarity.Range5xPulsDCP: resultName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PulsDC+)"); code = 10023; break;
                                    case (Int32)KtypePolarity.Range5xPulsDCM: resultName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PulsDC-)"); code = 10024; break;
                                    //
                                    case (Int32)KtypePolarity.Range1xDCP: resultName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "DC+)"); code = 10025; break;
                                    case (Int32)KtypePolarity.Range1xDCM: resultName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "DC-)"); code = 10026; break;
                                    case (Int32)KtypePolarity.Range2xDCP: resultName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "DC+)"); code = 10027; break;
                                    case (Int32)KtypePolarity.Range2xDCM: resultName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "DC-)"); code = 10028; break;
                                    case (Int32)KtypePolarity.Range5xDCP: resultName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "DC+)"); code = 10029; break;
                                    case (Int32)KtypePolarity.Range5xDCM: resultName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "DC-)"); code = 10030; break;
                                    // An unmatched key still writes the value, under the name
                                    // "unknown" with code 0.
                                    default: resultName = new TextWithSubscripts("unknown"); code = 0; break;
                                }
                                this.m_XmlDocument.AddNumericResult(
                                    resultName,
                                    realFloat,
                                    "s",
                                    resultFormat.Value,
                                    resultFormat.Unit,
                                    resultFormat.Multiplicity,
                                    code);
                            }

                            // UB uses FloatMultipleMR and one range table for all three types.
                            if (MakeMRPXX0Result(LsbBytesToUshort(data, 2), out textValue, out realFloat, MeterModel.MRP200))
                            {
                                if (textValue != null)
                                {
                                    resultFormat = new NumericResultFormat(textValue, "", 1f);
                                    realFloat = 0;
                                }
                                else
                                {
                                    realFloat *= FloatMultipleMR;
                                    resultFormat = ResultFormater.Format(MRPXX0Ranges.MRP200RCDUbRanges, realFloat);
                                }

                                this.m_XmlDocument.AddNumericResult(
                                    new TextWithSubscripts("U", "B"),
                                    realFloat,
                                    "V",
                                    resultFormat.Value,
                                    resultFormat.Unit,
                                    resultFormat.Multiplicity,
                                    10003);
                            }

                        }
                        break;
                    #endregion

                    // A mode outside RS and RCD types 1–4 adds a warning comment to the RCD set
                    // already opened and writes no measured values.
                    default:
                        {
                            this.m_XmlDocument.AddResultSetComment(String.Format("Warning: Unexpected meter's response!"));
                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Decodes one 16-bit raw result. Three fixed codes map to the texts "RCD", "OFL" and "UFL"
        /// with floatValue 0, and 0xFFFF returns false so the caller writes nothing. Any other word
        /// is numeric with textValue null: the low 12 bits are the digits, bit 0x1000 is a ×1000
        /// factor for MRP120 only, and bit 0x2000, else bit 0x4000, divides by 100 or by 10.
        /// </summary>
        private bool MakeMRPXX0Result(ushort data, out string textValue, out float floatValue, MeterModel model)
        {
            bool isNumeric = false;

            switch (data)
            {
                case 0xc232: textValue = "RCD"; break;
                case 0x828d: textValue = "OFL"; break;
                case 0xb28d: textValue = "UFL"; break;
                case 0xffff:
                    {
                        textValue = null;
                        floatValue = 0;
                        return false;
                    }
                default:
                    {
                        isNumeric = true;
                        textValue = null;
                    }
                    break;
            }

            if (isNumeric)
            {

                // Worked numbers: 0x2123 keeps 0x123 = 291 and, with bit 0x2000, gives 2.91.
                // 0x4050 keeps 80 and gives 8.0, while 0x6050 gives 0.8 because the 0x2000 test is
                // checked first.
                floatValue = data & 0xfff;
                // For MRP120, 0x1005 gives 5 × 1000 = 5000; for other models bit 0x1000 has no
                // effect because the 0xfff mask has already dropped it.
                if (model == MeterModel.MRP120 && (data & 0x1000) != 0)
                {
                    floatValue *= 1000f;
                }
                if ((data & 0x2000) != 0)
                {
                    floatValue /= 100f;
                }
                else if ((data & 0x4000) != 0)
                {
                    floatValue /= 10f;
                }
            }
            else
            {
                floatValue = 0;
            }

            // true tells the caller to write a result, whether a number or one of the three texts.
            return true;
        }
        #endregion

        #region GenerateCellResults_MZC310S

            /// <summary>
            /// Decodes one MZC310S cell. A one-byte answer is either the empty-cell marker 0xFF or
            /// an unexpected reply. Otherwise flag bytes 0–3 and seven most-significant-first
            /// floats at offsets 4 to 28 (U, Uk, f, Ik, Zs, Rs, Xs) are read, so a full answer must
            /// hold at least 32 bytes. Results are written in the order: voltage mode, Un, the Uk
            /// line, f, then either the 2P or the 4P loop values.
            /// </summary>
            private void GenerateCellResults_MZC310S(int bank, int cell, ISerialPort serialPort)
        {
            byte[] data;
            NumericResultFormat resultFormat;
            // The D command carries both bank and cell; the query delay and double-byte flag are
            // looked up for StructureNumber.MZC310S.
            data = QueryMeter(serialPort, GetDCommand(bank, cell, MeterModel.MZC310S), new int[] { 3, 34 }, MeterParams.ReadTimeout, MeterParams.QueryDelay[(Int32)StructureNumber.MZC310S], true, MeterParams.DoubleByteProtocol[(Int32)StructureNumber.MZC310S]);

            // if cell empty
            if (data.Length == 1 && data[0] == 0xff)
            {
                // An empty cell gets only this comment; no result set is opened.
                this.m_XmlDocument.AddCellComment("Empty cell");
                return;
            }
            else if (data.Length == 1 && data[0] != 0xff)
            {
                // A one-byte reply other than 0xFF is reported as a cell comment, and nothing else
                // is decoded.
                this.m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            // Stays null unless readU truncates to 220, 230, 380 or 400. It only matters in the 4P
            // branch, where null gives an error format for IK.
            bool? IkIsK4P = null;
            // Bit 0 of byte 2 only picks the label: "220/380V" when clear, "230/400V" when set.
            int testMode = data[2] & 1;
            Byte noise = data[3];
            // Each float takes four bytes, most significant first, so the seven values sit at
            // offsets 4, 8, 12, …, 28.
            float readU = MsbBytesToFloat(data, 4);
            float readUk = MsbBytesToFloat(data, 8);
            float readF = MsbBytesToFloat(data, 12);
            float readIk = MsbBytesToFloat(data, 16);
            float readZs = MsbBytesToFloat(data, 20);
            float readRs = MsbBytesToFloat(data, 24);
            float readXs = MsbBytesToFloat(data, 28);

            // One ZS result set is opened for each non-empty cell.
            this.m_XmlDocument.AddResultSet(new TextWithSubscripts("Z", "S"));
            this.m_XmlDocument.AddLogicalResult(new TextWithSubscripts("U"),
                                                 (testMode == 0 ? "220/380V" : "230/400V"),
                                                 null,
                                                 null,
                                                 null, 11000);
            // This is an exact float comparison: only the four nominal voltages are formatted. Any
            // other reading, e.g. 231.0, is still written as the value but with an
            // "error"/"unknown" format.
            if (readU == 220f || readU == 230f || readU == 380f || readU == 400f)
            {
                resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SVoltageRanges, readU);
            }
            else
            {
                resultFormat = new NumericResultFormat("error", "unknown", 0f);
            }
            this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"),
                                                readU,
                                                "V",
                                                resultFormat.Value,
                                                resultFormat.Unit,
                                                resultFormat.Multiplicity,
                                                11001);

            // Uk is formatted against the voltage ranges before the switch; the switch only
            // chooses its name, code and IkIsK4P.
            resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SVoltageRanges, readUk);
            // The switch compares the value truncated to an integer, so a reading such as 230.7
            // selects the 220/230 case even though the exact test above formats Un as an error.
            switch ((Int32)readU)
            {
                case 220:
                case 230:
                    this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "LN"),
                                                        readUk,
                                                        "V",
                                                        resultFormat.Value,
                                                        resultFormat.Unit,
                                                        resultFormat.Multiplicity,
                                                        11002);
                    IkIsK4P = false;
                    break;
                case 380:
                case 400:
                    this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "LL"),
                                                        readUk,
                                                        "V",
                                                        resultFormat.Value,
                                                        resultFormat.Unit,
                                                        resultFormat.Multiplicity,
                                                        11003);
                    IkIsK4P = true;
                    break;
                // An unrecognised voltage writes Uk under the name "unknown" with code 0 and
                // leaves IkIsK4P null.
                default:
                    this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("unknown"),
                                                        readUk,
                                                        "V",
                                                        resultFormat.Value,
                                                        resultFormat.Unit,
                                                        resultFormat.Multiplicity,
                                                        0);
                    break;
            }

            resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SFrequencyRanges, readF);
            this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("f"),
                                                readF,
                                                "Hz",
                                                resultFormat.Value,
                                                resultFormat.Unit,
                                                resultFormat.Multiplicity,
                                                11004);

            // Bit 0 of byte 1 selects the 2P loop results and takes precedence: when it is set,
            // bit 1 is not checked and no noise line is written. When neither bit is set, no loop
            // results are written at all.
            if ((data[1] & 1) != 0)
            {
                resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SIk2PRanges, readIk);
                this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"),
                                                    readIk,
                                                    "A",
                                                    resultFormat.Value,
                                                    resultFormat.Unit,
                                                    resultFormat.Multiplicity,
                                                    11005);
                // Z, R and XL share one 2P range table.
                resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs2PRanges, readZs);
                this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("Z"),
                                                    readZs,
                                                    "Ω",
                                                    resultFormat.Value,
                                                    resultFormat.Unit,
                                                    resultFormat.Multiplicity,
                                                    11006);
                resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs2PRanges, readRs);
                this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("R"),
                                                    readRs,
                                                    "Ω",
                                                    resultFormat.Value,
                                                    resultFormat.Unit,
                                                    resultFormat.Multiplicity,
                                                    11007);
                resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs2PRanges, readXs);
                this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"),
                                                    readXs,
                                                    "Ω",
                                                    resultFormat.Value,
                                                    resultFormat.Unit,
                                                    resultFormat.Multiplicity,
                                                    11008);
            }
            else if ((data[1] & 2) != 0)
            {
                // When byte 3 is 0xFF, no noise line is written.
                if (noise != 0xff)
                {
                    string nameResult;
                    int code;
                    // Bit 0 of byte 0 chooses the label: clear gives UST with code 11014, set
                    // gives UT with code 11013.
                    if ((data[0] & 1) == 0)
                    {
                        nameResult = "ST";
                        code = 11014;
                    }
                    else
                    {
                        nameResult = "T";
                        code = 11013;
                    }

                    // When bit 1 of byte 0 is clear, byte 3 is written as whole volts, e.g. 12
                    // shows as "12" V. When it is set, value 0 is written with the text "NOISE!".
                    if ((data[0] & 2) == 0)
                    {
                        this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", nameResult),
                                                            noise,
                                                            "V",
                                                            noise.ToString(),
                                                            "V",
                                                            1f,
                                                            code);

                    }
                    else
                    {
                        // The display unit is null here, unlike the "V" used in the normal case.
                        this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", nameResult),
                                                            0,
                                                            "V",
                                                            "NOISE!",
                                                            null,
                                                            1f,
                                                            code);

                    }
                }

                // The 4P IK table depends on the Uk line decoded earlier: 380 or 400 use the Ull
                // table, 220 or 230 the Uln table.
                if (IkIsK4P == null)
                {
                    resultFormat = new NumericResultFormat("error", "unknown", 0f);
                }
                else if (IkIsK4P == true)
                {
                    resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SIk4PUllRanges, readIk);
                }
                else
                {
                    resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SIk4PUlnRanges, readIk);
                }
                this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"),
                                                    readIk,
                                                    "A",
                                                    resultFormat.Value,
                                                    resultFormat.Unit,
                                                    resultFormat.Multiplicity,
                                                    11009);
                // Z, R and XL share one 4P range table.
                resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs4PRanges, readZs);
                this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("Z"),
                                                    readZs,
                                                    "Ω",
                                                    resultFormat.Value,
                                                    resultFormat.Unit,
                                                    resultFormat.Multiplicity,
                                                    11010);
                resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs4PRanges, readRs);
                this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("R"),
                                                    readRs,
                                                    "Ω",
                                                    resultFormat.Value,
                                                    resultFormat.Unit,
                                                    resultFormat.Multiplicity,
                                                    11011);
                resultFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs4PRanges, readXs);
                this.m_XmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"),
                                                    readXs,
                                                    "Ω",
                                                    resultFormat.Value,
                                                    resultFormat.Unit,
                                                    resultFormat.Multiplicity,
                                                    11012);
            }
        }

        #endregion

        #endregion

        #region Private methods
        /// <summary>
        /// Splits each byte in two: the high nibble first, then the low nibble, each in the low
        /// four bits of its output byte, so the output is twice as long. Only the first output byte
        /// also gets 0x80. Example: {0xA5, 0x3C} becomes {0x8A, 0x05, 0x03, 0x0C}.
        /// </summary>
        private byte[] ConvertToDoubleByteFormat(byte[] data)
        {
            byte[] result = new byte[data.Length << 1];
            for (Int32 i = 0; i < data.Length; i++)
            {
                result[i << 1] = (byte)((data[i] >> 4) | ((i == 0) ? 0x80 : 0x00));
                result[(i << 1) + 1] = (byte)(data[i] & 0xf);
            }
            return result;
        }

        /// <summary>
        /// Reverses ConvertToDoubleByteFormat over the first length bytes, joining each pair as
        /// high nibble then low nibble; an odd trailing byte is dropped by the halving. The 0x80 on
        /// the first byte falls away in the cast to byte: 0x8A &lt;&lt; 4 = 0x8A0 becomes 0xA0, and
        /// OR 0x05 gives 0xA5.
        /// </summary>
        private byte[] ConvertToSingleByteFormat(byte[] data, Int32 length)
        {
            byte[] result = new byte[length >> 1];
            for (Int32 i = 0; i < result.Length; i++)
            {
                result[i] = (byte)((data[i << 1] << 4) | data[(i << 1) + 1]);
            }
            return result;
        }

        /// <summary>
        /// Reads four bytes from index as an IEEE single in little-endian order, the order
        /// BinaryReader uses. MemoryStream throws if fewer than four bytes remain after index.
        /// </summary>
        public static float LsbBytesToFloat(byte[] data, int index)
        {
            MemoryStream stream = new MemoryStream(data, index, 4);
            BinaryReader reader = new BinaryReader(stream);

            return reader.ReadSingle();
        }

        /// <summary>
        /// Reads a float stored most significant byte first; e.g. 0x43 0x66 0x00 0x00 reads as
        /// 230.0.
        /// </summary>
        public static float MsbBytesToFloat(byte[] data, int index)
        {
            // Builds a reversed four-byte copy and leaves data untouched, unlike ReverseByteOrder.
            MemoryStream stream = new MemoryStream(new byte[] { data[index + 3], data[index + 2], data[index + 1], data[index] });
            BinaryReader reader = new BinaryReader(stream);

            return reader.ReadSingle();
        }

        /// <summary>
        /// Low byte first: {0x34, 0x12} gives 0x1234.
        /// </summary>
        public static ushort LsbBytesToUshort(byte[] data, int index)
        {
            return (ushort)(data[index] | (data[index + 1] << 8));
        }

        /// <summary>
        /// High byte first: {0x12, 0x34} gives 0x1234.
        /// </summary>
        public static ushort MsbBytesToUshort(byte[] data, int index)
        {
            return (ushort)(data[index + 1] | (data[index] << 8));
        }

        /// <summary>
        /// Rebuilds an IEEE single from a four-byte layout in which byte 3 is the exponent and bit
        /// 7 of byte 2 is the sign. The exponent is lowered by one (0 stays 0); its low bit goes
        /// into bit 7 of output byte 2, and its other seven bits go into output byte 3 with the
        /// sign on top. Example: {0x00, 0x00, 0x00, 0x80} gives exponent 0x7F and output {0x00,
        /// 0x00, 0x80, 0x3F}, which reads as 1.0.
        /// </summary>
        private float MSP430ToFloat(byte[] data, int index)
        {
            byte[] temp = new byte[] { data[index], data[index + 1], 0, 0 };
            byte exponent = data[index + 3];
            if (exponent != 0)
            {
                exponent--;
            }
            temp[2] = (byte)(data[index + 2] & 0x7f);
            if ((exponent & 1) != 0)
            {
                temp[2] |= 0x80;
            }
            temp[3] = (byte)((exponent >> 1) & 0x7f);
            if ((data[index + 2] & 0x80) != 0)
            {
                temp[3] |= 0x80;
            }
            return LsbBytesToFloat(temp, 0);
        }

        /// <summary>
        /// Reverses length bytes in place starting at offset; with an odd length the middle byte
        /// stays put, e.g. {1, 2, 3} becomes {3, 2, 1}.
        /// </summary>
        private void ReverseByteOrder(byte[] data, int offset, int length)
        {
            byte temp;
            for (int i = 0; i < length / 2; i++)
            {
                temp = data[offset + i];
                data[offset + i] = data[offset + length - 1 - i];
                data[offset + length - 1 - i] = temp;
            }
        }

        /// <summary>
        /// Returns the first ID whose port name is equal by exact, case-sensitive string
        /// comparison, or null when none matches.
        /// </summary>
        private DeviceID GetDeviceOnPort(DeviceID[] deviceIDs, String portName)
        {
            foreach (DeviceID id in deviceIDs)
            {
                if (id.SerialPortName == portName)
                    return id;
            }
            return null;
        }

        /// <summary>
        /// Probes serial ports for meters and returns every (meter ID, port) pair whose version
        /// reply matched, or null when none did. A port name of "Auto" searches all detected ports;
        /// any other name limits the search to that port and returns null if it was not detected.
        /// searchedID.ID 0 accepts any supported meter; otherwise only that ID is matched.
        /// </summary>
        private DeviceID[] DetectCOMConnectedMeter(DeviceID searchedID)
        {
            // Starts from the serial ports the enumerator reports.
            DeviceID[] detectedIDs = DeviceEnumerator.SerialPortDetectedDevices;

            if (searchedID.SerialPortName != "Auto")
            {
                DeviceID specifiedDevice = GetDeviceOnPort(detectedIDs, searchedID.SerialPortName);
                if (specifiedDevice == null) return null;
                else detectedIDs = new DeviceID[] { specifiedDevice };
            }

            List<DeviceID> foundDevices = new List<DeviceID>();

            TransmissionParams[] tpSet;
            Int32 start = 0, end = 0;
            // With ID 0, every transmission parameter set is tried with query modes 1 to 3. A
            // specific ID uses only its own parameter set, chosen through TransmissionSelection[ID
            // - 1]: only mode 3 if that meter uses the double-byte protocol, otherwise modes 1 and
            // 2.
            if (searchedID.ID == 0)
            {
                tpSet = MeterParams.TransmissionParamsSet;
                start = 1;
                end = 3;
            }
            else
            {
                // Mode 3 also requires this set to equal
                // TransmissionParamsSet[TransmissionSelection[9]], so for a specific double-byte
                // ID it runs only when its own set is that one.
                tpSet = new TransmissionParams[] { MeterParams.TransmissionParamsSet[MeterParams.TransmissionSelection[searchedID.ID - 1]] };
                if (MeterParams.DoubleByteProtocol[searchedID.ID - 1])
                {
                    start = 3;
                    end = 3;
                }
                else
                {
                    start = 1;
                    end = 2;
                }
            }

            TransmissionParams tp;
            Int32 i, k;
            Int32 expectedLength = 0;
            Int32 nRead = 0;
            byte[] readBuffer = null;
            ISerialPort serialPort;
            byte[] queryData = null;
            // The outer loop runs over ports and the inner loop over parameter sets. Each pair
            // gets a fresh port object, which the finally block below closes before the next
            // attempt.
            for (i = 0; i < detectedIDs.Length; i++)
            {
                // The port name is reported to the worker as progress with percentage 0 before it
                // is probed.
                m_Worker.ReportProgress(0, detectedIDs[i].SerialPortName);
                for (k = 0; k < tpSet.Length; k++)
                {
                    tp = tpSet[k];
                    serialPort = new FetcherSerialPort();

                    serialPort.BaudRate = tp.BaudRate;
                    serialPort.DataBits = tp.DataBits;
                    serialPort.StopBits = tp.StopBits;
                    serialPort.Parity = tp.Parity;

                    try
                    {
                        try
                        {
                            serialPort.PortName = detectedIDs[i].SerialPortName;
                            // A port that cannot be opened with these settings is skipped, and the
                            // next parameter set is tried.
                            serialPort.Open();
                        }
                        catch (Exception) { readBuffer = null; continue; }

                        // The wait loop below ends only through m_Timeout, enough buffered bytes,
                        // or a cancel request.
                        m_Timer.Interval = MeterParams.AutodetectionReadTimeout;

                        // Mode 1 sends the V command for searchedID.ID, mode 2 the
                        // GetVCommand(true) form, and mode 3 the mode-1 command split into
                        // double-byte format. A mode whose CRC check passes ends this loop with
                        // readBuffer kept.
                        for (Int32 j = start; j <= end; j++)
                        {
                            System.Threading.Thread.Sleep(MeterParams.DefaultQueryDelay);
                            nRead = 0;
                            m_Timeout = false;
                            if (j == 1)
                            {
                                queryData = GetVCommand(searchedID.ID);
                                // The expected answer length comes from
                                // MeterParams.AnswerLength.V; mode 3 doubles it because every byte
                                // travels as two.
                                expectedLength = (Int32)MeterParams.AnswerLength.V;
                            }
                            else if (j == 2)
                            {
                                queryData = GetVCommand(true);
                                expectedLength = (Int32)MeterParams.AnswerLength.V;
                            }
                            else if (j == 3)
                            {
                                // Mode 3 is skipped unless the current parameters are equal, by
                                // Equals, to the set selected by TransmissionSelection[9].
                                if (!tp.Equals(MeterParams.TransmissionParamsSet[MeterParams.TransmissionSelection[9]])) continue;
                                queryData = ConvertToDoubleByteFormat(GetVCommand(searchedID.ID));
                                expectedLength = (Int32)MeterParams.AnswerLength.V << 1;
                            }
                            #region if (tp.BaudRate == 2400)
                            // At 2400 baud a single 0xFF byte is sent first, and the code waits
                            // 100 ms before clearing input and sending the query.
                            if (tp.BaudRate == 2400)
                            {
                                try
                                {
                                    serialPort.Write(new byte[] { 0xff }, 0, 1);
                                }
                                catch (Exception) { readBuffer = null; continue; }
                                System.Threading.Thread.Sleep(100);
                            }
                            #endregion
                            #region serialPort.DiscardInBuffer();
                            try
                            {
                                // Clearing input first keeps leftover bytes from an earlier
                                // attempt from counting toward expectedLength.
                                serialPort.DiscardInBuffer();
                            }
                            catch (Exception) { readBuffer = null; continue; }
                            #endregion
                            #region serialPort.Write(queryData, 0, queryData.Length);
                            try
                            {
                                serialPort.Write(queryData, 0, queryData.Length);
                            }
                            catch (Exception) { readBuffer = null; continue; }
                            #endregion
                            #region while (!m_Timeout && (serialPort.BytesToRead < expectedLength && !m_Worker.CancellationPending));
                            // Busy-waits without sleeping until m_Timeout is set, at least
                            // expectedLength bytes are buffered, or the background worker asks to
                            // cancel.
                            m_Timer.Start();
                            while (!m_Timeout && (serialPort.BytesToRead < expectedLength && (!m_Worker.CancellationPending)));
                            #endregion
                            // Cancellation aborts the whole detection with a FetchException; the
                            // finally block still closes the port.
                            if (m_Worker.CancellationPending)
                            {
                                m_Timer.Stop();
                                throw new FetchException(ErrorID.CANCELEDBYUSER);
                            }
                            // Buffered bytes are read even after a timeout, but a short read fails
                            // the length check below and clears readBuffer.
                            if (serialPort.BytesToRead > 0)
                            {
                                m_Timer.Stop();
                                readBuffer = new byte[expectedLength];
                                try
                                {
                                    // Reads at most expectedLength bytes; nRead can be lower if
                                    // fewer arrived.
                                    nRead = serialPort.Read(readBuffer, 0, expectedLength);
                                }
                                catch (Exception) { readBuffer = null; continue; }
                            }
                            else
                                if (m_Timeout)
                                {
                                    // A timeout with nothing received clears readBuffer and moves
                                    // on to the next mode.
                                    readBuffer = null;
                                    continue;
                                }

                            #region Response check
                            // Modes 1 and 2 check the CRC directly. Mode 3 first rejoins nibble
                            // pairs, halving the length from 2n bytes back to n, and then checks.
                            // When CheckAndTrim returns null, the loop moves on to the next mode.
                            if (nRead == expectedLength)
                            {
                                if (j == 1 || j == 2)
                                {
                                    readBuffer = Crc.CheckAndTrim(readBuffer, 0, nRead);
                                    if (readBuffer == null) continue;
                                    else break;
                                }
                                else if (j == 3)
                                {
                                    readBuffer = ConvertToSingleByteFormat(readBuffer, nRead);
                                    nRead >>= 1;
                                    readBuffer = Crc.CheckAndTrim(readBuffer, 0, nRead);
                                    if (readBuffer == null) continue;
                                    else break;
                                }

                            }
                            else readBuffer = null;
                            #endregion
                        }
                    }
                    finally
                    {
                        // Runs on success, failure and cancellation alike.
                        if (serialPort.IsOpen)
                        {
                            serialPort.Close();
                            serialPort = null;
                        }
                    }


                    #region Check identyfication number
                    // readBuffer is non-null here only when a mode passed the CRC check on this
                    // port with this parameter set.
                    if (readBuffer != null)
                    {
                        // The CRC-checked, trimmed bytes are turned into text for prefix matching.
                        String reply = ByteTableToString(readBuffer);
                        Int32[] supported = null;
                        if (searchedID.ID == 0)
                            supported = GetSupportedMeters();
                        else
                            supported = new Int32[] { searchedID.ID };

                        // Every candidate ID whose version reply string starts the reply is
                        // recorded, so one port can yield several IDs. m_MeterSoftwareVersion is
                        // overwritten on each match, so the last match wins.
                        foreach (Int32 i1 in supported)
                        {
                            // A prefix match against the MRP200 reply string adds nothing when the
                            // whole reply also contains the MRP120 reply string.
                            if (reply.StartsWith(MeterParams.VersionReplies[i1 - 1]))
                            {
                                // mrp120 zle wykrywalo mrp200, dlatego dopisalem taki warunek
                                if ((MeterParams.VersionReplies[i1 - 1] == MeterParams.VersionReplies[(Int32)StructureNumber.MRP200]) && (reply.Contains(MeterParams.VersionReplies[(Int32)StructureNumber.MRP120]))){
                                }
                                else
                                {
                                    // The software version is cut from the reply at the offset and
                                    // length given for this meter's reply format, then trimmed;
                                    // Substring throws if the reply is shorter than that.
                                    VersionReplyFormat versionReplyFormat = MeterParams.VersionReplyFormats[i1 - 1];
                                    m_MeterSoftwareVersion = reply.Substring(versionReplyFormat.SoftwareVersionStringOffset, versionReplyFormat.SoftwareVersionStringLength).Trim();
                                    // A new DeviceID is built for each match, carrying the matched
                                    // ID and this port's name.
                                    DeviceID id = new DeviceID();
                                    id.ID = i1;
                                    id.SerialPortName = detectedIDs[i].SerialPortName;
                                    foundDevices.Add(id);
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            // An empty search is returned as null, not as an empty array.
            if (foundDevices.Count > 0)
                return foundDevices.ToArray();
            else
                return null;
        }

        /// <summary>
        /// Reports each USB mass-storage device's port name to the worker and returns the
        /// enumerator's list as is, which can be empty rather than null.
        /// </summary>
        private DeviceID[] DetectUSBMSConnectedMeter(DeviceID searchedID)
        {
            DeviceID[] ids = DeviceEnumerator.SDSDetectedDevices;

            if (ids.Length > 0)
            {
                foreach (DeviceID id in ids)
                {
                    m_Worker.ReportProgress(0, id.SerialPortName);
                }
            }
            return ids;
        }

        /// <summary>
        /// Works like the mass-storage case, using the CDC device list.
        /// </summary>
        private DeviceID[] DetectUSBCDCConnectedMeter(DeviceID searchedID)
        {
            DeviceID[] ids = DeviceEnumerator.CDCDetectedDevices;

            if (ids.Length > 0)
            {
                foreach (DeviceID id in ids)
                {
                    m_Worker.ReportProgress(0, id.SerialPortName);
                }
            }
            return ids;
        }

        /// <summary>
        /// Lists the devices behind each OR1 dongle whose port matches searchedID.SerialPortName,
        /// or behind every dongle when that name is "Auto". Each dongle is queried through a
        /// DongleOR1SerialPort built with DongleOR1Query. With searchedID.ID 0 all its devices are
        /// kept, otherwise only those with that ID; null is returned when nothing was found.
        /// </summary>
        private DeviceID[] DetectOR1ConnectedMeter(DeviceID searchedID)
        {
            DeviceID[] connectedOR1Dongles = DeviceEnumerator.OR1DetectedDevices;
            List<DeviceID> foundDevices = new List<DeviceID>();

            if (connectedOR1Dongles.Length > 0)
            {
                DongleOR1SerialPort or1;
                DeviceID[] devicesConnectedToOneDongle;
                foreach (DeviceID id in connectedOR1Dongles)
                {
                    // The dongle's port name must equal the requested one exactly unless "Auto"
                    // was requested.
                    if (id.SerialPortName == searchedID.SerialPortName || searchedID.SerialPortName == "Auto")
                    {
                        m_Worker.ReportProgress(0, id.SerialPortName);
                        or1 = new DongleOR1SerialPort(
                            id.SerialPortName,
                            DongleOR1Query);
                        devicesConnectedToOneDongle = or1.ListDevices();
                        // A dongle whose ListDevices returns null contributes no devices.
                        if (devicesConnectedToOneDongle != null)
                        {
                            foreach (DeviceID id1 in devicesConnectedToOneDongle)
                            {
                                if (searchedID.ID != 0)
                                {
                                    if (searchedID.ID == id1.ID)
                                    {
                                        foundDevices.Add(id1);
                                    }

                                }
                                else
                                {
                                    foundDevices.Add(id1);
                                }
                            }
                        }
                    }

                }
            }
            if (foundDevices.Count > 0)
                return foundDevices.ToArray();
            else
                return null;
        }
        #endregion
    }
}
