/*
 * Turns one fetched memory cell of an MPI520 meter into entries of the fetcher XML document. It
 * checks and fetches the cell through the banks-and-cells fetcher and parses the slots into a
 * ResultSetMPI520. It then writes each present result set in a fixed order: RCONT, RE, RISO, RCD,
 * then the three Z sets. The first four are written here as a result-set header followed by
 * logical, numeric and time results tagged with ResultID values, with range tables, overflow texts
 * and sign handling chosen per measurement. The Z sets go to the inherited helper.
 */
using Telbetor.Device;
using Telbetor.Language;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.Fullwypas.MPI52X.RCD;
using Telbetor.Memory.Fullwypas.MPI52X.Z;

namespace Telbetor.Memory.Fullwypas.MPI520
{
    using MPI52X = Telbetor.Memory.Fullwypas.MPI52X;

    /// <summary>
    /// Extends the shared MPI52X generator and reuses its RCD-shape and Z helpers for the parts
    /// common to that family.
    /// </summary>
    internal class ResultsGeneratorMPI520 : MPI52X.ResultsGeneratorMPI52X
    {
        public static CellData cellData;
        /// <summary>
        /// Writes either a single comment (for an empty cell or an unexpected reply) or the cell's
        /// results. The order of the blocks below decides the order of entries in the document.
        /// </summary>
        public static void GenerateCellResults_MPI520(int bankNumber, int cellNumber, int cellsToFetchCount,
            DeviceID device, FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory)
        {
            // The factory's banks-and-cells fetcher is cast to the Fullwypas type, so any other
            // fetcher type makes the cast throw.
            CellFetcherFullwypas fetcher = (CellFetcherFullwypas)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);

            // For more than 100 cells the fetcher switches to whole-file reading. The flag is
            // assigned on each call, so a request of 100 cells or fewer sets it back to false.
            fetcher.IsGettingWholeFile = cellsToFetchCount > 100;
            // An empty cell is reported as a comment, and nothing else is added for it.
            if (fetcher.IsEmpty(bankNumber, cellNumber))
            {
                xmlDocument.AddCellComment(LoggerPhrases.EmptyCell);
                return;
            }
            CellData cd = fetcher.FetchCell(bankNumber, cellNumber);
            // A null or empty fetch result after the emptiness check is treated as an unexpected
            // reply, and only a warning comment is written.
            if (cd == null || cd.IsEmpty())
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }
            NumericResultFormat nrf;
            // The device's software version is handed to every slot parser.
            ResultSetMPI520 rs = new ResultSetMPI520(cd.Slots, device.SoftwareVersion);

            // The RCONT block writes a noise flag, then R, RF and RR, all formatted with the same
            // range table and the same sign rule.
            if (rs.RCONT != null)
            {
                MPI52X.Rcont.ResultSetMPI52XRCONT rcont = rs.RCONT;
                xmlDocument.AddResultSet(new TextWithSubscripts(LoggerPhrases.ML_Rcont, null));
                xmlDocument.AddLogicalResult(new TextWithSubscripts(LoggerPhrases.ML_NOISE, null),
                    (rcont.Noise == MPI52X.NoiseMPI52X.DETECTED) ? LoggerPhrases.ML_YES : LoggerPhrases.ML_NO,
                    LoggerPhrases.ML_YES, LoggerPhrases.ML_NO, null, (int)ResultID.MPI520_RCONT_NOISE);
                // A negative value is formatted by its magnitude and then given a minus sign,
                // except when the text is the overflow marker or "0.00". So a small negative that
                // formats as "0.00" shows no sign, and a negative overflow stays the plain marker.
                if (rcont.R < 0)
                {
                    nrf = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, -rcont.R);
                    if (nrf.Value != LoggerPhrases.OFL && nrf.Value != "0.00")
                        nrf.Value = "-" + nrf.Value;
                }
                else
                {
                    // For a non-negative value, only an overflow is rewritten, to the fixed ">
                    // 400Ω" text.
                    nrf = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, rcont.R);
                    if (nrf.Value == LoggerPhrases.OFL)
                        nrf.Value = "> 400Ω";
                }
                // The raw signed number is stored while the text carries the sign. Multiplicity is
                // passed as 1 instead of being taken from the format.
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", null), rcont.R, "Ω", nrf.Value, nrf.Unit, 1, (int)ResultID.MPI520_RCONT_R);
                if (rcont.RF < 0)
                {
                    nrf = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, -rcont.RF);
                    if (nrf.Value != LoggerPhrases.OFL && nrf.Value != "0.00")
                        nrf.Value = "-" + nrf.Value;
                }
                else
                {
                    nrf = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, rcont.RF);
                    if (nrf.Value == LoggerPhrases.OFL)
                        nrf.Value = "> 400Ω";
                }
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "F"), rcont.RF, "Ω", nrf.Value, nrf.Unit, 1, (int)ResultID.MPI520_RCONT_RF);
                if (rcont.RR < 0)
                {
                    nrf = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, -rcont.RR);
                    if (nrf.Value != LoggerPhrases.OFL && nrf.Value != "0.00")
                        nrf.Value = "-" + nrf.Value;
                }
                else
                {
                    nrf = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, rcont.RR);
                    if (nrf.Value == LoggerPhrases.OFL)
                        nrf.Value = "> 400Ω";
                }
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "R"), rcont.RR, "Ω", nrf.Value, nrf.Unit, 1, (int)ResultID.MPI520_RCONT_RR);
                if (rcont.TimeStamp > 0)
                    xmlDocument.AddTimeResult(new TextWithSubscripts(LoggerPhrases.ML_TIMESTAMP, null), rcont.TimeStamp.ToString(), LoggerPhrases.U_s, (int)ResultID.MPI520_RCONT_MEASUREMENT_TIME_STAMP);
            }

            if (rs.RE != null)
            {
                MPI52X.RE.ResultSetMPI52XRE re = rs.RE;
                xmlDocument.AddResultSet(new TextWithSubscripts("R", "E"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts(LoggerPhrases.ML_NOISE, null),
                    (re.Noise == MPI52X.NoiseMPI52X.DETECTED) ? LoggerPhrases.ML_YES : LoggerPhrases.ML_NO,
                    LoggerPhrases.ML_YES, LoggerPhrases.ML_NO, null, (int)ResultID.MPI520_RE_NOISE);
                // Limit and noise are yes/no flags: only the DETECTED enum value reads yes, and
                // any other value reads no.
                xmlDocument.AddLogicalResult(new TextWithSubscripts(LoggerPhrases.ML_LIMIT, null),
                    (re.Limit == MPI52X.LimitMPI52X.DETECTED) ? LoggerPhrases.ML_YES : LoggerPhrases.ML_NO,
                    LoggerPhrases.ML_YES, LoggerPhrases.ML_NO, null, (int)ResultID.MPI520_RE_LIMIT);
                // A negative RE is clamped to 0 in the result set itself before formatting, so
                // both the stored number and the text read 0.
                if (re.Re < 0) re.Re = 0;
                nrf = ResultFormater.Format(MPI520Ranges.MPI520Re3pRanges, re.Re);
                xmlDocument.AddNumericResult(new TextWithSubscripts("RE", null), re.Re, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI520_RE_RE);
                // RH and RS share one range table, separate from the one used for RE.
                nrf = ResultFormater.Format(MPI520Ranges.MPI520RHRSRanges, re.Rh);
                xmlDocument.AddNumericResult(new TextWithSubscripts("RH", null), re.Rh, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI520_RE_RH);
                nrf = ResultFormater.Format(MPI520Ranges.MPI520RHRSRanges, re.Rs);
                xmlDocument.AddNumericResult(new TextWithSubscripts("RS", null), re.Rs, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI520_RE_RS);
                // δ is written as a whole percent, with no range table.
                xmlDocument.AddNumericResult(new TextWithSubscripts("δ", null), re.Delta, "%", re.Delta.ToString("#0"), "%", 1, (int)ResultID.MPI520_RE_DELTA);
                // The probe voltage is stored as an enum: V25 gives 25, and any other value gives
                // 50.
                float uprobe = ((re.UP == MPI52X.UpMPI52X.V25) ? 25 : 50);
                nrf = ResultFormater.Format(MPI520Ranges.MPI520NoiseVoltage, uprobe);
                // The derived 25 or 50 is stored as the number and formatted with the same
                // noise-voltage table as UN.
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "P"), uprobe, LoggerPhrases.U_V, nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI520_RE_UP);
                nrf = ResultFormater.Format(MPI520Ranges.MPI520NoiseVoltage, re.UN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "N"), re.UN, LoggerPhrases.U_V, nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI520_RE_UN);
                nrf = ResultFormater.Format(MPI520Ranges.MPI520Frequency, re.FN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("f", "N"), re.FN, LoggerPhrases.U_Hz, nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI520_RE_FN);
                if (re.TimeStamp > 0)
                    xmlDocument.AddTimeResult(new TextWithSubscripts(LoggerPhrases.ML_TIMESTAMP, null), re.TimeStamp.ToString(), LoggerPhrases.U_s, (int)ResultID.MPI520_RE_MEASUREMENT_TIME_STAMP);
            }

            if (rs.RISO != null)
            {
                MPI520.Riso.ResultSetMPI520Riso riso = rs.RISO;
                NumericResultRangeFormat[] ranges = null;
                string ROverflowMsg = string.Empty;
                // The range table and overflow text depend on the test voltage Up. 50 and 250 use
                // the 250 V table, 100 and 500 use the 500 V table, and 1000 uses its own; each
                // voltage gets its own overflow phrase. Any other Up leaves the table null and the
                // overflow text empty.
                if (riso.Up == 50.0)
                {
                    ranges = MPI520Ranges.MPI520Riso250VRanges;
                    ROverflowMsg = LoggerPhrases.MPI520_250MOhm;
                }
                else if (riso.Up == 100.0)
                {
                    ranges = MPI520Ranges.MPI520Riso500VRanges;
                    ROverflowMsg = LoggerPhrases.MPI520_500MOhm;
                }
                else if (riso.Up == 250.0)
                {
                    ranges = MPI520Ranges.MPI520Riso250VRanges;
                    ROverflowMsg = LoggerPhrases.MPI520_1000MOhm;
                }
                else if (riso.Up == 500.0)
                {
                    ranges = MPI520Ranges.MPI520Riso500VRanges;
                    ROverflowMsg = LoggerPhrases.MPI520_1999MOhm;
                }
                else if (riso.Up == 1000.0)
                {
                    ranges = MPI520Ranges.MPI520Riso1000VRanges;
                    ROverflowMsg = LoggerPhrases.MPI520_3GOhm;
                }
                else
                    ranges = null;

                // The cable type decides which pairs are listed and in what order: one pair for
                // 2-wire, three for Unishuko and 3-wire, six for 4-wire and ten for 5-wire. Any
                // other cable value writes no Riso results at all.
                switch (riso.Cable)
                {
                    case MPI520.Riso.RisoWiresMPI520.WIRE_2WIRE:
                        GenerateRISOResults_MPI_520(new Telbetor.Memory.Fullwypas.MPI520.Riso.RisoWiresPairMPI520[] { riso.Cable2Wires.Pair }, riso.Cable, ranges, ROverflowMsg, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                    case MPI520.Riso.RisoWiresMPI520.UNISHUKO:
                        GenerateRISOResults_MPI_520(new MPI520.Riso.RisoWiresPairMPI520[] { riso.CableUnishuko.L_N, riso.CableUnishuko.L_PE, riso.CableUnishuko.N_PE }, riso.Cable, ranges, ROverflowMsg, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                    case MPI520.Riso.RisoWiresMPI520.ISO1000_3WIRE:
                        GenerateRISOResults_MPI_520(new MPI520.Riso.RisoWiresPairMPI520[] { riso.Cable3Wires.L1_N, riso.Cable3Wires.L1_PE, riso.Cable3Wires.N_PE }, riso.Cable, ranges, ROverflowMsg, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                    case MPI520.Riso.RisoWiresMPI520.ISO1000_4WIRE:
                        GenerateRISOResults_MPI_520(new MPI520.Riso.RisoWiresPairMPI520[]
						{
							riso.Cable4Wires.L1_L2, riso.Cable4Wires.L1_L3,
							riso.Cable4Wires.L1_N, riso.Cable4Wires.L2_L3,
							riso.Cable4Wires.L2_N, riso.Cable4Wires.L3_N
						}, riso.Cable, ranges, ROverflowMsg, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                    case MPI520.Riso.RisoWiresMPI520.ISO1000_5WIRE:
                        GenerateRISOResults_MPI_520(new MPI520.Riso.RisoWiresPairMPI520[]
						{
							riso.Cable5Wires.L1_L2, riso.Cable5Wires.L1_L3,
							riso.Cable5Wires.L1_N, riso.Cable5Wires.L1_PE,
							riso.Cable5Wires.L2_L3, riso.Cable5Wires.L2_N,
							riso.Cable5Wires.L2_PE, riso.Cable5Wires.L3_N,
							riso.Cable5Wires.L3_PE, riso.Cable5Wires.N_PE
						}, riso.Cable, ranges, ROverflowMsg, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                }
            }

            if (rs.RCD != null)
            {
                MPI52X.RCD.ResultSetMPI52XRCD rcd = rs.RCD;
                xmlDocument.AddResultSet(new TextWithSubscripts(LoggerPhrases.ML_RCD, null));
                // Verdict is read only when Auto is set; otherwise the no-auto text is written.
                string auto = (rcd.Auto) ? ((rcd.Verdict.Value == VerdictMPI52X.GOOD) ? LoggerPhrases.ML_GOOD : LoggerPhrases.ML_BAD) : LoggerPhrases.ML_NOAUTO;
                // The RCD type maps general purpose to "[ ]" and selective to "[S]"; any other
                // value falls through to "[G]".
                string RCDType = (rcd.RCDType == RCDTypeMPI52X.GENERAL_PURPOSE) ? "[ ]" : ((rcd.RCDType == RCDTypeMPI52X.SELECTIVE) ? "[S]" : "[G]");
                // UL is UL12_5 → 12.5 V, UL25V → 25 V, and any other value → 50 V. It is used
                // below for the UB > UL flag.
                float ul = (rcd.ULVoltage == ULVoltageMPI52X.UL12_5) ? 12.5f : ((rcd.ULVoltage == ULVoltageMPI52X.UL25V) ? 25 : 50);
                xmlDocument.AddLogicalResult(new TextWithSubscripts(LoggerPhrases.ML_Auto, null), auto, LoggerPhrases.ML_GOOD, LoggerPhrases.ML_BAD, LoggerPhrases.ML_NOAUTO, (int)ResultID.MPI520_RCD_AUTORESULT);
                xmlDocument.AddLogicalResult(new TextWithSubscripts(LoggerPhrases.ML_RCDType, null), RCDType, "[ ]", "[S]", "[G]", (int)ResultID.MPI520_RCD_RCD_TYPE);
                // IΔn and UL are written as whole numbers with fixed units and multiplicity 1,
                // bypassing the range tables.
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), rcd.Idn, "mA", rcd.Idn.ToString("#0"), "mA", 1, (int)ResultID.MPI520_RCD_IDN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), ul, LoggerPhrases.U_V, ul.ToString("#0"), LoggerPhrases.U_V, 1, (int)ResultID.MPI520_RCD_UL);
                // A negative UB is clamped to 0 in the result set before both formatting and the
                // UB > UL comparison, so a negative reading never sets the flag.
                if (rcd.Ub < 0) rcd.Ub = 0;
                nrf = ResultFormater.Format(MPI520Ranges.MPI520RCDUbRanges, rcd.Ub);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "B"), rcd.Ub, LoggerPhrases.U_V, nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI520_RCD_UB);
                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("U", "B", " > U", "L"), (rcd.Ub > ul) ? LoggerPhrases.ML_YES : LoggerPhrases.ML_NO, LoggerPhrases.ML_YES, LoggerPhrases.ML_NO, null, (int)ResultID.MPI520_RCD_UB_GTUL);
                // The RE range table is chosen by IΔn in mA. A value other than the six listed
                // writes "error" with the unit "unknown".
                switch (rcd.Idn)
                {
                    case 10:
                        nrf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe10mARanges, rcd.Re);
                        break;
                    case 30:
                        nrf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe30mARanges, rcd.Re);
                        break;
                    case 100:
                        nrf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe100mARanges, rcd.Re);
                        break;
                    case 300:
                        nrf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe300mARanges, rcd.Re);
                        break;
                    case 500:
                        nrf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe500mARanges, rcd.Re);
                        break;
                    case 1000:
                        nrf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe1000mARanges, rcd.Re);
                        break;
                    default:
                        nrf = new NumericResultFormat("error", "unknown", 0.0f);
                        break;
                }
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), rcd.Re, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI520_RCD_RE);
                nrf = ResultFormater.Format(MPI520Ranges.MPI520VoltageRanges, rcd.Ulpe);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L-PE"), rcd.Ulpe, LoggerPhrases.U_V, nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI520_RCD_ULPE);
                // Each waveform's results go through the shared MPI52X helper, in this order:
                // sine, pulse, pulse DC, DC.
                GenerateRCDResults_MPI_52X(rcd.SinusShape, Common.RCD.RCDShapeType.SINUS, rcd.Idn, rcd.RCDType, xmlDocument);
                GenerateRCDResults_MPI_52X(rcd.PulseShape, Common.RCD.RCDShapeType.PULSE, rcd.Idn, rcd.RCDType, xmlDocument);
                GenerateRCDResults_MPI_52X(rcd.PulseDCShape, Common.RCD.RCDShapeType.PULSE_DC, rcd.Idn, rcd.RCDType, xmlDocument);
                GenerateRCDResults_MPI_52X(rcd.DCShape, Common.RCD.RCDShapeType.DC, rcd.Idn, rcd.RCDType, xmlDocument);
                if (rcd.TimeStamp > 0)
                    xmlDocument.AddTimeResult(new TextWithSubscripts(LoggerPhrases.ML_TIMESTAMP, null), rcd.TimeStamp.ToString(), LoggerPhrases.U_s, (int)ResultID.MPI520_RCD_MEASUREMENT_TIME_STAMP);
            }

            // The three Z sets come last, each written only when its slot was filled.
            if (rs.ZLN_LL != null)
            {
                GenerateZResults_MPI_52X(rs.ZLN_LL, xmlDocument);
            }

            if (rs.ZL_PE != null)
            {
                GenerateZResults_MPI_52X(rs.ZL_PE, xmlDocument);
            }
            if (rs.ZL_PE_RCD != null)
            {
                GenerateZResults_MPI_52X(rs.ZL_PE_RCD, xmlDocument);
            }
        }
        /// <summary>
        /// Writes one result set per wire pair; all pairs share the test voltage, cable text, range
        /// table, overflow text and timestamp. IDs come from each pair's BaseID: for base B, Riso
        /// is B, Uiso is B+1, limit B+3, noise B+4, noise type B+5 and cable type B+6. The Up,
        /// last-wire and timestamp entries use fixed IDs, so they repeat with the same ID once per
        /// pair.
        /// </summary>
        private static void GenerateRISOResults_MPI_520(MPI520.Riso.RisoWiresPairMPI520[] pairs, MPI520.Riso.RisoWiresMPI520 cable, NumericResultRangeFormat[] ranges, string ROverflowMsg, float Up, long timeStamp, FetcherXmlDocument xmlDocument)
        {
            // Stays empty for a cable value not listed, though the caller passes only the five
            // listed values.
            string cableText = "";
            switch (cable)
            {
                case MPI520.Riso.RisoWiresMPI520.WIRE_2WIRE:
                    cableText = LoggerPhrases.T_2wire;
                    break;
                case MPI520.Riso.RisoWiresMPI520.UNISHUKO:
                    cableText = LoggerPhrases.T_Unishuko;
                    break;
                case MPI520.Riso.RisoWiresMPI520.ISO1000_3WIRE:
                    cableText = LoggerPhrases.T_3wire_Auto;
                    break;
                case MPI520.Riso.RisoWiresMPI520.ISO1000_4WIRE:
                    cableText = LoggerPhrases.T_4wire_Auto;
                    break;
                case MPI520.Riso.RisoWiresMPI520.ISO1000_5WIRE:
                    cableText = LoggerPhrases.T_5wire_Auto;
                    break;
            }
            foreach (MPI520.Riso.RisoWiresPairMPI520 riso in pairs)
            {
                // Each pair opens its own result set under its full pair name, so the entries that
                // follow belong to that pair.
                xmlDocument.AddResultSet(riso.PairFullName);
                xmlDocument.AddLogicalResult(new TextWithSubscripts(LoggerPhrases.ML_LIMITI, null), (riso.Limit == MPI52X.LimitMPI52X.DETECTED) ? LoggerPhrases.ML_YES : LoggerPhrases.ML_NO, LoggerPhrases.ML_YES, LoggerPhrases.ML_NO, null, (int)riso.BaseID + 3);
                xmlDocument.AddLogicalResult(new TextWithSubscripts(LoggerPhrases.ML_NOISE, null), (riso.Noise == MPI52X.NoiseMPI52X.DETECTED) ? LoggerPhrases.ML_YES : LoggerPhrases.ML_NO, LoggerPhrases.ML_YES, LoggerPhrases.ML_NO, null, (int)riso.BaseID + 4);
                // The AC/DC entry is added only when the pair carries a noise type.
                if (riso.NoiseType != null)
                {
                    xmlDocument.AddLogicalResult(new TextWithSubscripts(LoggerPhrases.ML_ACDC, null), (riso.NoiseType.Value == MPI52X.NoiseVoltageTypeMPI52X.DC) ? LoggerPhrases.DC : LoggerPhrases.AC, null, null, null, (int)riso.BaseID + 5);
                }
                if (cable != MPI520.Riso.RisoWiresMPI520.WIRE_2WIRE) // nie dodawaj dla 2 żył (tutaj nie mamy pełnej informacji, i to pole ma wartość BRAK)
                {
                    xmlDocument.AddLogicalResult(new TextWithSubscripts(LoggerPhrases.ML_CableType, null), cableText, null, null, null, (int)riso.BaseID + 6);
                }
                else if (cable == MPI520.Riso.RisoWiresMPI520.WIRE_2WIRE) // ostatnia żyła dodaj tylko dla rejestrów 2 żył
                {
                    // For two-wire records the last-wire flag is always written as no.
                    xmlDocument.AddLogicalResult(new TextWithSubscripts(LoggerPhrases.ML_LastWire, null), LoggerPhrases.ML_NO, LoggerPhrases.ML_YES, LoggerPhrases.ML_NO, null, (int)ResultID.MPI520_RISO_LASTWIRE);
                }
                // An overflow is replaced by the voltage-specific text chosen by the caller; at Up
                // 1000, for example, that is LoggerPhrases.MPI520_3GOhm. If Up matched no table,
                // an overflow becomes an empty string.
                NumericResultFormat nrf = ResultFormater.Format(ranges, riso.Riso);
                if (nrf.Value == LoggerPhrases.OFL)
                    nrf.Value = ROverflowMsg;
                xmlDocument.AddNumericResult(riso.PairName, riso.Riso, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)riso.BaseID);
                nrf = ResultFormater.Format(MPI520Ranges.MPI520RisoUisoRanges, riso.Uiso);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), riso.Uiso, LoggerPhrases.U_V, nrf.Value, nrf.Unit, nrf.Multiplicity, (int)riso.BaseID + 1);
                // Up is written as whole volts with multiplicity 1, so 500 shows as "500".
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "P"), Up, LoggerPhrases.U_V, Up.ToString("#0"), "V", 1, (int)ResultID.MPI520_RISO_UN);
                if (timeStamp > 0)
                {
                    // Two-wire records use the Riso timestamp ID, and every auto-ISO cable uses
                    // the auto-ISO one.
                    int timeStampID = (cable == MPI520.Riso.RisoWiresMPI520.WIRE_2WIRE) ? (int)ResultID.MPI520_RISO_MEASUREMENT_TIME_STAMP :
                                          (int)ResultID.MPI520_AUTOISO_MEASUREMENT_TIME_STAMP;
                    xmlDocument.AddTimeResult(new TextWithSubscripts(LoggerPhrases.ML_TIMESTAMP, null), timeStamp.ToString(), LoggerPhrases.U_s, timeStampID);
                }
            }
        }
    }
}
