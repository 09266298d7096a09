/*
 * Decodes measurement results read from several meter models and adds them as result sets, logical
 * rows and numeric rows to m_XmlDocument. The two MPI51X methods take a reply buffer the caller
 * has already read and decode a flag byte and values read with MsbBytesToUshort and
 * MsbBytesToFloat. The MIE500 and MRP120 methods query one memory cell themselves through
 * QueryMeter and then decode 16-bit words read with LsbBytesToUshort. For MIE500 each word is
 * turned into text or a number by MakeMIE500Result; for MRP120 this is done by MakeMRPXX0Result.
 * Numbers go through ResultFormater.Format with a range table picked from the decoded settings,
 * and each row carries a fixed numeric address. Every method opens a result set with AddResultSet
 * before adding rows, and the two firmware checks read the shared m_MeterSoftwareVersion.
 */
namespace Telbetor
{
    using System;
    using System.Globalization;
    using System.Management;
    using Telbetor.Memory.MIE500;
    using Telbetor.Memory.MPI51X;
    using Telbetor.Memory.MRPXX0;

    public partial class Fetcher : IFetcher
    {
        /// <summary>
        /// Reads the reply layout from fixed positions: data[0] is compared with resultType,
        /// data[1] holds flag bits, the test voltage is at offset 2, and the two float values are
        /// at offsets 4 and 8. resultType picks the titles and the set of addresses, and the
        /// voltage picks the range table used for r.
        /// </summary>
        private void GenerateCellResults_MPI51X_Riso(byte[] data, int resultType)
        {
            ushort voltage = MsbBytesToUshort(data, 2);
            float r = MsbBytesToFloat(data, 4);
            float u = MsbBytesToFloat(data, 8);

            // A negative u is clamped to 0 before it is stored and formatted, so no negative
            // voltage ever reaches the document.
            if (u < 0)
                u = 0;

            // Each flag is true when its bit in data[1] is clear: bit 7 for LimitCurrentOK, bit 6
            // for FilterOK, bit 1 for AcDcOK and bit 0 for LastWireOK.
            bool LimitCurrentOK = (data[1] & 128) == 0;
            bool FilterOK = (data[1] & 64) == 0;
            // RisoRIsoMode is false only when bits 3 and 2 are both set. Example: data[1] = 0x0C
            // gives false, while 0x04 or 0x08 give true. The same two bits feed InputCable below,
            // so the value 3 that turns this mode off is also the one that maps to "error" there.
            bool RisoRIsoMode = (data[1] & 12) != 12;
            bool AcDcOK = (data[1] & 2) == 0;
            bool LastWireOK = (data[1] & 1) == 0;

            NumericResultFormat formatedResult = null;
            NumericResultRangeFormat[] riso_ranges = null;
            TextWithSubscripts riso_title = null;
            TextWithSubscripts riso_label = null;
            string overFlowValue = String.Empty;
            string inputCable = String.Empty;
            // Un is reported as the voltage number in text; the voltage switch below replaces this
            // with "error" when the voltage has no range table.
            string ubn_comment = voltage.ToString();
            int riso_title_addr = 0;
            int riso_label_addr = 0;
            int ubn_title_addr = 0;
            int ubn_label_addr = 0;
            int ubn_addr = 0;
            int cable_addr = 0;
            int acdc_addr = 0;

            // A fixed "." decimal separator makes parsing of the firmware version independent of
            // the machine's culture. Example: a version string starting "2.07" parses to 2.07.
            NumberFormatInfo provider = new NumberFormatInfo();
            provider.NumberDecimalSeparator = ".";
            provider.NumberGroupSeparator = "";
            Single SwVersion;

            try
            {
                // Only the first four characters are parsed. A version string that is null,
                // shorter than four characters or not numeric throws, and the catch then uses
                // 2.07F. That value is above the 2.06 limit tested later, so the Last wire row is
                // still added.
                SwVersion = Convert.ToSingle(m_MeterSoftwareVersion.Substring(0, 4), provider);
            }
            catch (Exception)
            {
                SwVersion = 2.07F;
            }

            // Bits 3 and 2 shifted down give a value from 0 to 3. Example: data[1] = 0x04 gives 1,
            // which is "4-wire"; 3 gives "error".
            int InputCable = (data[1] & 12) >> 2;
            switch (InputCable)
            {
                case 0:
                    inputCable = "3-wire";
                    break;
                case 1:
                    inputCable = "4-wire";
                    break;
                case 2:
                    inputCable = "5-wire";
                    break;
                default:
                    inputCable = "error";
                    break;
            }
            // Only 250, 500 and 1000 have a range table and an overflow text. Any other voltage
            // leaves riso_ranges null, which later makes r show as "error" with unit "unknown",
            // and Un show as "error".
            switch (voltage)
            {
                case 250:
                    riso_ranges = MPI51XRanges.MPI51XRiso250VRanges;
                    overFlowValue = "> 1000MΩ";
                    break;
                case 500:
                    riso_ranges = MPI51XRanges.MPI51XRiso500VRanges;
                    overFlowValue = "> 1999MΩ";
                    break;
                case 1000:
                    riso_ranges = MPI51XRanges.MPI51XRiso1000VRanges;
                    overFlowValue = "> 3GΩ";
                    break;
                default:
                    riso_ranges = null;
                    ubn_comment = "error";
                    break;
            }

            // There is no default case, so an unlisted resultType leaves both titles null and
            // every address at 0. Code 0x1C alone has two layouts, chosen by RisoRIsoMode. Adding
            // a result type means filling in all seven addresses together with the two titles.
            switch (resultType)
            {
                case 0x1A:
                    riso_title = new TextWithSubscripts("R", "N-PE", "(AutoISO®)");
                    riso_label = new TextWithSubscripts("R", "N-PE");
                    riso_title_addr = 5120;
                    riso_label_addr = 5121;
                    ubn_title_addr = 5122;
                    ubn_label_addr = 5123;
                    ubn_addr = 5124;
                    acdc_addr = 5126;
                    cable_addr = 5125;
                    break;
                case 0x1B:
                    riso_title = new TextWithSubscripts("R", "L1-PE", "(AutoISO®)");
                    riso_label = new TextWithSubscripts("R", "L1-PE");
                    riso_title_addr = 5127;
                    riso_label_addr = 5128;
                    ubn_title_addr = 5129;
                    ubn_label_addr = 5130;
                    ubn_addr = 5131;
                    acdc_addr = 5133;
                    cable_addr = 5132;
                    break;
                case 0x1C:
                    if (RisoRIsoMode)
                    {
                        riso_title = new TextWithSubscripts("R", "L1-N", "(AutoISO®)");
                        riso_label = new TextWithSubscripts("R", "L1-N");
                        riso_title_addr = 5134;
                        riso_label_addr = 5135;
                        ubn_title_addr = 5136;
                        ubn_label_addr = 5137;
                        ubn_addr = 5138;
                        acdc_addr = 5140;
                        cable_addr = 5139;
                    }
                    else
                    {
                        // This layout does not set acdc_addr, so it stays 0. That is harmless
                        // because acdc_addr is only read by the Cable row, and that row is never
                        // added when RisoRIsoMode is false.
                        riso_title = new TextWithSubscripts("R", "ISO");
                        riso_label = new TextWithSubscripts("R", "ISO");
                        riso_title_addr = 5114;
                        riso_label_addr = 5115;
                        ubn_title_addr = 5116;
                        ubn_label_addr = 5117;
                        ubn_addr = 5118;
                        cable_addr = 5119;
                    }
                    break;
                case 0x1D:
                    riso_title = new TextWithSubscripts("R", "L2-N", "(AutoISO®)");
                    riso_label = new TextWithSubscripts("R", "L2-N");
                    riso_title_addr = 5141;
                    riso_label_addr = 5142;
                    ubn_title_addr = 5143;
                    ubn_label_addr = 5144;
                    ubn_addr = 5145;
                    acdc_addr = 5147;
                    cable_addr = 5146;
                    break;
                case 0x1E:
                    riso_title = new TextWithSubscripts("R", "L3-N", "(AutoISO®)");
                    riso_label = new TextWithSubscripts("R", "L3-N");
                    riso_title_addr = 5148;
                    riso_label_addr = 5149;
                    ubn_title_addr = 5150;
                    ubn_label_addr = 5151;
                    ubn_addr = 5152;
                    acdc_addr = 5154;
                    cable_addr = 5153;
                    break;
                case 0x1F:
                    riso_title = new TextWithSubscripts("R", "L1-L2", "(AutoISO®)");
                    riso_label = new TextWithSubscripts("R", "L1-L2");
                    riso_title_addr = 5155;
                    riso_label_addr = 5156;
                    ubn_title_addr = 5157;
                    ubn_label_addr = 5158;
                    ubn_addr = 5159;
                    acdc_addr = 5161;
                    cable_addr = 5160;
                    break;
                case 0x20:
                    riso_title = new TextWithSubscripts("R", "L1-L3", "(AutoISO®)");
                    riso_label = new TextWithSubscripts("R", "L1-L3");
                    riso_title_addr = 5162;
                    riso_label_addr = 5163;
                    ubn_title_addr = 5164;
                    ubn_label_addr = 5165;
                    ubn_addr = 5166;
                    acdc_addr = 5168;
                    cable_addr = 5167;
                    break;
                case 0x21:
                    riso_title = new TextWithSubscripts("R", "L2-L3", "(AutoISO®)");
                    riso_label = new TextWithSubscripts("R", "L2-L3");
                    riso_title_addr = 5169;
                    riso_label_addr = 5170;
                    ubn_title_addr = 5171;
                    ubn_label_addr = 5172;
                    ubn_addr = 5173;
                    acdc_addr = 5175;
                    cable_addr = 5174;
                    break;
                case 0x22:
                    riso_title = new TextWithSubscripts("R", "L2-PE", "(AutoISO®)");
                    riso_label = new TextWithSubscripts("R", "L2-PE");
                    riso_title_addr = 5176;
                    riso_label_addr = 5177;
                    ubn_title_addr = 5178;
                    ubn_label_addr = 5179;
                    ubn_addr = 5180;
                    acdc_addr = 5182;
                    cable_addr = 5181;
                    break;
                case 0x23:
                    riso_title = new TextWithSubscripts("R", "L3-PE", "(AutoISO®)");
                    riso_label = new TextWithSubscripts("R", "L3-PE");
                    riso_title_addr = 5183;
                    riso_label_addr = 5184;
                    ubn_title_addr = 5185;
                    ubn_label_addr = 5186;
                    ubn_addr = 5187;
                    acdc_addr = 5189;
                    cable_addr = 5188;
                    break;
            }

            // The set is opened before its rows. If the result type echoed in data[0] differs from
            // the requested one, only a warning comment is added and decoding goes on with the
            // requested layout.
            m_XmlDocument.AddResultSet(riso_title);
            if (resultType != data[0])
                m_XmlDocument.AddResultSetComment(String.Format("Warning: Unexpected meter's response!"));


            // The row addresses come from the variables filled by the resultType switch, so this
            // pairing of row and variable decides where each value is stored in the document.
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("LIMIT I!"),
                                           (LimitCurrentOK) ? "YES" : "NO", "YES", "NO", null, ubn_label_addr);
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"),
                                           (FilterOK) ? "YES" : "NO", "YES", "NO", null, ubn_addr);

            // In RisoRIsoMode the cable type from bits 3 and 2 is added. Otherwise a Last wire
            // row, using bit 0 and the fixed address 5194, is added only when the firmware version
            // is above 2.06. With version 2.06 or lower neither row appears.
            if (RisoRIsoMode)
                m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Cable"), inputCable, null, null, null, acdc_addr);
            else if (SwVersion > 2.06)
                m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Last wire"), (LastWireOK) ? "YES" : "NO", "YES", "NO", null, 5194);

            // Bit 1 of data[1] clear reads as "DC" and set reads as "AC".
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("AC/DC"), (AcDcOK) ? "DC" : "AC", null, null, null, cable_addr);

            // There are three outcomes. With no table the text is "error" and the unit "unknown".
            // If r is above the MaxValue of the table's last entry, the overflow text for this
            // voltage is used with an empty unit; for example, at 500 V that is "> 1999MΩ". In
            // every other case the table formats r.
            if (riso_ranges == null)
                formatedResult = new NumericResultFormat("error", "unknown", 0.0F);
            else if (r > riso_ranges[riso_ranges.Length - 1].MaxValue)
                formatedResult = new NumericResultFormat(overFlowValue, "", 1);
            else
                formatedResult = ResultFormater.Format(riso_ranges, r);

            // The raw value r is stored next to the formatted text, so the overflow and error
            // cases still keep the original reading.
            m_XmlDocument.AddNumericResult(riso_label, r, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, riso_title_addr);

            // U ISO is always formatted with the same table whatever the test voltage; negative
            // values were already clamped to 0 above.
            formatedResult = ResultFormater.Format(MPI51XRanges.MPI51XRisoUisoRanges, u);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), u, "V", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, riso_label_addr);

            // Un is passed as a raw number with multiplicity 1, and its text is either the voltage
            // digits or "error".
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), voltage, "V", ubn_comment, "V", 1, ubn_title_addr);
        }

        /// <summary>
        /// Decodes one continuity reply: data[0] is compared with resultType, bit 7 of data[1] is
        /// the noise flag, and three float values are read at offsets 4, 8 and 12. All three values
        /// go through the same sign and overflow handling and use fixed addresses 5190 to 5192.
        /// </summary>
        private void GenerateCellResults_MPI51X_Rcont(byte[] data, int resultType)
        {
            NumericResultFormat formatedResult;

            float Rp = MsbBytesToFloat(data, 4);
            float Rf = MsbBytesToFloat(data, 8);
            float Rr = MsbBytesToFloat(data, 12);

            // Only bit 7 is used here; FilterOK is true when that bit is clear, which is shown as
            // "YES".
            bool FilterOK = (data[1] & 128) == 0;

            // The set title is fixed for this method, and a resultType that does not match data[0]
            // only adds a warning comment.
            m_XmlDocument.AddResultSet(new TextWithSubscripts("R(cont) ±200mA"));
            if (resultType != data[0])
                m_XmlDocument.AddResultSetComment(String.Format("Warning: Unexpected meter's response!"));
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), (FilterOK) ? "YES" : "NO", "YES", "NO", null, 5193);

            // A negative value is formatted by magnitude and then prefixed with "-". "OFL" and
            // "0.00" are left unsigned. Example: if the formatter returns "1.23" for 1.23, the
            // text becomes "-1.23".
            if (Rp < 0)
            {
                formatedResult = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, -Rp);
                if (formatedResult.Value != "OFL" && formatedResult.Value != "0.00")
                    formatedResult.Value = "-" + formatedResult.Value;
            }
            else
            {
                formatedResult = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, Rp);
                // Only a positive overflow is rewritten to "> 400Ω"; a negative overflow keeps the
                // plain "OFL" text from the branch above.
                if (formatedResult.Value == "OFL")
                    formatedResult.Value = "> 400Ω";
            }
            // The multiplicity is always passed as 1 here and the formatter's own Multiplicity is
            // not used, while the raw signed Rp is kept next to the text.
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R"), Rp, "Ω", formatedResult.Value, formatedResult.Unit, 1, 5190);

            if (Rf < 0)
            {
                formatedResult = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, -Rf);
                if (formatedResult.Value != "OFL" && formatedResult.Value != "0.00")
                    formatedResult.Value = "-" + formatedResult.Value;
            }
            else
            {
                formatedResult = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, Rf);
                if (formatedResult.Value == "OFL")
                    formatedResult.Value = "> 400Ω";
            }
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "F"), Rf, "Ω", formatedResult.Value, formatedResult.Unit, 1, 5191);

            if (Rr < 0)
            {
                formatedResult = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, -Rr);
                if (formatedResult.Value != "OFL" && formatedResult.Value != "0.00")
                    formatedResult.Value = "-" + formatedResult.Value;
            }
            else
            {
                formatedResult = ResultFormater.Format(MPI51XRanges.MPI51XRcontRanges, Rr);
                if (formatedResult.Value == "OFL")
                    formatedResult.Value = "> 400Ω";
            }
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "R"), Rr, "Ω", formatedResult.Value, formatedResult.Unit, 1, 5192);
        }

        /// <summary>
        /// Queries one cell and adds an optional RCD set and an optional loop-impedance set. The
        /// first little-endian word, bits, holds the mode flags. A reply of 4 + ((54 - 4) / 2) * 2
        /// = 54 bytes carries the RCD words, and the last two words of the reply are always read as
        /// Zs and Ik. An empty cell, a 2-byte reply and inconsistent lengths each end with a cell
        /// comment instead of results.
        /// </summary>
        private void GenerateCellResults_MIE500(int cell, ISerialPort serialPort)
        {
            // Read cell results from device.
            byte[] rawBytes = QueryMeter(
                serialPort,
                GetDCommand((int)ResultType.AllResults, cell, MeterModel.MIE500),
                new int[] { 4, 8, 56 },
                MeterParams.ReadTimeout,
                MeterParams.QueryDelay[(int)MeterModel.MIE500],
                true,
                MeterParams.DoubleByteProtocol[(int)MeterModel.MIE500]);

            // Extract measurement mode and judgement result.
            ushort bits = LsbBytesToUshort(rawBytes, 0);
            // floatValue, textValue and formatedResult are reused for every row; each step below
            // assigns them again before use.
            float floatValue;
            string textValue;
            NumericResultFormat formatedResult = null;

            // Check for empty cell.
            if (bits == 0xFFFF)
            {
                // A first word of 0xFFFF marks the cell as empty, so no result set is written for
                // it.
                m_XmlDocument.AddCellComment("Empty cell");
                return;
            }

            // Verify length of result and judgement integrity check.
            if (rawBytes.Length == 2 && bits != 0xffff)
            {
                // A 2-byte reply that is not the empty marker has no result words, so the cell
                // only gets a warning.
                m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            // Get general output for RCD function.
            if (rawBytes.Length == (4 + (((54 - 4) / 2) * 2)) && rawBytes[1] != 0xff)
            {
                // Reached only for a 54-byte reply whose byte 1 is not 0xFF. The word offsets used
                // in this block range from 2 to 48.
                m_XmlDocument.AddResultSet(new TextWithSubscripts("RCD"));

                // Relative mode preliminary measurement with Sin voltage automatic setting
                if (MakeMIE500Result(LsbBytesToUshort(rawBytes, 2), out textValue, out floatValue))
                {
                    // MakeMIE500Result returned a number rather than a code here, which cannot
                    // fill a YES/NO row, so the row shows "error". A false return, for 0xA94A or
                    // 0xFFFF, shows "NOAUTO" instead.
                    if (textValue == null)
                        textValue = "error";
                }
                else
                    textValue = "NOAUTO";
                // The AutoSIN flag comes from the word at offset 2; the AutoPULS word at offset 24
                // is read in the same way next.
                m_XmlDocument.AddLogicalResult(new TextWithSubscripts("AutoSIN"), textValue, "YES", "NO", "NOAUTO", 8002);


                // Relative mode final measurement with PULS voltage automatic setting
                if (MakeMIE500Result(LsbBytesToUshort(rawBytes, 24), out textValue, out floatValue))
                {
                    if (textValue == null)
                        textValue = "error";
                }
                else
                    textValue = "NOAUTO";
                // Offset 24 is used up here, which is why the RCD loop below skips that offset.
                m_XmlDocument.AddLogicalResult(new TextWithSubscripts("AutoPULS"), textValue, "YES", "NO", "NOAUTO", 8003);

                // Bit 14 of the first word set means "YES" for Selective.
                m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Selective"), ((bits & (1 << 14)) == 0) ? "NO" : "YES", "YES", "NO", null, 8008);

                // Residual current true rms
                ushort trms = 0;
                string itrms = String.Empty;
                // Bits 8 to 10 select the rated residual current: 0 to 4 map to 10, 30, 100, 300
                // and 500 mA. The values 5 to 7 give 0 and "error", and a trms of 0 later makes
                // every current-dependent table lookup fall back to "error".
                switch ((bits >> 8) & 0x07)
                {
                    case 0:
                        trms = 10;
                        itrms = trms.ToString();
                        break;
                    case 1:
                        trms = 30;
                        itrms = trms.ToString();
                        break;
                    case 2:
                        trms = 100;
                        itrms = trms.ToString();
                        break;
                    case 3:
                        trms = 300;
                        itrms = trms.ToString();
                        break;
                    case 4:
                        trms = 500;
                        itrms = trms.ToString();
                        break;
                    default:
                        trms = 0;
                        itrms = "error";
                        break;
                }
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), trms, "mA", itrms, "mA", 1, 8004);

                // Sin voltage true rms
                floatValue = 0.0F;
                textValue = String.Empty;
                // The voltage code puts bit 11 in the low position and bit 15 in the high
                // position, because bit 15 shifted right by 14 lands on value 2. Example: bits =
                // 0x8800 gives 1 | 2 = 3, which falls into the default case.
                switch (((int)((bits >> 11) & 0x01)) | ((bits >> 14) & 0x02))
                {
                    case 0:
                        floatValue = 12.5F;
                        textValue = "12.5";
                        break;
                    case 1:
                        floatValue = 25.0F;
                        textValue = "25";
                        break;
                    case 2:
                        floatValue = 50.0F;
                        textValue = "50";
                        break;
                    default:
                        // Some old instruments has firmware bug
                        NumberFormatInfo provider = new NumberFormatInfo();
                        provider.NumberDecimalSeparator = ".";
                        provider.NumberGroupSeparator = "";
                        // For code 3 the firmware version decides the text: below 1.1 it is
                        // "unknown", otherwise "error", and in both cases the number is 0.
                        Single SwVersion;
                        try
                        {
                            SwVersion = Convert.ToSingle(m_MeterSoftwareVersion.Substring(0, 4), provider);
                        }
                        catch (Exception)
                        {
                            // The fallback equals the 1.1 limit, so a version that cannot be
                            // parsed is treated as 1.1 or newer and the row reads "error".
                            SwVersion = 1.1F;
                        }
                        if (SwVersion < 1.1F)
                        {
                            floatValue = 0.0F;
                            textValue = "unknown";
                        }
                        else
                        {
                            floatValue = 0.0F;
                            textValue = "error";
                        }
                        break;
                }
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), floatValue, "V", textValue, "V", 1, 8005);

                // Ub
                if (MakeMIE500Result(LsbBytesToUshort(rawBytes, 46), out textValue, out floatValue))
                {
                    // A text code such as "OFL" is shown as is, with the number forced to 0; a
                    // numeric word is formatted with the Ub table. When MakeMIE500Result returns
                    // false the whole Ub row is left out.
                    if (textValue != null)
                    {
                        formatedResult = new NumericResultFormat(textValue, "", 1);
                        floatValue = 0;
                    }
                    else
                        formatedResult = ResultFormater.Format(MIE500Ranges.MIE500RCDUbRanges, floatValue);
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "B"), floatValue, "V", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, 8006);
                }

                // Re
                if (MakeMIE500Result(LsbBytesToUshort(rawBytes, 48), out textValue, out floatValue))
                {
                    if (textValue != null)
                    {
                        formatedResult = new NumericResultFormat(textValue, "", 1);
                        floatValue = 0;
                    }
                    else
                    {
                        // The Re table depends on the rated current decoded above; for a trms of 0
                        // the row shows "error" with unit "unknown".
                        switch (trms)
                        {
                            case 10:
                                formatedResult = ResultFormater.Format(MIE500Ranges.MIE500RCDRe10mARanges, floatValue);
                                break;
                            case 30:
                                formatedResult = ResultFormater.Format(MIE500Ranges.MIE500RCDRe30mARanges, floatValue);
                                break;
                            case 100:
                                formatedResult = ResultFormater.Format(MIE500Ranges.MIE500RCDRe100mARanges, floatValue);
                                break;
                            case 300:
                                formatedResult = ResultFormater.Format(MIE500Ranges.MIE500RCDRe300mARanges, floatValue);
                                break;
                            case 500:
                                formatedResult = ResultFormater.Format(MIE500Ranges.MIE500RCDRe500mARanges, floatValue);
                                break;
                            default:
                                formatedResult = new NumericResultFormat("error", "unknown", 0.0F);
                                break;
                        }
                    }
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), floatValue, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, 8007);
                }

                // RCD measurements

                NumericResultRangeFormat[] ranges = null;
                TextWithSubscripts title = null;
                int addr = 0;

                string units = String.Empty;

                // Walks the even offsets from 4 to 44, which is 21 words, and skips 24 because it
                // already gave AutoPULS, leaving 20 rows. Every offset visited has its own case
                // that sets the table, title, address and units. Offsets 4 to 18 and 26 to 40 are
                // time rows sharing one table, while 20, 22, 42 and 44 are current rows whose
                // table depends on trms.
                for (int byte_index = 4; byte_index <= 44; byte_index += 2)
                {
                    if (byte_index != 24)
                    {
                        switch (byte_index)
                        {
                            case (4 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Sin+)");
                                addr = 8009;
                                units = "ms";
                                break;

                            case (6 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Sin-)");
                                addr = 8010;
                                units = "ms";
                                break;

                            case (8 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin+)");
                                addr = 8011;
                                units = "ms";
                                break;

                            case (10 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin-)");
                                addr = 8012;
                                units = "ms";
                                break;

                            case (12 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin+)");
                                addr = 8013;
                                units = "ms";
                                break;

                            case (14 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin-)");
                                addr = 8014;
                                units = "ms";
                                break;

                            case (16 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin+)");
                                addr = 8015;
                                units = "ms";
                                break;

                            case (18 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin-)");
                                addr = 8016;
                                units = "ms";
                                break;

                            case (20 + 0):
                                // The current rows pick their table by trms; any other trms leaves
                                // ranges null, which the code after the switch turns into "error".
                                switch (trms)
                                {
                                    case 10:
                                        ranges = MIE500Ranges.MIE500RCDIaSin10mARanges;
                                        break;
                                    case 30:
                                        ranges = MIE500Ranges.MIE500RCDIaSin30mARanges;
                                        break;
                                    case 100:
                                        ranges = MIE500Ranges.MIE500RCDIaSin100mARanges;
                                        break;
                                    case 300:
                                        ranges = MIE500Ranges.MIE500RCDIaSin300mARanges;
                                        break;
                                    case 500:
                                        ranges = MIE500Ranges.MIE500RCDIaSin500mARanges;
                                        break;
                                    default:
                                        ranges = null;
                                        break;
                                }
                                title = new TextWithSubscripts("I", "A", "(SIN+)");
                                addr = 8025;
                                units = "mA";
                                break;

                            case (22 + 0):
                                switch (trms)
                                {
                                    case 10:
                                        ranges = MIE500Ranges.MIE500RCDIaSin10mARanges;
                                        break;
                                    case 30:
                                        ranges = MIE500Ranges.MIE500RCDIaSin30mARanges;
                                        break;
                                    case 100:
                                        ranges = MIE500Ranges.MIE500RCDIaSin100mARanges;
                                        break;
                                    case 300:
                                        ranges = MIE500Ranges.MIE500RCDIaSin300mARanges;
                                        break;
                                    case 500:
                                        ranges = MIE500Ranges.MIE500RCDIaSin500mARanges;
                                        break;
                                    default:
                                        ranges = null;
                                        break;
                                }
                                title = new TextWithSubscripts("I", "A", "(SIN-)");
                                addr = 8026;
                                units = "mA";
                                break;

                            case (26 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "PULS+)");
                                addr = 8017;
                                units = "ms";
                                break;

                            case (28 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "PULS-)");
                                addr = 8018;
                                units = "ms";
                                break;

                            case (30 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PULS+)");
                                addr = 8019;
                                units = "ms";
                                break;

                            case (32 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PULS-)");
                                addr = 8020;
                                units = "ms";
                                break;

                            case (34 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PULS+)");
                                addr = 8021;
                                units = "ms";
                                break;

                            case (36 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PULS-)");
                                addr = 8022;
                                units = "ms";
                                break;

                            case (38 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PULS+)");
                                addr = 8023;
                                units = "ms";
                                break;

                            case (40 + 0):
                                ranges = MIE500Ranges.MIE500RCDtaRanges;
                                title = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PULS-)");
                                addr = 8024;
                                units = "ms";
                                break;

                            case (42 + 0):
                                // The PULS current tables exist only for 10, 30, 100 and 300 mA,
                                // so a trms of 500 or 0 leaves ranges null and that row reads
                                // "error".
                                switch (trms)
                                {
                                    case 10:
                                        ranges = MIE500Ranges.MIE500RCDIaPuls10mARanges;
                                        break;
                                    case 30:
                                        ranges = MIE500Ranges.MIE500RCDIaPuls30mARanges;
                                        break;
                                    case 100:
                                        ranges = MIE500Ranges.MIE500RCDIaPuls100mARanges;
                                        break;
                                    case 300:
                                        ranges = MIE500Ranges.MIE500RCDIaPuls300mARanges;
                                        break;
                                    default:
                                        ranges = null;
                                        break;
                                }
                                title = new TextWithSubscripts("I", "A", "(PULS+)");
                                addr = 8027;
                                units = "mA";
                                break;

                            case (44 + 0):
                                switch (trms)
                                {
                                    case 10:
                                        ranges = MIE500Ranges.MIE500RCDIaPuls10mARanges;
                                        break;
                                    case 30:
                                        ranges = MIE500Ranges.MIE500RCDIaPuls30mARanges;
                                        break;
                                    case 100:
                                        ranges = MIE500Ranges.MIE500RCDIaPuls100mARanges;
                                        break;
                                    case 300:
                                        ranges = MIE500Ranges.MIE500RCDIaPuls300mARanges;
                                        break;
                                    default:
                                        ranges = null;
                                        break;
                                }
                                title = new TextWithSubscripts("I", "A", "(PULS-)");
                                addr = 8028;
                                units = "mA";
                                break;

                            default:
                                break;
                        }

                        // This is the same three-way pattern used for Ub and Re, with one extra
                        // case: a numeric value with no table becomes "error"/"unknown". A false
                        // return from MakeMIE500Result leaves the row out.
                        if (MakeMIE500Result(LsbBytesToUshort(rawBytes, byte_index), out textValue, out floatValue))
                        {
                            if (textValue != null)
                            {
                                formatedResult = new NumericResultFormat(textValue, "", 1);
                                floatValue = 0;
                            }
                            else if (ranges == null)
                                formatedResult = new NumericResultFormat("error", "unknown", 0.0F);
                            else
                                formatedResult = ResultFormater.Format(ranges, floatValue);
                            m_XmlDocument.AddNumericResult(title, floatValue, units, formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, addr);
                        }
                    }
                }
            }
            else if (rawBytes.Length == (4 + (((54 - 4) / 2) * 2)) && rawBytes[1] == 0xff)
            // Verify length of result and judgement integrity check (check NF result position).
            {
                // A 54-byte reply whose byte 1 is 0xFF is rejected before any loop-impedance rows
                // are written.
                m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            // Check for loop impedane measurement request.
            if ((bits & 0x0001) == 0)
            {
                // Bit 0 of the first word clear requests Zs and Ik, read from the last two words
                // of the reply. Example: a 54-byte reply gives offsets 50 and 52, and a 6-byte
                // reply gives offsets 2 and 4. For a 54-byte reply this set follows the RCD set.
                m_XmlDocument.AddResultSet(new TextWithSubscripts("Z", "S"));

                // Loop impedance Zs.
                if (MakeMIE500Result(LsbBytesToUshort(rawBytes, (rawBytes.Length - 4)), out textValue, out floatValue))
                {
                    if (textValue != null)
                    {
                        formatedResult = new NumericResultFormat(textValue, "", 1);
                        floatValue = 0;
                    }
                    else
                        formatedResult = ResultFormater.Format(MIE500Ranges.MIE500ZsRanges, floatValue);
                    // Zs is stored with fixed address 8000 and Ik with address 8001, each
                    // formatted with its own table unless a text code replaced the value.
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("Z", "S"), floatValue, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, 8000);
                }

                // Short-circuit current Ik.
                if (MakeMIE500Result(LsbBytesToUshort(rawBytes, (rawBytes.Length - 2)), out textValue, out floatValue))
                {
                    if (textValue != null)
                    {
                        formatedResult = new NumericResultFormat(textValue, "", 1);
                        floatValue = 0;
                    }
                    else
                        formatedResult = ResultFormater.Format(MIE500Ranges.MIE500IkRanges, floatValue);
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), floatValue, "A", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, 8001);
                }
            }
            else if (rawBytes.Length == (4 + 2))
            {
                // Bit 0 set together with a 6-byte reply means two extra words arrived that no
                // mode asked for, so a warning is added. A 54-byte reply with bit 0 set simply
                // ends after the RCD set.
                m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }
        }

        /// <summary>
        /// Turns one 16-bit word into a result. Five special codes map to text ("RCD", "OFL",
        /// "UFL", "YES" and "NO") and return true with a number of 0. The codes 0xA94A and 0xFFFF
        /// return false, which callers use to skip a row or show "NOAUTO". Any other word returns
        /// true with textValue null and a decoded number.
        /// </summary>
        private bool MakeMIE500Result(ushort data, out string textValue, out float floatValue)
        {
            bool isFloat = false;
            switch (data)
            {
                case 0xC232:
                    textValue = "RCD";
                    break;
                case 0x828D:
                    textValue = "OFL";
                    break;
                case 0xB28D:
                    textValue = "UFL";
                    break;
                case 0xE5E5:
                    textValue = "YES";
                    break;
                case 0xAAF8:
                    textValue = "NO";
                    break;
                case 0xA94A:
                case 0xFFFF:
                    textValue = null;
                    floatValue = 0.0F;
                    return false;
                default:
                    isFloat = true;
                    textValue = null;
                    break;
            }

            if (isFloat)
            {
                // The low 12 bits are the mantissa. Bit 12 multiplies it by 1000; bit 13 divides
                // by 100, and bit 14 divides by 10 only when bit 13 is clear. Example: 0x2123
                // gives 0x123 = 291, and bit 13 set makes it 2.91. Bit 15 is not used in the
                // value. The special codes are matched first, so a word such as 0x828D is never
                // decoded as a number.
                floatValue = (data & 0x0FFF);
                if ((data & 0x1000) != 0)
                    floatValue = floatValue * 1E3F;
                if ((data & 0x2000) != 0)
                    floatValue = floatValue / 100.0F;
                else if ((data & 0x4000) != 0)
                    floatValue = floatValue / 10.0F;
            }
            else
                floatValue = 0.0F;
            return true;
        }

        /// <summary>
        /// Queries one MRP120 cell and writes a single RCD set. After the empty and 2-byte checks,
        /// the first word supplies the Selective flag, the rated current and the voltage code, and
        /// six words at offsets 2 to 12 become rows. Unlike MIE500, Ub and Re are handled inside
        /// the same loop as the other rows, and the words are decoded by MakeMRPXX0Result.
        /// </summary>
        private void GenerateCellResults_MRP120(int cell, ISerialPort serialPort)
        {
            // Read cell results from device.
            byte[] rawBytes = QueryMeter(
                serialPort,
                GetDCommand((int)ResultType.AllResults, cell, MeterModel.MRP120),
                new[] { 4, 16 },
                MeterParams.ReadTimeout,
                MeterParams.QueryDelay[(int)MeterModel.MRP120],
                true,
                MeterParams.DoubleByteProtocol[(int)MeterModel.MRP120]);

            // Extract measurement mode and judgement result.
            ushort bits = LsbBytesToUshort(rawBytes, 0);

            // Check for empty cell.
            if (bits == 0xFFFF)
            {
                // A first word of 0xFFFF is treated as an empty cell, as for MIE500.
                m_XmlDocument.AddCellComment("Empty cell");
                return;
            }

            // Verify length of result and judgement integrity check.
            if (rawBytes.Length == 2 && bits != 0xffff)
            {
                // A 2-byte reply that is not the empty marker gets a warning and no result set.
                m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            // RCD measurements
            NumericResultRangeFormat[] ranges;
            TextWithSubscripts title;
            int addr;
            string units;
            string textValue;
            float floatValue = 0;
            NumericResultFormat formatedResult = null;

            // Get general output for RCD function.
            m_XmlDocument.AddResultSet(new TextWithSubscripts("RCD"));
            // Bit 14 of the first word set means "YES" for Selective. These rows use addresses in
            // the 9000 range rather than the 8000 range used by MIE500.
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Selective"), ((bits & (1 << 14)) == 0) ? "NO" : "YES", "YES", "NO", null, 8008);

            // Residual current true rms
            ushort trms = 0;
            string itrms = String.Empty;
            // Bits 8 to 10 map to 10, 30, 100, 300 and 500 mA as for MIE500. The values 5 to 7
            // give 0 and "error", and the lookups that depend on trms then fall back to "error".
            switch ((bits >> 8) & 0x07)
            {
                case 0:
                    trms = 10;
                    itrms = trms.ToString();
                    break;
                case 1:
                    trms = 30;
                    itrms = trms.ToString();
                    break;
                case 2:
                    trms = 100;
                    itrms = trms.ToString();
                    break;
                case 3:
                    trms = 300;
                    itrms = trms.ToString();
                    break;
                case 4:
                    trms = 500;
                    itrms = trms.ToString();
                    break;
                default:
                    trms = 0;
                    itrms = "error";
                    break;
            }
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), trms, "mA", itrms, "mA", 1, 9000);

            // Sin voltage true rms
            floatValue = 0.0F;
            textValue = String.Empty;
            // Bit 11 is the low bit and bit 15 the high bit of the code. Here code 3 always reads
            // "error", with no firmware version check.
            switch (((int)((bits >> 11) & 0x01)) | ((bits >> 14) & 0x02))
            {
                case 0:
                    floatValue = 12.5F;
                    textValue = "12.5";
                    break;
                case 1:
                    floatValue = 25.0F;
                    textValue = "25";
                    break;
                case 2:
                    floatValue = 50.0F;
                    textValue = "50";
                    break;
                default:
                    floatValue = 0.0F;
                    textValue = "error";
                    break;
            }
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), floatValue, "V", textValue, "V", 1, 9001);

            // RCD measurements

            ranges = null;
            title = null;
            addr = 0;
            units = String.Empty;

            // Six words at offsets 2, 4, 6, 8, 10 and 12, each with its own case. Only the two
            // time rows use a fixed table; the current rows and Re choose a table by trms, and Ub
            // uses its own table.
            for (int byteIndex = 2; byteIndex <= 12; byteIndex += 2)
            {
                switch (byteIndex)
                {
                    case 2:
                        ranges = MRPXX0Ranges.MRP120RCDtaRanges;
                        title = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin+)");
                        addr = 9005;

                        units = "ms";
                        break;
                    case 4:
                        ranges = MRPXX0Ranges.MRP120RCDtaRanges;
                        title = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin-)");
                        addr = 9006;

                        units = "ms";
                        break;
                    case 6:
                        switch (trms)
                        {
                            case 10:
                                ranges = MRPXX0Ranges.MRP120RCDIaSin10mARanges;
                                break;
                            case 30:
                                ranges = MRPXX0Ranges.MRP120RCDIaSin30mARanges;
                                break;
                            case 100:
                                ranges = MRPXX0Ranges.MRP120RCDIaSin100mARanges;
                                break;
                            case 300:
                                ranges = MRPXX0Ranges.MRP120RCDIaSin300mARanges;
                                break;
                            case 500:
                                ranges = MRPXX0Ranges.MRP120RCDIaSin500mARanges;
                                break;
                            default:
                                ranges = null;
                                break;
                        }
                        title = new TextWithSubscripts("I", "A", "(SIN+)");
                        addr = 9007;

                        units = "mA";
                        break;
                    case 8:
                        switch (trms)
                        {
                            case 10:
                                ranges = MRPXX0Ranges.MRP120RCDIaSin10mARanges;
                                break;
                            case 30:
                                ranges = MRPXX0Ranges.MRP120RCDIaSin30mARanges;
                                break;
                            case 100:
                                ranges = MRPXX0Ranges.MRP120RCDIaSin100mARanges;
                                break;
                            case 300:
                                ranges = MRPXX0Ranges.MRP120RCDIaSin300mARanges;
                                break;
                            case 500:
                                ranges = MRPXX0Ranges.MRP120RCDIaSin500mARanges;
                                break;
                            default:
                                ranges = null;
                                break;
                        }
                        title = new TextWithSubscripts("I", "A", "(SIN-)");
                        addr = 9008;

                        units = "mA";
                        break;
                    case 10:
                        ranges = MRPXX0Ranges.MRP120RCDUbRanges;
                        title = new TextWithSubscripts("U", "B");
                        addr = 9002;

                        units = "V";
                        break;
                    case 12:
                        switch (trms)
                        {
                            case 10:
                                ranges = MRPXX0Ranges.MRP120RCDRe10mARanges;
                                break;
                            case 30:
                                ranges = MRPXX0Ranges.MRP120RCDRe30mARanges;
                                break;
                            case 100:
                                ranges = MRPXX0Ranges.MRP120RCDRe100mARanges;
                                break;
                            case 300:
                                ranges = MRPXX0Ranges.MRP120RCDRe300mARanges;
                                break;
                            case 500:
                                ranges = MRPXX0Ranges.MRP120RCDRe500mARanges;
                                break;
                            default:
                                ranges = null;
                                break;
                        }
                        title = new TextWithSubscripts("R", "E");
                        addr = 9003;

                        units = "Ω";
                        break;

                    default:
                        break;
                }

                // The decoded word follows the same pattern as the MIE500 rows: a text result is
                // shown as is with the number set to 0, a missing table gives "error"/"unknown",
                // and a false return leaves the row out.
                if (MakeMRPXX0Result(LsbBytesToUshort(rawBytes, byteIndex), out textValue, out floatValue, MeterModel.MRP120))
                {
                    if (textValue != null)
                    {
                        formatedResult = new NumericResultFormat(textValue, "", 1);
                        floatValue = 0;
                    }
                    else if (ranges == null)
                        formatedResult = new NumericResultFormat("error", "unknown", 0.0F);
                    else
                        formatedResult = ResultFormater.Format(ranges, floatValue);
                    m_XmlDocument.AddNumericResult(title, floatValue, units, formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, addr);
                }
            }
        }
    }
}
