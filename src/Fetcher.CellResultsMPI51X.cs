/*
 * Reads the stored results of one memory cell from an MPI51X-family meter over a serial port and
 * writes them as result sets into m_XmlDocument. GenerateCellResults_MPI51X first asks the meter
 * for a mask of the result types the cell holds. It then fetches each present type in ascending
 * order and hands the reply to a decoder chosen by type number. The RCD decoders share two values
 * through the caller: the rated current Idn returned by the type 5 decoder, and the RCDinitialized
 * flag that makes sure only one "RCD" result set is opened per cell. Each decoder checks that the
 * echoed type byte matches the requested one, formats values through ResultFormater range tables,
 * and tags every output with a numeric ordinal.
 */
using System;
using System.Xml.Schema;
using Telbetor.Memory.MPI51X;

namespace Telbetor
{
    public partial class Fetcher : IFetcher
    {
        /// <summary>
        /// Fetches every result in one cell, selected by bank and cell number. Results are read
        /// only when m_Storage is "Memory"; for any other value the method does nothing. Cell-level
        /// warnings go to AddCellComment, and each decoder opens and fills its own result set.
        /// </summary>
        private void GenerateCellResults_MPI51X(int bank, int cell, ISerialPort serialPort, MeterModel model)
        {
            // Any other storage setting skips the meter entirely, so no cell comment or result set
            // is written for this cell.
            if (m_Storage == "Memory")
            {
                // The mask query is command byte 0x54 followed by the bank and cell numbers,
                // passed through Crc.Add before sending; bank and cell are cast to byte, so values
                // above 255 wrap.
                byte[] cmd = Crc.Add(new byte[] { 0x54, (byte)bank, (byte)cell });
                // The reply's first five bytes form a 40-bit mask, low byte first: response[0]
                // supplies bits 0-7 and response[4] supplies bits 32-39. Bit i-1 set means result
                // type i is stored. For example, response bytes {0x11,0,0,0,0} give mask 0x11, so
                // only types 1 and 5 are fetched. Per-model delay and protocol settings are
                // indexed by the model's numeric value minus one.
                byte[] response = QueryMeter(serialPort, cmd
                    , new int[] { 7 }, MeterParams.ResultTypesMPI5XXQueryTimeout, MeterParams.QueryDelay[(int)model - 1], true
                    , MeterParams.DoubleByteProtocol[(int)model - 1]);
                // zliczanie typów wyników
                ulong resultsMask = ((ulong)(response[4]) << 32) + ((ulong)(response[3]) << 24)
                    + ((ulong)(response[2]) << 16) + ((ulong)(response[1]) << 8) + response[0];

                //check if cell is empty
                if (resultsMask == 0)
                {
                    // A zero mask means no result type is stored, so the cell gets this single
                    // comment and no result sets.
                    m_XmlDocument.AddCellComment("Empty cell");
                    return; //abort fetching the cell
                }

                // Bits 5-24 are types 6-25, the RCD time and current results, and bit 4 is type 5,
                // which carries the rated current Idn. When any RCD result is present without type
                // 5, Idn stays 0, so the current decoders report "error". The warning flags this,
                // and fetching still continues.
                if (((resultsMask & 0x0000000001ffffe0) != 0) && ((resultsMask & 0x10) == 0))
                {
                    m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                }
                // Idn and RCDinitialized persist across loop iterations. Because types are visited
                // in ascending order, type 5 is always handled before types 6-25 in the same cell.
                ushort Idn = 0;
                bool RCDinitialized=false;
                // The loop walks the type numbers up to MPI51xLastResultType. A set bit whose
                // number has no case in the switch below is still queried, but its reply is
                // dropped.
                for (int i = 1; i <= MeterParams.MPI51xLastResultType; ++i)
                {
                    // Bit test for type i. The shift is done on a ulong, so types above 32 (bits
                    // 32 and up) are reachable.
                    if ((resultsMask & (ulong)0x0000000000000001 << (i - 1)) != 0)
                    {
                        // Per-type read: command byte 0x44, bank, cell and the type number, with
                        // CRC added. The decoders index the reply up to data[15], and data[0] is
                        // expected to echo the type number.
                        byte[] cmd2 = Crc.Add(new byte[] { 0x44, (byte)bank, (byte)cell, (byte)i });
                        byte[] data = QueryMeter(serialPort, cmd2
                            , new int[] { 3, 18 }, MeterParams.ReadTimeout, MeterParams.QueryDelay[(int)model - 1], true
                            , MeterParams.DoubleByteProtocol[(int)model - 1]);
                        // A one-byte reply is treated as a failed read, whether or not it is 0xff.
                        // The type is skipped with a cell warning, and the remaining types are
                        // still fetched.
                        if (data.Length == 1 && data[0] == 0xff)
                        {
                            m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                            continue;
                        }
                        if (data.Length == 1)
                        {
                            m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                            continue;
                        }

                        // Type numbers map to decoders as follows: 1-3 loop impedance, 4 earth
                        // resistance, 5 RCD setup with touch voltage, 10/15/20/25 RCD trip
                        // current, and the other numbers from 6 to 24 RCD trip time. Types 26-35
                        // go to the Riso decoder and 36 to the Rcont decoder.
                        switch (i)
                        {
                            case 1:
                            case 2:
                            case 3:
                                GenerateCellResults_MPI51X_Zs(data, i);
                                break;
                            case 4:
                                GenerateCellResults_MPI51X_Re(data, i);
                                break;
                            case 5:
                                // Type 5 opens the RCD result set and returns the rated current.
                                // The trip-current decoders later use that current to choose their
                                // range tables.
                                Idn = GenerateCellResults_MPI51X_RCD_UbRe(data, i, out RCDinitialized);
                                break;
                            case 10:
                            case 15:
                            case 20:
                            case 25:
                                // RCDinitialized is passed by ref so that, when type 5 is absent,
                                // the first RCD decoder to run opens the "RCD" result set and
                                // later ones reuse it.
                                GenerateCellResults_MPI51X_RCD_Ia(data, Idn, i, ref RCDinitialized);
                                break;
                            case 6:
                            case 7:
                            case 8:
                            case 9:
                            case 11:
                            case 12:
                            case 13:
                            case 14:
                            case 16:
                            case 17:
                            case 18:
                            case 19:
                            case 21:
                            case 22:
                            case 23:
                            case 24:
                                // The time decoders share the same RCDinitialized flag, so current
                                // and time results of one cell land in a single RCD result set.
                                GenerateCellResults_MPI51X_RCD_ta(data, i, ref RCDinitialized);
                                break;
                            case 26:
                            case 27:
                            case 28:
                            case 29:
                            case 30:
                            case 31:
                            case 32:
                            case 33:
                            case 34:
                            case 35:
                                GenerateCellResults_MPI51X_Riso(data, i);
                                break;
                            case 36:
                                GenerateCellResults_MPI51X_Rcont(data, i);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decodes a loop-impedance reply for types 1-3. Field layout: data[0] echoes the type,
        /// data[1] holds flags, a ushort is read at offset 2, and floats are read at offsets 4
        /// (magnitude), 8 (angle) and 12 (voltage). It writes one result set with Zs, I_K, U_n, the
        /// measured voltage, and R and X_L.
        /// </summary>
        void GenerateCellResults_MPI51X_Zs(byte[] data, int resultType)
        {
            // ZsLine is used below both as the U_n output and as the numerator for I_K. The value
            // 65535 marks it as unavailable.
            ushort ZsLine = MsbBytesToUshort(data, 2);
            float ZsMag = MsbBytesToFloat(data, 4);
            float ZsAngle = MsbBytesToFloat(data, 8);
            float Un = MsbBytesToFloat(data, 12);

            float ZsReal = 0;
            float ZsImag = 0;
            float Ispr = 0;
            bool noise = false;

            // Each ordinal below is tied to one output by where it is passed, not by its name.
            // ZsRealSubscriptOrdinal goes with Zs, ZsImagSubscriptOrdinal with I_K,
            // VoltageSubscriptOrdinal with U_n, IsprSubscriptOrdinal with the measured voltage,
            // SubscriptOrdinal with R, and subscriptIsOrdinal with X_L.
            int VoltageSubscriptOrdinal = 0;

            int ZsRealSubscriptOrdinal = 0;
            int ZsImagSubscriptOrdinal = 0;
            int IsprSubscriptOrdinal = 0;
            int SubscriptOrdinal = 0;
            int subscriptIsOrdinal = 0;

            TextWithSubscripts ZsResultTypeLine1 = null;
            TextWithSubscripts ZsResultTypeLine2 = null;
            TextWithSubscripts UnResultType = null;

            // Only the labels and ordinals depend on the type; the decoding is identical for all
            // three. A resultType outside 1-3 would leave the labels null and every ordinal at 0.
            switch (resultType)
            {
                case 1:
                    {
                        // Bit 3 of data[1] selects the labels for type 1: clear gives L-L with
                        // ordinals 5006-5011, set gives L-N with ordinals 5000-5005.
                        if ((data[1] & 8) == 0) // Is voltage measured between phases?
                        {
                            ZsResultTypeLine1 = new TextWithSubscripts("Z", "L-L");
                            ZsResultTypeLine2 = new TextWithSubscripts("Z", "L-L");
                            UnResultType = new TextWithSubscripts("U", "L-L");
                            ZsRealSubscriptOrdinal = 5006;
                            ZsImagSubscriptOrdinal = 5007;
                            SubscriptOrdinal = 5010;
                            subscriptIsOrdinal = 5011;
                            VoltageSubscriptOrdinal = 5008;
                            IsprSubscriptOrdinal = 5009;
                        }
                        else
                        {
                            ZsResultTypeLine1 = new TextWithSubscripts("Z", "L-N");
                            ZsResultTypeLine2 = new TextWithSubscripts("Z", "L-N");
                            UnResultType = new TextWithSubscripts("U", "L-N");
                            ZsRealSubscriptOrdinal = 5000;
                            ZsImagSubscriptOrdinal = 5001;
                            SubscriptOrdinal = 5004;
                            subscriptIsOrdinal = 5005;
                            VoltageSubscriptOrdinal = 5002;
                            IsprSubscriptOrdinal = 5003;
                        }
                        break;
                    }
                case 2:
                    {
                        // Type 2 always uses L-PE labels with ordinals 5012-5017. No flag bit is
                        // consulted.
                        ZsResultTypeLine1 = new TextWithSubscripts("Z", "L-PE");
                        ZsResultTypeLine2 = new TextWithSubscripts("Z", "L-PE");
                        UnResultType = new TextWithSubscripts("U", "L-PE");
                        ZsRealSubscriptOrdinal = 5012;
                        ZsImagSubscriptOrdinal = 5013;
                        SubscriptOrdinal = 5016;
                        subscriptIsOrdinal = 5017;
                        VoltageSubscriptOrdinal = 5014;
                        IsprSubscriptOrdinal = 5015;
                        break;
                    }
                case 3:
                    {
                        // Type 3 is also L-PE, with ordinals 5018-5023. Only the result-set title
                        // carries the extra "(RCD)" text; the Zs line inside uses the plain L-PE
                        // label.
                        ZsResultTypeLine1 = new TextWithSubscripts("Z", "L-PE", "(RCD)");
                        ZsResultTypeLine2 = new TextWithSubscripts("Z", "L-PE");
                        UnResultType = new TextWithSubscripts("U", "L-PE");
                        ZsRealSubscriptOrdinal = 5018;
                        ZsImagSubscriptOrdinal = 5019;
                        SubscriptOrdinal = 5022;
                        subscriptIsOrdinal = 5023;
                        VoltageSubscriptOrdinal = 5020;
                        IsprSubscriptOrdinal = 5021;
                        break;
                    }
            }

            // The result set is opened before the echo check so that the warning comment attaches
            // to this set.
            m_XmlDocument.AddResultSet(ZsResultTypeLine1);
            // A mismatched echo byte only adds a warning. The data is still decoded as the
            // requested type.
            if (resultType != data[0])
            {
                m_XmlDocument.AddResultSetComment(string.Format(
                    "Warning: Unexpected meter's response!"
                ));
            }
            if (resultType == 3)
            {
                // Only type 3 reports noise, and the flag is inverted: bit 7 of data[1] clear
                // means "YES".
                noise = (data[1] & 128) == 0;
                m_XmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!", null), noise ? "YES" : "NO", "YES", "NO", null, 5024);
            }

            NumericResultFormat rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XZsReRanges, ZsMag);
            m_XmlDocument.AddNumericResult(ZsResultTypeLine2, ZsMag, "Ω", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, ZsRealSubscriptOrdinal);
            // I_K is computed only when the magnitude is positive and ZsLine is not the 65535
            // marker. This avoids dividing by zero or by a negative impedance. Otherwise both I_K
            // and U_n are shown as "----" with value 0.
            if (ZsMag > 0 && ZsLine != 65535)
            {
                // The ushort is promoted, so this is float division. For example, ZsLine 230 and
                // ZsMag 0.5 give 460 A, which is then formatted with the I_K range table.
                Ispr = (float)(ZsLine / ZsMag);
                rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XIkRanges, Ispr);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), Ispr, "A", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, ZsImagSubscriptOrdinal);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), ZsLine, "V", ZsLine.ToString(), "V", 1, VoltageSubscriptOrdinal);
            }
            else
            {
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), 0, "A", "----", "", 1, ZsImagSubscriptOrdinal);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), 0, "V", "----", "", 1, VoltageSubscriptOrdinal);
            }
            // The measured voltage from offset 12 is formatted regardless of the impedance branch
            // above.
            rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XVoltageRanges, Un);
            m_XmlDocument.AddNumericResult(UnResultType, Un, "V", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, IsprSubscriptOrdinal);

            // R and X_L are derived only for magnitudes below 200; at 200 and above both show
            // "----".
            if (ZsMag < 200)
            {
                // The angle is passed straight to Math.Cos and Math.Sin, which take radians. For
                // example, magnitude 2 with angle 0.5236 gives R ≈ 1.732 and X ≈ 1.000.
                ZsReal = (float)(ZsMag * System.Math.Cos(ZsAngle));
                ZsImag = (float)(ZsMag * System.Math.Sin(ZsAngle));
                rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XRsXsRanges, ZsReal);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", null), ZsReal, "Ω", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, SubscriptOrdinal);
                // For a negative reactance, the range table is looked up with the absolute value
                // and the minus sign is prepended to the formatted text. The stored numeric value
                // keeps its sign.
                if (ZsImag < 0)
                {
                    rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XRsXsRanges, -ZsImag);
                    rangeResult.Value = "-" + rangeResult.Value;
                }
                else
                {
                    rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XRsXsRanges, ZsImag);
                }
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), ZsImag, "Ω", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, subscriptIsOrdinal);
            }
            else
            {
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", null), 0, "Ω", "----",
                    "", 1, SubscriptOrdinal);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), 0, "Ω", "----",
                    "", 1, subscriptIsOrdinal);
            }
        }

        /// <summary>
        /// Decodes the type 4 earth-resistance reply into its own result set. The float at offset 4
        /// is the only field read besides the echo byte.
        /// </summary>
        void GenerateCellResults_MPI51X_Re(byte[] data, int resultType)
        {
            m_XmlDocument.AddResultSet(new TextWithSubscripts("R", "E"));
            if (resultType != data[0])
            {
                m_XmlDocument.AddResultSetComment(string.Format(
                    "Warning: Unexpected meter's response!"
                ));
            }
            float Re = MsbBytesToFloat(data, 4);
            // Negative readings are clamped to 0 before formatting, so the output never shows a
            // negative resistance.
            if (Re < 0)
            {
                Re = 0;
            }
            NumericResultFormat rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XZsReRanges, Re);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), Re, "Ω", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, 5025);
        }

        /// <summary>
        /// Decodes the type 5 RCD setup reply. It opens the cell's "RCD" result set, sets
        /// RCDinitialized, and returns the rated current so the trip-current decoders can pick
        /// their range tables. Fields read: data[1] flags, the ushort at offset 2 (selective bit
        /// plus current), and floats at offsets 4 (touch voltage), 8 (earth resistance) and 12
        /// (supply voltage).
        /// </summary>
        ushort GenerateCellResults_MPI51X_RCD_UbRe(byte[] data, int resultType, out bool RCDinitialized)
        {
            // Bit 7 of data[2] is the selective flag. It is reported separately as a YES/NO
            // result.
            bool selective = ((data[2] & 128) != 0);
            // The mask 32767 keeps the low 15 bits as the rated current in mA, dropping the top
            // bit that carries the selective flag.
            ushort Idn = (ushort)(MsbBytesToUshort(data, 2) & 32767);
            float Ures = MsbBytesToFloat(data, 4);
            float Re = MsbBytesToFloat(data, 8);
            float Un = MsbBytesToFloat(data, 12);

            float UL = 0;
            string UL_Str = string.Empty;
            string Idn_Str = Idn.ToString();
            string AutoTestStatus = string.Empty;
            NumericResultFormat RCDResistanceRangedFormat;

            // Bits 2-3 of data[1] carry the auto-test status and bits 0-1 the limit voltage. For
            // example, data[1] = 0x06 gives Auto = (6 & 12) >> 2 = 1, which is "GOOD", and Ul = 6
            // & 3 = 2, which is 50 V.
            int Auto = ((data[1] & 12) >> 2);
            switch (Auto)
            {
                case 0:
                    AutoTestStatus = "BAD";
                    break;
                case 1:
                    AutoTestStatus = "GOOD";
                    break;
                case 2:
                case 3:
                    AutoTestStatus = "NOAUTO";
                    break;
            }
            int Ul = (int)(data[1] & 3);
            switch (Ul)
            {
                case 0:
                    UL = 12.5f;
                    UL_Str = "12.5";
                    break;
                case 1:
                    UL = 25;
                    UL_Str = "25";
                    break;
                case 2:
                    UL = 50;
                    UL_Str = "50";
                    break;
                // Code 3 yields UL = 0 and the text "error". The U_B > U_L flag below then reads
                // "YES" for any positive touch voltage.
                case 3:
                    UL = 0;
                    UL_Str = "error";
                    break;
            }
            // The earth-resistance range table depends on the rated current. Only 10, 30, 100,
            // 300, 500 and 1000 mA are known.
            switch (Idn)
            {
                case 10:
                    RCDResistanceRangedFormat = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe10mARanges, Re);
                    break;
                case 30:
                    RCDResistanceRangedFormat = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe30mARanges, Re);
                    break;
                case 100:
                    RCDResistanceRangedFormat = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe100mARanges, Re);
                    break;
                case 300:
                    RCDResistanceRangedFormat = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe300mARanges, Re);
                    break;
                case 500:
                    RCDResistanceRangedFormat = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe500mARanges, Re);
                    break;
                case 1000:
                    RCDResistanceRangedFormat = ResultFormater.Format(MPI51XRanges.MPI51XRCDRe1000mARanges, Re);
                    break;
                // An unknown rated current turns both the earth-resistance text and the I_Δn text
                // into "error". The raw Idn is still returned, so the trip-current decoders will
                // also report "error" for this cell.
                default:
                    RCDResistanceRangedFormat = new NumericResultFormat("error", "unknown", 0);
                    Idn_Str = "error";
                    break;

            }
            // This decoder always opens a new "RCD" set, without checking RCDinitialized. Type 5
            // is fetched before any other RCD type, so in practice it is the first to open the
            // set.
            m_XmlDocument.AddResultSet(new TextWithSubscripts("RCD", null));
            // The out parameter is assigned here, before the echo check, so the caller's flag is
            // set on every path of this method.
            RCDinitialized = true;
            if (resultType != data[0])
            {
                m_XmlDocument.AddResultSetComment(string.Format(
                   "Warning: Unexpected meter's response!"
               ));
            }
            // "NOAUTO" is passed as the third state, which covers codes 2 and 3 of the auto-test
            // bits.
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Auto", null), AutoTestStatus, "GOOD", "BAD", "NOAUTO", 5026);

            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Selective", null), selective ? "YES" : "NO", "YES", "NO", null, 5033);

            m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), Idn, "mA", Idn_Str, "mA", 1, 5027);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), UL, "V", UL_Str, "V", 1, 5028);

            // The touch voltage is clamped to 0 before both formatting and the U_B > U_L
            // comparison, so a negative reading never trips the flag.
            if (Ures < 0)
            {
                Ures = 0;
            }
            NumericResultFormat rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XRCDUbRanges, Ures);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "B"), Ures, "V", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, 5029);

            m_XmlDocument.AddNumericResultFlag(new TextWithSubscripts("U", "B", " > U", "L"), Ures > UL ? "YES" : "NO", "YES", "NO", null, 5030);

            // The earth resistance uses the format chosen by the rated-current switch above, not a
            // fixed table.
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), Re, "Ω", RCDResistanceRangedFormat.Value, RCDResistanceRangedFormat.Unit, RCDResistanceRangedFormat.Multiplicity, 5031);

            rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XVoltageRanges, Un);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "L-PE"), Un, "V", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, 5032);
            // The returned value feeds the Idn argument of the trip-current decoder in the caller.
            return Idn;
        }


        /// <summary>
        /// Decodes a trip-current reply for types 10, 15, 20 and 25. The reply holds two slots,
        /// each written as an I_A value plus an Auto flag. The positive-polarity slot comes from
        /// flags data[2] and the float at offset 4; the negative-polarity slot comes from flags
        /// data[3] and the float at offset 8. The range table is chosen by type and by the Idn
        /// decoded earlier from type 5.
        /// </summary>
        void GenerateCellResults_MPI51X_RCD_Ia(byte[] data, ushort Idn, int resultType, ref bool RCDinitialized)
        {
            // The "RCD" set is opened here only when type 5 did not run for this cell, so the
            // current results are never written without an enclosing set.
            if (!RCDinitialized)
            {
                m_XmlDocument.AddResultSet(new TextWithSubscripts("RCD", null));
                RCDinitialized = true;
            }
            if (resultType != data[0])
            {
                m_XmlDocument.AddResultSetComment(string.Format(
                    "Warning: Unexpected meter's response!"
                ));
            }
            float Ia;
            bool RCD;
            bool auto;
            bool errorConfigAuto = false;
            int panelOrdinal = 0;
            int LabelOrdinal = 0;
            string gr_grLining = String.Empty;
            NumericResultFormat rangeResult;
            NumericResultRangeFormat[] measRanges = null;
            TextWithSubscripts textWithSubs;
            TextWithSubscripts textWithSubs2;

            // A slot is skipped only when all four value bytes are 0xFF and flag bits 2 and 3 are
            // both set. Any other combination, including a real 0xFFFFFFFF value with a clear flag
            // bit, is decoded and written.
            if (data[4] != 255 || data[5] != 255 || data[6] != 255 || data[7] != 255 || (data[2] & 12) != 12)
            {
                Ia = MsbBytesToFloat(data, 4);
                // A clear bit 2 marks an RCD condition: the value is replaced by 0 and shown as
                // "RCD!". A clear bit 3 gives Auto "YES".
                RCD = (data[2] & 4) == 0;
                auto = (data[2] & 8) == 0;
                // Each type sets the polarity suffix and the ordinal pair for its positive slot:
                // 10 Sin 5098/5099, 15 Puls 5102/5103, 20 PulsDC 5106/5107, 25 DC 5110/5110+1. The
                // 15 and 20 branches share the Puls range tables.
                switch (resultType)
                {
                    case 10:
                        gr_grLining = "(Sin+)";
                        panelOrdinal = 5098;
                        LabelOrdinal = 5099;
                        switch (Idn)
                        {
                            case 10: measRanges = MPI51XRanges.MPI51XRCDIaSin10mARanges; break;
                            case 30: measRanges = MPI51XRanges.MPI51XRCDIaSin30mARanges; break;
                            case 100: measRanges = MPI51XRanges.MPI51XRCDIaSin100mARanges; break;
                            case 300: measRanges = MPI51XRanges.MPI51XRCDIaSin300mARanges; break;
                            case 500: measRanges = MPI51XRanges.MPI51XRCDIaSin500mARanges; break;
                            case 1000: measRanges = MPI51XRanges.MPI51XRCDIaSin1000mARanges; break;
                            default: errorConfigAuto = true; break;
                        }
                        break;
                    case 15:
                        gr_grLining = "(Puls+)";
                        panelOrdinal = 5102;
                        LabelOrdinal = 5103;
                        switch (Idn)
                        {
                            case 10: measRanges = MPI51XRanges.MPI51XRCDIaPuls10mARanges; break;
                            case 30: measRanges = MPI51XRanges.MPI51XRCDIaPuls30mARanges; break;
                            case 100: measRanges = MPI51XRanges.MPI51XRCDIaPuls100mARanges; break;
                            case 300: measRanges = MPI51XRanges.MPI51XRCDIaPuls300mARanges; break;
                            case 500: measRanges = MPI51XRanges.MPI51XRCDIaPuls500mARanges; break;
                            case 1000: measRanges = MPI51XRanges.MPI51XRCDIaPuls1000mARanges; break;
                            default: errorConfigAuto = true; break;
                        }
                        break;
                    case 20:
                        gr_grLining = "(PulsDC+)";
                        panelOrdinal = 5106;
                        LabelOrdinal = 5107;
                        switch (Idn)
                        {
                            case 10: measRanges = MPI51XRanges.MPI51XRCDIaPuls10mARanges; break;
                            case 30: measRanges = MPI51XRanges.MPI51XRCDIaPuls30mARanges; break;
                            case 100: measRanges = MPI51XRanges.MPI51XRCDIaPuls100mARanges; break;
                            case 300: measRanges = MPI51XRanges.MPI51XRCDIaPuls300mARanges; break;
                            case 500: measRanges = MPI51XRanges.MPI51XRCDIaPuls500mARanges; break;
                            case 1000: measRanges = MPI51XRanges.MPI51XRCDIaPuls1000mARanges; break;
                            default: errorConfigAuto = true; break;
                        }
                        break;
                    // The DC tables exist only up to 300 mA, so an Idn of 500 or 1000 makes a DC
                    // trip current report "error".
                    case 25:
                        gr_grLining = "(DC+)";
                        panelOrdinal = 5110;
                        LabelOrdinal = 5111;
                        switch (Idn)
                        {
                            case 10: measRanges = MPI51XRanges.MPI51XRCDIaDC10mARanges; break;
                            case 30: measRanges = MPI51XRanges.MPI51XRCDIaDC30mARanges; break;
                            case 100: measRanges = MPI51XRanges.MPI51XRCDIaDC100mARanges; break;
                            case 300: measRanges = MPI51XRanges.MPI51XRCDIaDC300mARanges; break;
                            default: errorConfigAuto = true; break;
                        }
                        break;

                }
                textWithSubs = new TextWithSubscripts("I", "A", gr_grLining);
                // The RCD marker takes precedence over an unknown rated current, so such a slot
                // shows "RCD!" rather than "error".
                if (RCD)
                {
                    rangeResult = new NumericResultFormat("RCD!", "", 1);
                    Ia = 0;
                }
                else if (errorConfigAuto)
                {
                    rangeResult = new NumericResultFormat("error", "unknown", 0);
                    Ia = 0;
                }
                else
                {
                    // Reached only when the Idn switch matched, so measRanges is non-null here.
                    rangeResult = ResultFormater.Format(measRanges, Ia);
                }
                m_XmlDocument.AddNumericResult(textWithSubs, Ia, "mA", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, panelOrdinal);
                m_XmlDocument.AddNumericResultFlag(new TextWithSubscripts("Auto", null), auto ? "YES" : "NO", "YES", "NO", null, LabelOrdinal);

            }

            // The flag is reset because the positive slot may have set it; each slot re-evaluates
            // Idn on its own.
            errorConfigAuto = false;
            // The same emptiness test as for the positive slot, applied to bytes 8-11 and to the
            // flags in data[3].
            if (data[8] != 255 || data[9] != 255 || data[10] != 255 || data[11] != 255 || (data[3] & 12) != 12)
            {
                Ia = MsbBytesToFloat(data, 8);
                RCD = (data[3] & 4) == 0;
                auto = (data[3] & 8) == 0;
                // Negative-slot ordinals are the positive ones plus 2: Sin 5100/5101, Puls
                // 5104/5105, PulsDC 5108/5109, DC 5112/5113.
                switch (resultType)
                {
                    case 10:
                        gr_grLining = "(Sin-)";
                        panelOrdinal = 5100;
                        LabelOrdinal = 5101;
                        switch (Idn)
                        {
                            case 10: measRanges = MPI51XRanges.MPI51XRCDIaSin10mARanges; break;
                            case 30: measRanges = MPI51XRanges.MPI51XRCDIaSin30mARanges; break;
                            case 100: measRanges = MPI51XRanges.MPI51XRCDIaSin100mARanges; break;
                            case 300: measRanges = MPI51XRanges.MPI51XRCDIaSin300mARanges; break;
                            case 500: measRanges = MPI51XRanges.MPI51XRCDIaSin500mARanges; break;
                            case 1000: measRanges = MPI51XRanges.MPI51XRCDIaSin1000mARanges; break;
                            default: errorConfigAuto = true; break;
                        }
                        break;
                    case 15:
                        gr_grLining = "(Puls-)";
                        panelOrdinal = 5104;
                        LabelOrdinal = 5105;
                        switch (Idn)
                        {
                            case 10: measRanges = MPI51XRanges.MPI51XRCDIaPuls10mARanges; break;
                            case 30: measRanges = MPI51XRanges.MPI51XRCDIaPuls30mARanges; break;
                            case 100: measRanges = MPI51XRanges.MPI51XRCDIaPuls100mARanges; break;
                            case 300: measRanges = MPI51XRanges.MPI51XRCDIaPuls300mARanges; break;
                            case 500: measRanges = MPI51XRanges.MPI51XRCDIaPuls500mARanges; break;
                            case 1000: measRanges = MPI51XRanges.MPI51XRCDIaPuls1000mARanges; break;
                            default: errorConfigAuto = true; break;
                        }
                        break;
                    case 20:
                        gr_grLining = "(PulsDC-)";
                        panelOrdinal = 5108;
                        LabelOrdinal = 5109;
                        switch (Idn)
                        {
                            case 10: measRanges = MPI51XRanges.MPI51XRCDIaPuls10mARanges; break;
                            case 30: measRanges = MPI51XRanges.MPI51XRCDIaPuls30mARanges; break;
                            case 100: measRanges = MPI51XRanges.MPI51XRCDIaPuls100mARanges; break;
                            case 300: measRanges = MPI51XRanges.MPI51XRCDIaPuls300mARanges; break;
                            case 500: measRanges = MPI51XRanges.MPI51XRCDIaPuls500mARanges; break;
                            case 1000: measRanges = MPI51XRanges.MPI51XRCDIaPuls1000mARanges; break;
                            default: errorConfigAuto = true; break;
                        }
                        break;
                    case 25:
                        gr_grLining = "(DC-)";
                        panelOrdinal = 5112;
                        LabelOrdinal = 5113;
                        switch (Idn)
                        {
                            case 10: measRanges = MPI51XRanges.MPI51XRCDIaDC10mARanges; break;
                            case 30: measRanges = MPI51XRanges.MPI51XRCDIaDC30mARanges; break;
                            case 100: measRanges = MPI51XRanges.MPI51XRCDIaDC100mARanges; break;
                            case 300: measRanges = MPI51XRanges.MPI51XRCDIaDC300mARanges; break;
                            default: errorConfigAuto = true; break;
                        }
                        break;
                }
                textWithSubs2 = new TextWithSubscripts("I", "A", gr_grLining);

                // The precedence is the same as in the positive slot: "RCD!" first, then "error",
                // then the formatted value.
                if (RCD)
                {
                    rangeResult = new NumericResultFormat("RCD!", "", 1);
                    Ia = 0;
                }
                else if (errorConfigAuto)
                {
                    rangeResult = new NumericResultFormat("error", "unknown", 0);
                    Ia = 0;
                }
                else
                {
                    rangeResult = ResultFormater.Format(measRanges, Ia);
                }
                m_XmlDocument.AddNumericResult(textWithSubs2, Ia, "mA", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, panelOrdinal);
                m_XmlDocument.AddNumericResultFlag(new TextWithSubscripts("Auto", null), auto ? "YES" : "NO", "YES", "NO", null, LabelOrdinal);
            }
        }

        /// <summary>
        /// Decodes a trip-time reply for the RCD types 6-9, 11-14, 16-19 and 21-24. It uses the
        /// same two-slot layout as the trip-current decoder: flags in data[2] and data[3], values
        /// at offsets 4 and 8. Times use a single range table for all rated currents, so Idn is not
        /// needed and there is no "error" case.
        /// </summary>
        void GenerateCellResults_MPI51X_RCD_ta(byte[] data, int resultType, ref bool RCDinitialized)
        {
            // As in the current decoder, the shared flag ensures only one "RCD" set is opened per
            // cell.
            if (!RCDinitialized)
            {
                m_XmlDocument.AddResultSet(new TextWithSubscripts("RCD", null));
                RCDinitialized = true;
            }
            if (resultType != data[0])
            {
                m_XmlDocument.AddResultSetComment(string.Format(
                    "Warning: Unexpected meter's response!"
                ));
            }
            float ta;
            bool RCD;
            bool auto;
            int SubscriptOrdinal = 0;
            int LabelOrdinal = 0;
            NumericResultFormat rangeResult;
            TextWithSubscripts textWithSubs = null;

            // The positive slot is skipped only when its value bytes are all 0xFF and flag bits 2
            // and 3 are both set.
            if (data[4] != 255 || data[5] != 255 || data[6] != 255 || data[7] != 255 || (data[2] & 12) != 12)
            {
                ta = MsbBytesToFloat(data, 4);
                RCD = (data[2] & 4) == 0;
                auto = (data[2] & 8) == 0;
                // Within each waveform group (Sin 6-9, Puls 11-14, PulsDC 16-19, DC 21-24), the
                // four types stand for 0.5, 1, 2 and 5 times I_Δn. The positive-slot ordinal is
                // 5034 + 4 × position, counting the types in that order. For example, type 12 is
                // position 5, giving 5054 and label 5055.
                switch (resultType)
                {
                    case 6:
                        textWithSubs = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Sin+)");
                        SubscriptOrdinal = 5034;
                        LabelOrdinal = 5035;
                        break;
                    case 7:
                        textWithSubs = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin+)");
                        SubscriptOrdinal = 5038;
                        LabelOrdinal = 5039;
                        break;
                    case 8:
                        textWithSubs = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin+)");
                        SubscriptOrdinal = 5042;
                        LabelOrdinal = 5043;
                        break;
                    case 9:
                        textWithSubs = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin+)");
                        SubscriptOrdinal = 5046;
                        LabelOrdinal = 5047;
                        break;
                    case 11:
                        textWithSubs = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Puls+)");
                        SubscriptOrdinal = 5050;
                        LabelOrdinal = 5051;
                        break;
                    case 12:
                        textWithSubs = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Puls+)");
                        SubscriptOrdinal = 5054;
                        LabelOrdinal = 5055;
                        break;
                    case 13:
                        textWithSubs = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Puls+)");
                        SubscriptOrdinal = 5058;
                        LabelOrdinal = 5059;
                        break;
                    case 14:
                        textWithSubs = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Puls+)");
                        SubscriptOrdinal = 5062;
                        LabelOrdinal = 5063;
                        break;
                    case 16:
                        textWithSubs = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "PulsDC+)");
                        SubscriptOrdinal = 5066;
                        LabelOrdinal = 5067;
                        break;
                    case 17:
                        textWithSubs = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PulsDC+)");
                        SubscriptOrdinal = 5070;
                        LabelOrdinal = 5071;
                        break;
                    case 18:
                        textWithSubs = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PulsDC+)");
                        SubscriptOrdinal = 5074;
                        LabelOrdinal = 5075;
                        break;
                    case 19:
                        textWithSubs = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PulsDC+)");
                        SubscriptOrdinal = 5078;
                        LabelOrdinal = 5079;
                        break;
                    case 21:
                        textWithSubs = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "DC+)");
                        SubscriptOrdinal = 5082;
                        LabelOrdinal = 5083;
                        break;
                    case 22:
                        textWithSubs = new TextWithSubscripts("t", "A", "(1xI", "Δn", "DC+)");
                        SubscriptOrdinal = 5086;
                        LabelOrdinal = 5087;
                        break;
                    case 23:
                        textWithSubs = new TextWithSubscripts("t", "A", "(2xI", "Δn", "DC+)");
                        SubscriptOrdinal = 5090;
                        LabelOrdinal = 5091;
                        break;
                    case 24:
                        textWithSubs = new TextWithSubscripts("t", "A", "(5xI", "Δn", "DC+)");
                        SubscriptOrdinal = 5094;
                        LabelOrdinal = 5095;
                        break;
                }
                // An RCD condition replaces the time with 0 and shows "RCD!". Otherwise the time
                // is formatted with the trip-time range table.
                if (RCD)
                {
                    rangeResult = new NumericResultFormat("RCD!", "", 1);
                    ta = 0;
                }
                else
                {
                    rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XRCDtaRanges, ta);
                }
                m_XmlDocument.AddNumericResult(textWithSubs, ta, "s", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, SubscriptOrdinal);
                m_XmlDocument.AddNumericResultFlag(new TextWithSubscripts("Auto", null), auto ? "YES" : "NO", "YES", "NO", null, LabelOrdinal);
            }

            // The negative slot is tested independently, so a reply may yield only one of the two
            // polarities.
            if (data[8] != 255 || data[9] != 255 || data[10] != 255 || data[11] != 255 || (data[3] & 12) != 12)
            {
                ta = MsbBytesToFloat(data, 8);
                RCD = (data[3] & 4) == 0;
                auto = (data[3] & 8) == 0;
                // The negative-slot ordinals are the positive ones plus 2. For example, type 12
                // gives 5056 and label 5057.
                switch (resultType)
                {
                    case 6:
                        textWithSubs = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Sin-)");
                        SubscriptOrdinal = 5036;
                        LabelOrdinal = 5037;
                        break;
                    case 7:
                        textWithSubs = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin-)");
                        SubscriptOrdinal = 5040;
                        LabelOrdinal = 5041;
                        break;
                    case 8:
                        textWithSubs = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin-)");
                        SubscriptOrdinal = 5044;
                        LabelOrdinal = 5045;
                        break;
                    case 9:
                        textWithSubs = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin-)");
                        SubscriptOrdinal = 5048;
                        LabelOrdinal = 5049;
                        break;
                    case 11:
                        textWithSubs = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Puls-)");
                        SubscriptOrdinal = 5052;
                        LabelOrdinal = 5053;
                        break;
                    case 12:
                        textWithSubs = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Puls-)");
                        SubscriptOrdinal = 5056;
                        LabelOrdinal = 5057;
                        break;
                    case 13:
                        textWithSubs = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Puls-)");
                        SubscriptOrdinal = 5060;
                        LabelOrdinal = 5061;
                        break;
                    case 14:
                        textWithSubs = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Puls-)");
                        SubscriptOrdinal = 5064;
                        LabelOrdinal = 5065;
                        break;
                    case 16:
                        textWithSubs = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "PulsDC-)");
                        SubscriptOrdinal = 5068;
                        LabelOrdinal = 5069;
                        break;
                    case 17:
                        textWithSubs = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PulsDC-)");
                        SubscriptOrdinal = 5072;
                        LabelOrdinal = 5073;
                        break;
                    case 18:
                        textWithSubs = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PulsDC-)");
                        SubscriptOrdinal = 5076;
                        LabelOrdinal = 5077;
                        break;
                    case 19:
                        textWithSubs = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PulsDC-)");
                        SubscriptOrdinal = 5080;
                        LabelOrdinal = 5081;
                        break;
                    case 21:
                        textWithSubs = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "DC-)");
                        SubscriptOrdinal = 5084;
                        LabelOrdinal = 5085;
                        break;
                    case 22:
                        textWithSubs = new TextWithSubscripts("t", "A", "(1xI", "Δn", "DC-)");
                        SubscriptOrdinal = 5088;
                        LabelOrdinal = 5089;
                        break;
                    case 23:
                        textWithSubs = new TextWithSubscripts("t", "A", "(2xI", "Δn", "DC-)");
                        SubscriptOrdinal = 5092;
                        LabelOrdinal = 5093;
                        break;
                    case 24:
                        textWithSubs = new TextWithSubscripts("t", "A", "(5xI", "Δn", "DC-)");
                        SubscriptOrdinal = 5096;
                        LabelOrdinal = 5097;
                        break;
                }
                // This branch follows the same rule as the positive slot. textWithSubs keeps its
                // previous value if resultType matched no case above.
                if (RCD)
                {
                    rangeResult = new NumericResultFormat("RCD!", "", 1);
                    ta = 0;
                }
                else
                {
                    rangeResult = ResultFormater.Format(MPI51XRanges.MPI51XRCDtaRanges, ta);
                }
                m_XmlDocument.AddNumericResult(textWithSubs, ta, "s", rangeResult.Value, rangeResult.Unit, rangeResult.Multiplicity, SubscriptOrdinal);
                m_XmlDocument.AddNumericResultFlag(new TextWithSubscripts("Auto", null), auto ? "YES" : "NO", "YES", "NO", null, LabelOrdinal);
            }
        }
    }
}
