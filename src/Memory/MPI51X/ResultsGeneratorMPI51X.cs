/*
 * Turns one stored meter memory cell into XML result sets. The entry method gets the bank-and-cell
 * fetcher from the device factory and stops with a single cell comment when the cell is empty or
 * unreadable. Otherwise it walks the cell's slots in order, and each slot's 1-based position picks
 * a measurement kind: loop impedance, earth resistance, RCD setup, trip current, trip time,
 * insulation or continuity. A static parser for that kind decodes the slot's byte payload and
 * appends a result set with numeric and logical rows to the shared FetcherXmlDocument. The RCD
 * parsers share state through the loop: the setup parser returns the rated trip current that later
 * trip-current slots use to pick range tables, and a shared flag lets only one RCD result set
 * header be opened however the RCD slots are filled. Every parser compares the payload's first
 * byte with the expected result type and adds a warning to its set on a mismatch, but still
 * decodes the rest.
 */
#region

using System;
using System.Globalization;
using Telbetor.Device;
using Telbetor.Memory.BankCell;

#endregion

namespace Telbetor.Memory.MPI51X
{
    /// <summary>
    /// Holds no instance state; every decoding helper is static and protected, so types deriving
    /// from this class can call them directly.
    /// </summary>
    internal class ResultsGeneratorMPI51X : ICellResultsGenerator
    {
        /// <summary>
        /// bankNumber and cellNumber are used only to query the fetcher. The method returns early
        /// with one cell comment in three cases: the fetcher reports the cell empty, the read
        /// yields null, or the fetched data reports itself empty. Otherwise every non-null slot is
        /// decoded by its position.
        /// </summary>
        public void GenerateCellResults(int bankNumber, int cellNumber, int totalCellsToFetchCount, DeviceID deviceID, FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory)
        {
            // The factory returns a general fetcher for the banks-and-cells memory type. The
            // explicit cast throws InvalidCastException if the factory hands back any other kind.
            var cellFetcher = (ICellDataFetcher) deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);

            // An empty cell produces only the 'Empty cell' comment and no result sets.
            if (cellFetcher.IsEmpty(bankNumber, cellNumber))
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            var cellData = cellFetcher.FetchCell(bankNumber, cellNumber);

            // A null result is treated as an unexpected reply rather than an empty cell, so the
            // cell gets a warning comment instead.
            if (cellData == null)
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }
            // Data that arrived but holds no measurements gets the same comment as the emptiness
            // check above.
            if (cellData.IsEmpty())
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            // Shared across slot iterations. RCDinitialized records whether an RCD result set has
            // been opened, and Idn holds the rated trip current in mA read from slot 5. If slot 5
            // is missing, Idn stays 0, and every trip-current value then shows 'error' because no
            // range table matches 0.
            var RCDinitialized = false;
            ushort Idn = 0;

            // Passed only to the insulation parser, which reads a numeric version from its first
            // four characters.
            string meterFirmwareVersion = deviceID.SoftwareVersion;
            
            // Slots are visited in index order, so result type 5 is handled before types 6 to 25.
            // That lets it set Idn and open the RCD set before any trip-current or trip-time slot.
            for (var i = 0; i < cellData.Slots.Length; i++)
            {
                // A missing slot, or a slot with no payload, is skipped silently with no result
                // set and no warning.
                if (cellData.Slots[i] == null || cellData.Slots[i].Data == null)
                {
                    continue;
                }
                var data = cellData.Slots[i].Data;

                // Result types are 1-based: index 0 is type 1 and index 9 is type 10. Types above
                // 36 match no branch below and are ignored.
                int resultType = i + 1;

                // Zs
                if (resultType >= 1 && resultType <= 3)
                {
                    // Types 1 to 3 are the three loop-impedance variants and share one parser.
                    GenerateCellResults_MPI51X_Zs(data, resultType, xmlDocument);
                    continue;
                }

                // Re
                if (resultType == 4)
                {
                    GenerateCellResults_MPI51X_Re(data, resultType, xmlDocument);
                    continue;
                }

                // Ub, Re
                if (resultType == 5)
                {
                    // Assigns the shared Idn and, through out, sets RCDinitialized to true,
                    // because that parser always opens the RCD result set.
                    Idn = GenerateCellResults_MPI51X_RCD_UbRe(data, resultType, out RCDinitialized, xmlDocument);
                    continue;
                }

                // Ia
                if (resultType == 10 ||
                    resultType == 15 ||
                    resultType == 20 ||
                    resultType == 25)
                {
                    // Types 10, 15, 20 and 25 are tested before the 6-to-24 range below, so these
                    // four go to the trip-current parser and the other types in that range go to
                    // the trip-time parser. Swapping the two checks would send 10, 15 and 20 to
                    // the trip-time parser, which has no case for them.
                    GenerateCellResults_MPI51X_RCD_Ia(data, Idn, resultType, ref RCDinitialized, xmlDocument);
                    continue;
                }

                // ta
                if (resultType >= 6 && resultType <= 24)
                {
                    // ref lets the first trip-time slot open the RCD set when slot 5 was absent,
                    // and tells later RCD slots that it is already open.
                    GenerateCellResults_MPI51X_RCD_ta(data, resultType, ref RCDinitialized, xmlDocument);
                    continue;
                }

                // Riso
                if (resultType >= 26 && resultType <= 35)
                {
                    // Types 26 to 35 are insulation positions; the firmware version decides
                    // whether a last-wire row can appear.
                    GenerateCellResults_MPI51X_Riso(data, resultType, meterFirmwareVersion, xmlDocument);
                    continue;
                }

                // Rcont
                if (resultType == 36)
                {
                    // Type 36 is the last recognised type, so no continue is needed after it.
                    GenerateCellResults_MPI51X_Rcont(data, resultType, xmlDocument);
                }
            }
        }

        /// <summary>
        /// Decodes a loop-impedance payload. Byte 0 echoes the result type and byte 1 carries
        /// flags. Bytes 2-3 hold a voltage shown as Un, bytes 4-7 hold Zs, bytes 8-11 the phase
        /// angle and bytes 12-15 the measured voltage. The method derives short-circuit current as
        /// Un over Zs and, for Zs below 200 Ω, splits Zs into resistance and reactance.
        /// </summary>
        protected static void GenerateCellResults_MPI51X_Zs(byte[] data, int resultType, FetcherXmlDocument xmlDocument)
        {
            ushort Iscmsb = Fetcher.MsbBytesToUshort(data, 2);
            float Zs = Fetcher.MsbBytesToFloat(data, 4);
            float Phi = Fetcher.MsbBytesToFloat(data, 8);
            float Uzmsb = Fetcher.MsbBytesToFloat(data, 12);

            // R, X and Ik get real values only inside their guarded branches below; when a guard
            // fails, '----' placeholders are written instead.
            float R = 0, X = 0, Ik = 0;
            bool noise = false;

            // Parameter ids for each output row. The switch below assigns a distinct set per
            // result type and, for type 1, per line-to-line or line-to-neutral flag. For a
            // resultType outside 1 to 3 they would stay 0 and the headers null.
            int zs_paramId = 0;
            int ik_paramId = 0;
            int un_paramId = 0;
            int rx_param_id_R = 0;
            int rx_param_id_X = 0;
            int uk_paramId = 0;
            TextWithSubscripts measuremetPositionHeader = null;
            TextWithSubscripts measuremetPositionHeaderZs = null;
            TextWithSubscripts measuremetPositionHeaderVoltage = null;

            switch (resultType)
            {
                case 1: //Zs
                    // Bit 3 of byte 1 selects the loop: clear means line-to-line, set means
                    // line-to-neutral. The two branches differ only in labels and parameter ids.
                    if ((data[1] & 0x08) == 0)
                    {
                        measuremetPositionHeader = new TextWithSubscripts("Z", "L-L");
                        measuremetPositionHeaderZs = new TextWithSubscripts("Z", "L-L");
                        measuremetPositionHeaderVoltage = new TextWithSubscripts("U", "L-L");
                        zs_paramId = 5006;
                        ik_paramId = 5007;
                        rx_param_id_R = 5010;
                        rx_param_id_X = 5011;
                        un_paramId = 5008;
                        uk_paramId = 5009;
                    }
                    else
                    {
                        measuremetPositionHeader = new TextWithSubscripts("Z", "L-N");
                        measuremetPositionHeaderZs = new TextWithSubscripts("Z", "L-N");
                        measuremetPositionHeaderVoltage = new TextWithSubscripts("U", "L-N");
                        zs_paramId = 5000;
                        ik_paramId = 5001;
                        rx_param_id_R = 5004;
                        rx_param_id_X = 5005;
                        un_paramId = 5002;
                        uk_paramId = 5003;
                    }
                    break;
                case 2: //Zs2
                    measuremetPositionHeader = new TextWithSubscripts("Z", "L-PE");
                    measuremetPositionHeaderZs = new TextWithSubscripts("Z", "L-PE");
                    measuremetPositionHeaderVoltage = new TextWithSubscripts("U", "L-PE");
                    zs_paramId = 5012;
                    ik_paramId = 5013;
                    rx_param_id_R = 5016;
                    rx_param_id_X = 5017;
                    un_paramId = 5014;
                    uk_paramId = 5015;
                    break;
                case 3: //Zs3
                    // Type 3 adds an '(RCD)' suffix to the set header only; the Zs and voltage
                    // rows keep the plain L-PE labels.
                    measuremetPositionHeader = new TextWithSubscripts("Z", "L-PE", "(RCD)");
                    measuremetPositionHeaderZs = new TextWithSubscripts("Z", "L-PE");
                    measuremetPositionHeaderVoltage = new TextWithSubscripts("U", "L-PE");
                    zs_paramId = 5018;
                    ik_paramId = 5019;
                    rx_param_id_R = 5022;
                    rx_param_id_X = 5023;
                    un_paramId = 5020;
                    uk_paramId = 5021;
                    break;
            }

            // The set is opened before the echo check so that any warning attaches to this set.
            xmlDocument.AddResultSet(measuremetPositionHeader);

            // A mismatched echo byte is only flagged; decoding carries on with the same byte
            // offsets.
            if (resultType != data[0])
            {
                xmlDocument.AddResultSetComment(string.Format("Warning: Unexpected meter's response!"));
            }

            // Only type 3 reports noise: bit 7 of byte 1 clear is shown as YES, set as NO.
            if (resultType == 3)
            {
                noise = (data[1] & 0x80) == 0;
                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), noise ? "YES" : "NO", "YES", "NO", null, 5024);
            }

            // The formatter picks display text, unit and multiplier from the range table, while
            // the raw Zs in ohms is stored alongside it.
            NumericResultFormat valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XZsReRanges, Zs);

            xmlDocument.AddNumericResult(measuremetPositionHeaderZs, Zs, "Ω", valueFormated.Value, valueFormated.Unit, valueFormated.Multiplicity, zs_paramId);

            // 0xFFFF in bytes 2-3 marks the voltage as unavailable, and Zs must be positive for
            // the division. If either check fails, both Ik and Un are written with value 0 and the
            // text '----'.
            if (Zs > 0 && Iscmsb != 0xFFFF)
            {
                // Ik = Un / Zs; for example, 230 V over 0.5 Ω gives 460 A. Iscmsb is an integer,
                // but Zs is a float, so the division is done in floating point.
                Ik = Iscmsb/Zs;

                valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XIkRanges, Ik);

                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), Ik, "A", valueFormated.Value,
                    valueFormated.Unit, valueFormated.Multiplicity, ik_paramId);

                // The voltage is shown as its plain integer text in volts with multiplier 1, not
                // through a range table.
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), Iscmsb, "V", Iscmsb.ToString(),
                    "V", 1f, un_paramId);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), 0, "A", "----", "", 1f, ik_paramId);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), 0, "V", "----", "", 1f, un_paramId);
            }

            // The measured voltage is written whatever Zs was.
            valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XVoltageRanges, Uzmsb);

            xmlDocument.AddNumericResult(measuremetPositionHeaderVoltage, Uzmsb, "V", valueFormated.Value,
                valueFormated.Unit, valueFormated.Multiplicity, uk_paramId);

            // A Zs of 200 Ω or more, or a comparison that fails such as NaN, gets '----'
            // placeholders for R and X instead of the split.
            if (Zs < 200)
            {
                // Phi is used as radians, since Math.Cos and Math.Sin take radians. For example,
                // Zs = 1 Ω with Phi = 0.5236 gives R ≈ 0.866 Ω and X ≈ 0.5 Ω. Both double results
                // are narrowed to float.
                R = (float) (Zs*Math.Cos(Phi));
                X = (float) (Zs*Math.Sin(Phi));

                valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRsXsRanges, R);

                xmlDocument.AddNumericResult(new TextWithSubscripts("R"), R, "Ω", valueFormated.Value,
                    valueFormated.Unit, valueFormated.Multiplicity, rx_param_id_R);

                // A negative reactance is formatted by its magnitude so the range lookup sees a
                // non-negative value, and the minus sign is then put in front of the text. The raw
                // X written below keeps its sign.
                if (X < 0)
                {
                    valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRsXsRanges, -X);
                    valueFormated.Value = "-" + valueFormated.Value;
                }
                else
                {
                    valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRsXsRanges, X);
                }

                xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), X, "Ω", valueFormated.Value,
                    valueFormated.Unit, valueFormated.Multiplicity, rx_param_id_X);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("R"), 0, "Ω", "----", "", 1f, rx_param_id_R);
                xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), 0, "Ω", "----", "", 1f, rx_param_id_X);
            }
        }

        /// <summary>
        /// Decodes an earth-resistance payload, reads the value from bytes 4-7 and writes it as a
        /// single row under its own result set.
        /// </summary>
        protected static void GenerateCellResults_MPI51X_Re(byte[] data, int resultType, FetcherXmlDocument xmlDocument)
        {
            xmlDocument.AddResultSet(new TextWithSubscripts("R", "E"));

            if (resultType != data[0])
            {
                xmlDocument.AddResultSetComment(string.Format("Warning: Unexpected meter's response!"));
            }

            float re = Fetcher.MsbBytesToFloat(data, 4);

            // A negative reading is clamped to 0 before formatting, so both the stored value and
            // the shown text are zero.
            if (re < 0)
            {
                re = 0;
            }

            NumericResultFormat valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XZsReRanges, re);

            xmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), re, "Ω", valueFormated.Value, valueFormated.Unit, valueFormated.Multiplicity, 5025);
        }

        /// <summary>
        /// Decodes the RCD setup slot. It opens the RCD result set and writes rows for the
        /// automatic-check outcome, selectivity, rated current, touch-voltage limit, touch voltage,
        /// earth resistance and line voltage. It returns the rated trip current in mA for the later
        /// trip-current slots. RCDinitialized is set true on every path, so the slots that follow
        /// don't open a second RCD set.
        /// </summary>
        protected static ushort GenerateCellResults_MPI51X_RCD_UbRe(byte[] data, int resultType, out bool RCDinitialized, FetcherXmlDocument xmlDocument)
        {
            // Bit 7 of byte 2 is the selectivity flag. It is also the top bit of the 16-bit value
            // read from bytes 2-3 below, which is why that read masks off bit 15.
            bool automaticMeasure = (data[2] & 128) != 0;
            // With the most significant byte first, bytes 0x80 0x1E read as 0x801E. Masking with
            // 0x7FFF leaves 30 mA, while the selectivity flag above reads YES.
            ushort Idn = (ushort) (Fetcher.MsbBytesToUshort(data, 2) & 0x7FFF);
            float Ub = Fetcher.MsbBytesToFloat(data, 4);
            float Re = Fetcher.MsbBytesToFloat(data, 8);
            float Ut = Fetcher.MsbBytesToFloat(data, 12);
            float Ul = 0;
            string sensitivity = string.Empty;
            string Id = Idn.ToString();
            string automaticMeasureText = string.Empty;
            NumericResultFormat valueFormatedRe;

            // Bits 2-3 of byte 1 give the automatic-check outcome: 0 is BAD, 1 is GOOD, and 2 or 3
            // is NOAUTO. For example, byte 1 = 0x06 gives (0x06 & 0x0C) >> 2 = 1, so GOOD.
            int sensitivityByte = (data[1] & 0x0C) >> 2;

            switch (sensitivityByte)
            {
                case 0:
                    automaticMeasureText = "BAD";
                    break;
                case 1:
                    automaticMeasureText = "GOOD";
                    break;
                case 2:
                case 3:
                    automaticMeasureText = "NOAUTO";
                    break;
            }

            // Bits 0-1 of byte 1 give the touch-voltage limit: 0 is 12.5 V, 1 is 25 V and 2 is 50
            // V. Code 3 is shown as 'error' with a limit of 0. With byte 1 = 0x06 the code is 2,
            // so 50 V.
            int divideByte = (data[1] & 0x03);

            switch (divideByte)
            {
                case 0:
                    Ul = 12.5f;
                    sensitivity = "12.5";
                    break;
                case 1:
                    Ul = 25;
                    sensitivity = "25";
                    break;
                case 2:
                    Ul = 50;
                    sensitivity = "50";
                    break;
                case 3:
                    Ul = 0;
                    sensitivity = "error";
                    break;
            }

            // The Re range table depends on the rated current, and only 10, 30, 100, 300, 500 and
            // 1000 mA are known. Any other value shows Re as 'error' and replaces the
            // rated-current text with 'error', though the numeric Idn is still written and
            // returned.
            switch (Idn)
            {
                case 10:
                    valueFormatedRe = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe10mARanges, Re);
                    break;
                case 30:
                    valueFormatedRe = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe30mARanges, Re);
                    break;
                case 100:
                    valueFormatedRe = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe100mARanges, Re);
                    break;
                case 300:
                    valueFormatedRe = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe300mARanges, Re);
                    break;
                case 500:
                    valueFormatedRe = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe500mARanges, Re);
                    break;
                case 1000:
                    valueFormatedRe = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe1000mARanges, Re);
                    break;
                default:
                    valueFormatedRe = new NumericResultFormat("error", "unknown", 0);
                    Id = "error";
                    break;
            }

            // Opened after the bit decoding but before any row, so every row below belongs to this
            // set.
            xmlDocument.AddResultSet(new TextWithSubscripts("RCD"));

            // Must be assigned on every path because it is an out parameter; the caller stores it
            // in the loop's shared flag.
            RCDinitialized = true;

            if (resultType != data[0])
            {
                xmlDocument.AddResultSetComment(string.Format("Warning: Unexpected meter's response!"));
            }

            xmlDocument.AddLogicalResult(new TextWithSubscripts("Auto"), automaticMeasureText, "GOOD", "BAD", "NOAUTO", 5026);

            xmlDocument.AddLogicalResult(new TextWithSubscripts("Selective"), automaticMeasure ? "YES" : "NO", "YES", "NO", null, 5033);

            // Written with multiplier 1 and the unformatted text, which is 'error' for an unknown
            // rating.
            xmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), Idn, "mA", Id, "mA", 1f, 5027);

            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), Ul, "V", sensitivity, "V", 1f, 5028);

            // Negative touch voltage is clamped to 0 before both formatting and the limit
            // comparison.
            if (Ub < 0)
            {
                Ub = 0;
            }

            NumericResultFormat valueFormatedUb = ResultFormater.Format(MPI51XRanges.MPI51XRCDUbRanges, Ub);

            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "B"), Ub, "V", valueFormatedUb.Value,
                valueFormatedUb.Unit, valueFormatedUb.Multiplicity, 5029);

            // Compares the clamped Ub with the limit; with a 50 V limit, 52 V gives YES. When the
            // limit code was 3, Ul is 0, so any positive Ub gives YES.
            xmlDocument.AddNumericResultFlag(new TextWithSubscripts("U", "B", " > U", "L"), Ub > Ul ? "YES" : "NO",
                "YES", "NO", null, 5030);

            // Re uses the table chosen above by rated current, not a fixed one, and unlike Ub it
            // is not clamped.
            xmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), Re, "Ω", valueFormatedRe.Value,
                valueFormatedRe.Unit, valueFormatedRe.Multiplicity, 5031);

            // valueFormatedUb is reused for the line voltage from bytes 12-15, which is formatted
            // with the general voltage table.
            valueFormatedUb = ResultFormater.Format(MPI51XRanges.MPI51XVoltageRanges, Ut);

            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L-PE"), Ut, "V", valueFormatedUb.Value,
                valueFormatedUb.Unit, valueFormatedUb.Multiplicity, 5032);

            // The caller keeps this as the shared Idn for every later trip-current slot of the
            // cell.
            return Idn;
        }

        /// <summary>
        /// Decodes a trip-current slot that holds up to two measurements. The positive-polarity
        /// half uses bytes 4-7 with flags in byte 2, and the negative-polarity half uses bytes 8-11
        /// with flags in byte 3. Each half picks its label, parameter ids and range table from the
        /// result type, which sets the waveform, and from the rated current Idn. It then writes a
        /// current row in mA and an Auto flag row.
        /// </summary>
        protected static void GenerateCellResults_MPI51X_RCD_Ia(byte[] data, ushort Idn, int resultType, ref bool RCDinitialized, FetcherXmlDocument xmlDocument)
        {
            // Opens the RCD set only if no earlier slot did. The write through ref tells later RCD
            // slots of the same cell that it is now open.
            if (!RCDinitialized)
            {
                xmlDocument.AddResultSet(new TextWithSubscripts("RCD"));
                RCDinitialized = true;
            }

            if (resultType != data[0])
            {
                xmlDocument.AddResultSetComment(string.Format("Warning: Unexpected meter's response!"));
            }

            float Ia;
            bool RCD;
            bool autoMode;
            // Set when no range table matches Idn. It is reset between the two halves so a failure
            // in the first half doesn't mark the second.
            bool incorrectMeasurement = false;

            int paramIdFormated = 0;
            int paramIdAuto = 0;

            string sufix = string.Empty;

            NumericResultFormat valueFormated;

            NumericResultRangeFormat[] ranges = null;

            TextWithSubscripts measuementPositionHeader;

            // A half counts as not measured when its four value bytes are all 0xFF and bits 2 and
            // 3 of its flag byte are both set; such a half writes nothing. If any of those bytes
            // differs, the half is decoded.
            if (!(data[4] == 255 && data[5] == 255 && data[6] == 255 && data[7] == 255 && (data[2] & 0xC) == 0xC))
            {
                Ia = Fetcher.MsbBytesToFloat(data, 4);

                // Flag bit 2 clear replaces the value with the text 'RCD!' and a value of 0. Flag
                // bit 3 clear is shown as Auto YES.
                RCD = (data[2] & 0x4) == 0;

                autoMode = (data[2] & 0x8) == 0;

                // The result type picks the waveform: 10 is sine, 15 pulsed, 20 pulsed DC and 25
                // DC. Pulsed DC reuses the pulsed range tables.
                switch (resultType)
                {
                    case 10: // sin +
                        sufix = "(Sin+)";
                        paramIdFormated = 5098;
                        paramIdAuto = 5099;
                        // Idn must be one of the listed ratings. Anything else, including 0 when
                        // the setup slot was absent, marks the measurement incorrect.
                        switch (Idn)
                        {
                            case 10:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaSin10mARanges;
                            }
                                break;
                            case 30:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaSin30mARanges;

                            }
                                break;

                            case 100:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaSin100mARanges;

                            }
                                break;

                            case 300:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaSin300mARanges;

                            }
                                break;

                            case 500:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaSin500mARanges;

                            }
                                break;

                            case 1000:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaSin1000mARanges;

                            }
                                break;
                            default:
                                incorrectMeasurement = true;
                                break;
                        }
                        break;
                    case 15: // puls +
                        sufix = "(Puls+)";
                        paramIdFormated = 5102;
                        paramIdAuto = 5103;
                        switch (Idn)
                        {
                            case 10:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls10mARanges;
                            }
                                break;
                            case 30:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls30mARanges;
                            }
                                break;
                            case 100:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls100mARanges;
                            }
                                break;
                            case 300:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls300mARanges;
                            }
                                break;
                            case 500:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls500mARanges;
                            }
                                break;
                            case 1000:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls1000mARanges;
                            }
                                break;
                            default:
                                incorrectMeasurement = true;
                                break;
                        }
                        break;
                    case 20: // pulsDC +
                        sufix = "(PulsDC+)";
                        paramIdFormated = 5106;
                        paramIdAuto = 5107;
                        switch (Idn)
                        {
                            case 10:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls10mARanges;
                            }
                                break;
                            case 30:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls30mARanges;
                            }
                                break;
                            case 100:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls100mARanges;
                            }
                                break;
                            case 300:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls300mARanges;
                            }
                                break;
                            case 500:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls500mARanges;
                            }
                                break;
                            case 1000:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaPuls1000mARanges;
                            }
                                break;
                            default:
                                incorrectMeasurement = true;
                                break;
                        }
                        break;
                    case 25: // DC +
                        sufix = "(DC+)";
                        paramIdFormated = 5110;
                        paramIdAuto = 5111;
                        // The DC waveform has tables only up to 300 mA, so a 500 or 1000 mA rating
                        // is marked incorrect here.
                        switch (Idn)
                        {
                            case 10:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaDC10mARanges;
                            }
                                break;
                            case 30:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaDC30mARanges;
                            }
                                break;
                            case 100:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaDC100mARanges;
                            }
                                break;
                            case 300:
                            {
                                ranges = MPI51XRanges.MPI51XRCDIaDC300mARanges;
                            }
                                break;
                            default:
                                incorrectMeasurement = true;
                                break;
                        }
                        break;
                }

                // The suffix chosen above is attached to the I A label, giving for example
                // '(Sin+)'.
                measuementPositionHeader = new TextWithSubscripts("I", "A", sufix);

                // The RCD flag is checked before an unknown rating, so a half with both shows
                // 'RCD!'. An unknown rating never reaches the formatter, and in both of these
                // cases the stored current is 0.
                if (RCD)
                {
                    valueFormated = new NumericResultFormat("RCD!", "", 1f);
                    Ia = 0;
                }
                else if (incorrectMeasurement)
                {
                    valueFormated = new NumericResultFormat("error", "unknown", 0);
                    Ia = 0;
                }
                else
                {
                    valueFormated = ResultFormater.Format(ranges, Ia);
                }

                xmlDocument.AddNumericResult(measuementPositionHeader, Ia, "mA", valueFormated.Value,
                    valueFormated.Unit, valueFormated.Multiplicity, paramIdFormated);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("Auto"), autoMode ? "YES" : "NO", "YES", "NO",
                    null, paramIdAuto);
            }

            // Reset here because the second half reuses the same local; ranges, suffix and ids are
            // overwritten by the matching case below.
            incorrectMeasurement = false;
            // Same not-measured test as the first half, applied to bytes 8-11 and flag byte 3.
            if (!(data[8] == 255 && data[9] == 255 && data[10] == 255 && data[11] == 255 && (data[3] & 0xC) == 0xC))
            {
                Ia = Fetcher.MsbBytesToFloat(data, 8);

                RCD = (data[3] & 0x4) == 0;
                autoMode = (data[3] & 0x8) == 0;

                // Same waveform and rating mapping as the first half, but with '-' suffixes and
                // the next pair of parameter ids.
                switch (resultType)
                    {
                        case 10: // sin -
                            sufix = "(Sin-)";
                            paramIdFormated = 5100;
                            paramIdAuto = 5101;
                            switch (Idn)
                            {
                                case 10:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaSin10mARanges;
                                }
                                    break;
                                case 30:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaSin30mARanges;

                                }
                                    break;

                                case 100:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaSin100mARanges;

                                }
                                    break;

                                case 300:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaSin300mARanges;

                                }
                                    break;

                                case 500:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaSin500mARanges;

                                }
                                    break;

                                case 1000:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaSin1000mARanges;

                                }
                                    break;

                                default:
                                    incorrectMeasurement = true;
                                    break;
                            }
                            break;
                        case 15: // puls -
                            sufix = "(Puls-)";
                            paramIdFormated = 5104;
                            paramIdAuto = 5105;
                            switch (Idn)
                            {
                                case 10:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls10mARanges;
                                }
                                    break;
                                case 30:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls30mARanges;
                                }
                                    break;
                                case 100:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls100mARanges;
                                }
                                    break;
                                case 300:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls300mARanges;
                                }
                                    break;
                                case 500:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls500mARanges;
                                }
                                    break;
                                case 1000:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls1000mARanges;
                                }
                                    break;
                                default:
                                    incorrectMeasurement = true;
                                    break;
                            }
                            break;
                        case 20: // pulsDC -
                            sufix = "(PulsDC-)";
                            paramIdFormated = 5108;
                            paramIdAuto = 5109;
                            switch (Idn)
                            {
                                case 10:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls10mARanges;
                                }
                                    break;
                                case 30:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls30mARanges;
                                }
                                    break;
                                case 100:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls100mARanges;
                                }
                                    break;
                                case 300:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls300mARanges;
                                }
                                    break;
                                case 500:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls500mARanges;
                                }
                                    break;
                                case 1000:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaPuls1000mARanges;
                                }
                                    break;
                                default:
                                    incorrectMeasurement = true;
                                    break;
                            }
                            break;
                        case 25: // DC -
                            sufix = "(DC-)";
                            paramIdFormated = 5112;
                            paramIdAuto = 5113;
                            // As in the positive half, DC has no 500 or 1000 mA table, so those
                            // ratings show 'error'.
                            switch (Idn)
                            {
                                case 10:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaDC10mARanges;
                                }
                                    break;
                                case 30:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaDC30mARanges;
                                }
                                    break;
                                case 100:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaDC100mARanges;
                                }
                                    break;
                                case 300:
                                {
                                    ranges = MPI51XRanges.MPI51XRCDIaDC300mARanges;
                                }
                                    break;
                                default:
                                    incorrectMeasurement = true;
                                    break;
                            }
                            break;
                    }

                measuementPositionHeader = new TextWithSubscripts("I", "A", sufix);

                // Same precedence as the positive half: 'RCD!' first, then 'error', and only
                // otherwise the formatted current.
                if (RCD)
                {
                    valueFormated = new NumericResultFormat("RCD!", "", 1f);
                    Ia = 0;
                }
                else if (incorrectMeasurement)
                {
                    valueFormated = new NumericResultFormat("error", "unknown", 0);
                    Ia = 0;
                }
                else
                {
                    valueFormated = ResultFormater.Format(ranges, Ia);
                }

                xmlDocument.AddNumericResult(measuementPositionHeader, Ia, "mA", valueFormated.Value,
                    valueFormated.Unit, valueFormated.Multiplicity, paramIdFormated);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("Auto"), autoMode ? "YES" : "NO", "YES", "NO",
                    null, paramIdAuto);
            }
        }

        /// <summary>
        /// Decodes a trip-time slot with the same two-half layout as the trip-current parser: bytes
        /// 4-7 with flag byte 2 for the positive half, bytes 8-11 with flag byte 3 for the negative
        /// half. The result type encodes both the waveform and the test-current multiple. Times are
        /// written in seconds with one shared range table, so unlike trip current the rated current
        /// plays no part.
        /// </summary>
        protected static void GenerateCellResults_MPI51X_RCD_ta(byte[] data, int resultType, ref bool RCDinitialized, FetcherXmlDocument xmlDocument)
        {
            // As in the trip-current parser, this opens the RCD set only when no earlier slot did.
            if (!RCDinitialized)
            {
                xmlDocument.AddResultSet(new TextWithSubscripts("RCD"));
                RCDinitialized = true;
            }

            if (resultType != data[0])
            {
                xmlDocument.AddResultSetComment(string.Format("Warning: Unexpected meter's response!"));
            }

            float ta;
            bool noise;
            bool autoMode;

            int paramIdFormated = 0, paramIdAuto = 0;

            NumericResultFormat valueFormated;

            TextWithSubscripts measuementPositionHeader = null;

            // Skipped when the value bytes are all 0xFF and flag bits 2 and 3 are both set.
            if (!(data[4] == 255 && data[5] == 255 && data[6] == 255 && data[7] == 255 && (data[2] & 0xC) == 0xC))
            {
                ta = Fetcher.MsbBytesToFloat(data, 4);

                // Flag bit 2 clear replaces the time with 'RCD!' and a value of 0. Flag bit 3
                // clear shows Auto YES.
                noise = (data[2] & 0x4) == 0;

                autoMode = (data[2] & 0x8) == 0;

                // Types come in groups of four multiples of IΔn (0.5, 1, 2 and 5) per waveform:
                // 6-9 sine, 11-14 pulsed, 16-19 pulsed DC and 21-24 DC. Types 10, 15 and 20 fall
                // between the groups and go to the trip-current parser instead.
                switch (resultType)
                {
                    case 6:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Sin+)");
                        paramIdFormated = 5034;
                        paramIdAuto = 5035;
                        break;
                    case 7:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin+)");
                        paramIdFormated = 5038;
                        paramIdAuto = 5039;
                        break;
                    case 8:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin+)");
                        paramIdFormated = 5042;
                        paramIdAuto = 5043;
                        break;
                    case 9:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin+)");
                        paramIdFormated = 5046;
                        paramIdAuto = 5047;
                        break;
                    case 11:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Puls+)");
                        paramIdFormated = 5050;
                        paramIdAuto = 5051;
                        break;
                    case 12:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Puls+)");
                        paramIdFormated = 5054;
                        paramIdAuto = 5055;
                        break;
                    case 13:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Puls+)");
                        paramIdFormated = 5058;
                        paramIdAuto = 5059;
                        break;
                    case 14:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Puls+)");
                        paramIdFormated = 5062;
                        paramIdAuto = 5063;
                        break;
                    case 16:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "PulsDC+)");
                        paramIdFormated = 5066;
                        paramIdAuto = 5067;
                        break;
                    case 17:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PulsDC+)");
                        paramIdFormated = 5070;
                        paramIdAuto = 5071;
                        break;
                    case 18:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PulsDC+)");
                        paramIdFormated = 5074;
                        paramIdAuto = 5075;
                        break;
                    case 19:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PulsDC+)");
                        paramIdFormated = 5078;
                        paramIdAuto = 5079;
                        break;
                    case 21:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "DC+)");
                        paramIdFormated = 5082;
                        paramIdAuto = 5083;
                        break;
                    case 22:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(1xI", "Δn", "DC+)");
                        paramIdFormated = 5086;
                        paramIdAuto = 5087;
                        break;
                    case 23:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(2xI", "Δn", "DC+)");
                        paramIdFormated = 5090;
                        paramIdAuto = 5091;
                        break;
                    case 24:
                        measuementPositionHeader = new TextWithSubscripts("t", "A", "(5xI", "Δn", "DC+)");
                        paramIdFormated = 5094;
                        paramIdAuto = 5095;
                        break;
                }

                // When this flag is set, both rows are still written; only the time text becomes
                // 'RCD!'.
                if (noise)
                {
                    valueFormated = new NumericResultFormat("RCD!", "", 1f);
                    ta = 0;
                }
                else
                {
                    valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRCDtaRanges, ta);
                }

                xmlDocument.AddNumericResult(measuementPositionHeader, ta, "s", valueFormated.Value, valueFormated.Unit, valueFormated.Multiplicity, paramIdFormated);
                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("Auto"), autoMode ? "YES" : "NO", "YES", "NO", null, paramIdAuto);
            }

            // Negative half. Each type's parameter ids follow the positive half's pair; for
            // example, type 6 uses 5036/5037 after 5034/5035.
            if (!(data[8] == 255 && data[9] == 255 && data[10] == 255 && data[11] == 255 && (data[3] & 0xC) == 0xC))
            {
                ta = Fetcher.MsbBytesToFloat(data, 8);

                noise = (data[3] & 0x4) == 0;
                autoMode = (data[3] & 0x8) == 0;

                switch (resultType)
                    {
                        case 6:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Sin-)");
                            paramIdFormated = 5036;
                            paramIdAuto = 5037;
                            break;
                        case 7:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin-)");
                            paramIdFormated = 5040;
                            paramIdAuto = 5041;
                            break;
                        case 8:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin-)");
                            paramIdFormated = 5044;
                            paramIdAuto = 5045;
                            break;
                        case 9:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin-)");
                            paramIdFormated = 5048;
                            paramIdAuto = 5049;
                            break;
                        case 11:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Puls-)");
                            paramIdFormated = 5052;
                            paramIdAuto = 5053;
                            break;
                        case 12:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Puls-)");
                            paramIdFormated = 5056;
                            paramIdAuto = 5057;
                            break;
                        case 13:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Puls-)");
                            paramIdFormated = 5060;
                            paramIdAuto = 5061;
                            break;
                        case 14:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Puls-)");
                            paramIdFormated = 5064;
                            paramIdAuto = 5065;
                            break;
                        case 16:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "PulsDC-)");
                            paramIdFormated = 5068;
                            paramIdAuto = 5069;
                            break;
                        case 17:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PulsDC-)");
                            paramIdFormated = 5072;
                            paramIdAuto = 5073;
                            break;
                        case 18:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PulsDC-)");
                            paramIdFormated = 5076;
                            paramIdAuto = 5077;
                            break;
                        case 19:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PulsDC-)");
                            paramIdFormated = 5080;
                            paramIdAuto = 5081;
                            break;
                        case 21:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "DC-)");
                            paramIdFormated = 5084;
                            paramIdAuto = 5085;
                            break;
                        case 22:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(1xI", "Δn", "DC-)");
                            paramIdFormated = 5088;
                            paramIdAuto = 5089;
                            break;
                        case 23:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(2xI", "Δn", "DC-)");
                            paramIdFormated = 5092;
                            paramIdAuto = 5093;
                            break;
                        case 24:
                            measuementPositionHeader = new TextWithSubscripts("t", "A", "(5xI", "Δn", "DC-)");
                            paramIdFormated = 5096;
                            paramIdAuto = 5097;
                            break;
                    }

                // Same replacement rule as the positive half, using flag byte 3.
                if (noise)
                {
                    valueFormated = new NumericResultFormat("RCD!", "", 1f);
                    ta = 0;
                }
                else
                {
                    valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRCDtaRanges, ta);
                }

                xmlDocument.AddNumericResult(measuementPositionHeader, ta, "s", valueFormated.Value,
                    valueFormated.Unit, valueFormated.Multiplicity, paramIdFormated);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("Auto"), autoMode ? "YES" : "NO", "YES", "NO",
                    null, paramIdAuto);
            }
        }

        /// <summary>
        /// Decodes an insulation-resistance payload. Bytes 2-3 give the test voltage, bytes 4-7 the
        /// resistance and bytes 8-11 the voltage actually applied, and byte 1 packs the flags. It
        /// opens a set for the measured conductor pair and writes rows for limit, noise, cable or
        /// last wire and AC/DC, then resistance, applied voltage and test voltage.
        /// </summary>
        protected static void GenerateCellResults_MPI51X_Riso(byte[] data, int resultType, string meterFirmwareVersion, FetcherXmlDocument xmlDocument)
        {

            ushort UnMax = Fetcher.MsbBytesToUshort(data, 2);
            float Riso = Fetcher.MsbBytesToFloat(data, 4);
            float Uiso = Fetcher.MsbBytesToFloat(data, 8);

            // Negative applied voltage is clamped to 0 before formatting.
            if (Uiso < 0)
            {
                Uiso = 0;
            }

            // In byte 1, bit 7 clear is LIMIT I YES, bit 6 clear is NOISE YES, bit 1 clear is
            // shown as DC and bit 0 clear is last wire YES. Bits 2-3 both set means the
            // measurement is not in cable mode; any other value of those bits is cable mode and
            // also gives the wire count below.
            bool liveMeasure = (data[1] & 128) == 0;
            bool noise = (data[1] & 64) == 0;
            bool acModeCable = !((data[1] & 12) == 12);
            bool acModeGood = (data[1] & 2) == 0;
            bool lastWire = (data[1] & 1) == 0;

            NumericResultFormat valueFormated = null;
            NumericResultRangeFormat[] ranges = null;

            TextWithSubscripts measuementHeader = null;
            TextWithSubscripts measuementPositionHeader = null;

            string incorrect_measurment_position_sufix = string.Empty;
            string wires = string.Empty;
            string sUnMax = UnMax.ToString();

            int paramIdFormated = 0, paramIdUisoFormated = 0, paramIdLimit = 0,
                paramIdNoise = 0, paramIdWireConfUnMax = 0, paramIdWire = 0, paramIdMeasureAcDc = 0;

            // Parses with '.' as the decimal separator and no group separator, so the version
            // reads the same in any culture.
            NumberFormatInfo formatProvider = new NumberFormatInfo();
            formatProvider.NumberDecimalSeparator = ".";
            formatProvider.NumberGroupSeparator = "";
            
            float firmwareversion;

            // Takes the first four characters, so '2.08' gives 2.08. A null or shorter string, or
            // text that isn't a number, throws and is caught, and the fallback is 2.07, which is
            // above the 2.06 threshold used later.
            try
            {
                firmwareversion = Convert.ToSingle(
                    meterFirmwareVersion.Substring(0, 4), 
                    formatProvider);
            }
            catch (Exception)
            {
                firmwareversion = 2.07f;
            }

            // Uses the same bits 2-3 as the cable flag: 0 is 3-wire, 1 is 4-wire and 2 is 5-wire.
            // Value 3 gives 'error', but it also makes acModeCable false, so the wire row isn't
            // written in that case.
            int wireTypes = (data[1] & 0x0C) >> 2;

            switch (wireTypes)
            {
                case 0:
                    wires = "3-wire";
                    break;
                case 1:
                    wires = "4-wire";
                    break;
                case 2:
                    wires = "5-wire";
                    break;
                default:
                    wires = "error";
                    break;
            }

            // The test voltage picks both the range table and the text shown when Riso overflows
            // it; only 250, 500 and 1000 V are known. Any other value leaves ranges null, which
            // later shows Riso as 'error', and replaces the test-voltage text with 'error'.
            switch (UnMax) // Un
            {
                case 250:
                    ranges = MPI51XRanges.MPI51XRiso250VRanges;
                    incorrect_measurment_position_sufix = "> 1000MΩ";
                    break;
                case 500:
                    ranges = MPI51XRanges.MPI51XRiso500VRanges;
                    incorrect_measurment_position_sufix = "> 1999MΩ";
                    break;
                case 1000:
                    ranges = MPI51XRanges.MPI51XRiso1000VRanges;
                    incorrect_measurment_position_sufix = "> 3GΩ";
                    break;
                default:
                    ranges = null;
                    sUnMax = "error";
                    break;
            }

            // measurment position
            switch (resultType)
            {
                // Types 26 to 35 each name a conductor pair and get their own block of seven
                // parameter ids. The header with '(AutoISO®)' goes on the set, and the plain one
                // goes on the resistance row.
                case 26:
                    measuementPositionHeader = new TextWithSubscripts("R", "N-PE", "(AutoISO®)");
                    measuementHeader = new TextWithSubscripts("R", "N-PE");
                    paramIdNoise = 5124;
                    paramIdLimit = 5123;
                    paramIdFormated = 5120;
                    paramIdUisoFormated = 5121;
                    paramIdMeasureAcDc = 5125;
                    paramIdWireConfUnMax = 5122;
                    paramIdWire = 5126;
                    break;
                case 27:
                    measuementPositionHeader = new TextWithSubscripts("R", "L1-PE", "(AutoISO®)");
                    measuementHeader = new TextWithSubscripts("R", "L1-PE");
                    paramIdNoise = 5131;
                    paramIdLimit = 5130;
                    paramIdFormated = 5127;
                    paramIdUisoFormated = 5128;
                    paramIdMeasureAcDc = 5132;
                    paramIdWireConfUnMax = 5129;
                    paramIdWire = 5133;
                    break;
                case 28:
                    // Type 28 is the only position that depends on the mode. In cable mode it is
                    // L1-N; otherwise it is a plain insulation measurement with its own ids and no
                    // wire id. The wire id then stays 0, but no wire row is written outside cable
                    // mode.
                    if (acModeCable)
                    {
                        measuementPositionHeader = new TextWithSubscripts("R", "L1-N", "(AutoISO®)");
                        measuementHeader = new TextWithSubscripts("R", "L1-N");
                        paramIdNoise = 5138;
                        paramIdLimit = 5137;
                        paramIdFormated = 5134;
                        paramIdUisoFormated = 5135;
                        paramIdMeasureAcDc = 5139;
                        paramIdWireConfUnMax = 5136;
                        paramIdWire = 5140;
                    }
                    else
                    {
                        measuementPositionHeader = new TextWithSubscripts("R", "ISO");
                        measuementHeader = new TextWithSubscripts("R", "ISO");
                        paramIdNoise = 5118;
                        paramIdLimit = 5117;
                        paramIdFormated = 5114;
                        paramIdUisoFormated = 5115;
                        paramIdWireConfUnMax = 5116;
                        paramIdMeasureAcDc = 5119;
                    }
                    break;
                case 29:
                    measuementPositionHeader = new TextWithSubscripts("R", "L2-N", "(AutoISO®)");
                    measuementHeader = new TextWithSubscripts("R", "L2-N");
                    paramIdNoise = 5145;
                    paramIdLimit = 5144;
                    paramIdFormated = 5141;
                    paramIdUisoFormated = 5142;
                    paramIdMeasureAcDc = 5146;
                    paramIdWireConfUnMax = 5143;
                    paramIdWire = 5147;
                    break;
                case 30:
                    measuementPositionHeader = new TextWithSubscripts("R", "L3-N", "(AutoISO®)");
                    measuementHeader = new TextWithSubscripts("R", "L3-N");
                    paramIdNoise = 5152;
                    paramIdLimit = 5151;
                    paramIdFormated = 5148;
                    paramIdUisoFormated = 5149;
                    paramIdMeasureAcDc = 5153;
                    paramIdWireConfUnMax = 5150;
                    paramIdWire = 5154;
                    break;
                case 31:
                    measuementPositionHeader = new TextWithSubscripts("R", "L1-L2", "(AutoISO®)");
                    measuementHeader = new TextWithSubscripts("R", "L1-L2");
                    paramIdNoise = 5159;
                    paramIdLimit = 5158;
                    paramIdFormated = 5155;
                    paramIdUisoFormated = 5156;
                    paramIdMeasureAcDc = 5160;
                    paramIdWireConfUnMax = 5157;
                    paramIdWire = 5161;
                    break;
                case 32:
                    measuementPositionHeader = new TextWithSubscripts("R", "L1-L3", "(AutoISO®)");
                    measuementHeader = new TextWithSubscripts("R", "L1-L3");
                    paramIdNoise = 5166;
                    paramIdLimit = 5165;
                    paramIdFormated = 5162;
                    paramIdUisoFormated = 5163;
                    paramIdMeasureAcDc = 5167;
                    paramIdWireConfUnMax = 5164;
                    paramIdWire = 5168;
                    break;
                case 33:
                    measuementPositionHeader = new TextWithSubscripts("R", "L2-L3", "(AutoISO®)");
                    measuementHeader = new TextWithSubscripts("R", "L2-L3");
                    paramIdNoise = 5173;
                    paramIdLimit = 5172;
                    paramIdFormated = 5169;
                    paramIdUisoFormated = 5170;
                    paramIdMeasureAcDc = 5174;
                    paramIdWireConfUnMax = 5171;
                    paramIdWire = 5175;
                    break;
                case 34:
                    measuementPositionHeader = new TextWithSubscripts("R", "L2-PE", "(AutoISO®)");
                    measuementHeader = new TextWithSubscripts("R", "L2-PE");
                    paramIdNoise = 5180;
                    paramIdLimit = 5179;
                    paramIdFormated = 5176;
                    paramIdUisoFormated = 5177;
                    paramIdMeasureAcDc = 5181;
                    paramIdWireConfUnMax = 5178;
                    paramIdWire = 5182;
                    break;
                case 35:
                    measuementPositionHeader = new TextWithSubscripts("R", "L3-PE", "(AutoISO®)");
                    measuementHeader = new TextWithSubscripts("R", "L3-PE");
                    paramIdNoise = 5187;
                    paramIdLimit = 5186;
                    paramIdFormated = 5183;
                    paramIdUisoFormated = 5184;
                    paramIdMeasureAcDc = 5188;
                    paramIdWireConfUnMax = 5185;
                    paramIdWire = 5189;
                    break;
            }

            // The set opens after all labels and ids are fixed and before the echo check, so any
            // warning belongs to it.
            xmlDocument.AddResultSet(measuementPositionHeader);

            if (resultType != data[0])
            {
                xmlDocument.AddResultSetComment(string.Format("Warning: Unexpected meter's response!"));
            }

            xmlDocument.AddLogicalResult(new TextWithSubscripts("LIMIT I!"), liveMeasure ? "YES" : "NO", "YES", "NO",
                null, paramIdLimit);

            xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), noise ? "YES" : "NO", "YES", "NO", null,
                paramIdNoise);

            // Outside cable mode, the last-wire row appears only when the parsed version exceeds
            // 2.06, and it uses one fixed parameter id for every position. In cable mode no
            // last-wire row is written.
            if (acModeCable) // AC mode cable, only AC has wire configuration
            {
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Cable"), wires, null, null, null, paramIdWire);
            }
            else if (firmwareversion > 2.06)
            {
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Last wire"), lastWire ? "YES" : "NO", "YES", "NO", null, 5194);
            }

            // Bit 1 of byte 1 clear shows DC; set shows AC.
            xmlDocument.AddLogicalResult(new TextWithSubscripts("AC/DC"), acModeGood ? "DC" : "AC", null, null, null, paramIdMeasureAcDc);

            // The null check comes first, so the last table entry is read only when a table
            // exists. A reading above that entry's MaxValue shows the voltage-specific overflow
            // text, such as '> 3GΩ', with multiplier 1, and the raw Riso is still stored.
            if (ranges == null)
            {
                valueFormated = new NumericResultFormat("error", "unknown", 0);
            }
            else if (Riso > ranges[ranges.Length - 1].MaxValue)
            {
                valueFormated = new NumericResultFormat(incorrect_measurment_position_sufix, "", 1f);
            }
            else
            {
                valueFormated = ResultFormater.Format(ranges, Riso);
            }
            xmlDocument.AddNumericResult(measuementHeader, Riso, "Ω", valueFormated.Value, valueFormated.Unit, valueFormated.Multiplicity, paramIdFormated);

            // The applied voltage is formatted with its own table regardless of the test voltage.
            valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRisoUisoRanges, Uiso);

            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), Uiso, "V", valueFormated.Value, valueFormated.Unit, valueFormated.Multiplicity, paramIdUisoFormated);

            // Test voltage as plain integer text, or 'error' for an unknown value.
            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), UnMax, "V", sUnMax, "V", 1f, paramIdWireConfUnMax);
        }

        /// <summary>
        /// Decodes a continuity payload holding three resistances from bytes 4-7, 8-11 and 12-15.
        /// Each is written as its own row under one set, after a noise row taken from bit 7 of byte
        /// 1, where clear means YES.
        /// </summary>
        protected static void GenerateCellResults_MPI51X_Rcont(byte[] data, int resultType, FetcherXmlDocument xmlDocument)
        {
            float R1 = Fetcher.MsbBytesToFloat(data, 4);

            float R2 = Fetcher.MsbBytesToFloat(data, 8);

            float R3 = Fetcher.MsbBytesToFloat(data, 12);

            bool noise = (data[1] & 128) == 0;

            xmlDocument.AddResultSet(new TextWithSubscripts("R(cont) ±200mA"));

            if (resultType != data[0])
            {
                xmlDocument.AddResultSetComment(string.Format("Warning: Unexpected meter's response!"));
            }

            xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), noise ? "YES" : "NO", "YES", "NO", null, 5193);

            NumericResultFormat valueFormated;

            // Negative readings are formatted by magnitude so the range lookup sees a positive
            // value, then get a leading minus. The minus is left off when the text is 'OFL' or
            // '0.00', so an overflow or a value shown as zero appears without a sign.
            if (R1 < 0)
            {
                valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, -R1);

                if (valueFormated.Value != "OFL" && valueFormated.Value != "0.00")
                {
                    valueFormated.Value = "-" + valueFormated.Value;
                }
            }
            else
            {
                valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, R1);

                // A positive overflow is shown as '> 400Ω' instead of 'OFL', while a negative
                // overflow keeps 'OFL'.
                if (valueFormated.Value == "OFL")
                {
                    valueFormated.Value = "> 400Ω";
                }
            }

            // The multiplier is fixed at 1 rather than taken from the formatter, while the unit
            // still comes from the formatter.
            xmlDocument.AddNumericResult(new TextWithSubscripts("R"), R1, "Ω", valueFormated.Value, valueFormated.Unit, 1f, 5190);

            // Same sign and overflow handling for the second reading.
            if (R2 < 0)
            {
                valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, -R2);

                if (valueFormated.Value != "OFL" && valueFormated.Value != "0.00")
                {
                    valueFormated.Value = "-" + valueFormated.Value;
                }
            }
            else
            {
                valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, R2);

                if (valueFormated.Value == "OFL")
                {
                    valueFormated.Value = "> 400Ω";
                }
            }

            xmlDocument.AddNumericResult(new TextWithSubscripts("R", "F"), R2, "Ω", valueFormated.Value, valueFormated.Unit, 1f, 5191);

            // Same sign and overflow handling for the third reading.
            if (R3 < 0)
            {
                valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, -R3);

                if (valueFormated.Value != "OFL" && valueFormated.Value != "0.00")
                {
                    valueFormated.Value = "-" + valueFormated.Value;
                }
            }
            else
            {
                valueFormated = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, R3);

                if (valueFormated.Value == "OFL")
                {
                    valueFormated.Value = "> 400Ω";
                }
            }

            xmlDocument.AddNumericResult(new TextWithSubscripts("R", "R"), R3, "Ω", valueFormated.Value, valueFormated.Unit, 1f, 5192);
        }
    }
}
