/*
 * Turns one stored MPI502 memory cell into entries of a FetcherXmlDocument.
 * GenerateCellResults_MPI502 fetches the cell through the device factory's bank-and-cell fetcher
 * and reports an empty or unreadable cell as a comment. Otherwise it parses the slots into a
 * CellResultSet and writes its impedance, continuity and RCD parts in turn, each only when
 * non-null. The three impedance parts share GenerateZResults_MPI_502, which picks labels and
 * result IDs from the part's runtime type. The RCD part hands its sine and pulse shape sets to
 * GenerateRCDResults_MPI_502, which formats each shape result according to its position in the
 * array.
 */
using System;
using Telbetor.Memory.MPI502.Z;
using Telbetor.Memory.MPI502.Rcont;
using Telbetor.Memory.MPI502.RCD;
using Telbetor.Memory.Common.RCD;
using Telbetor.Memory.BankCell;

namespace Telbetor.Memory.MPI502
{
    internal class ResultsGeneratorMPI502
    {
        public static void GenerateCellResults_MPI502(int bankNumber, int cellNumber, DeviceID device, FetcherXmlDocument xmlDocument, Telbetor.Device.IDeviceFactory deviceFactory)
        {
            Telbetor.Memory.BankCell.ICellDataFetcher cellDataFetcher = (Telbetor.Memory.BankCell.ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);
            // The fetcher is asked first, so an empty cell is reported without fetching its data.
            if (cellDataFetcher.IsEmpty(bankNumber, cellNumber))
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }
            CellData cellData = cellDataFetcher.FetchCell(bankNumber, cellNumber);
            // Here a null fetch and a fetched but empty cell both produce the unexpected-response
            // warning, not "Empty cell".
            if (cellData == null || cellData.IsEmpty())
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            // The software version goes into parsing. Each part below is written only when
            // non-null, in the order ZLN_LL, ZL_PE, ZL_PE_RCD, RCONT, RCD.
            CellResultSet slots = new CellResultSet(cellData.Slots, device.SoftwareVersion);

            // ZLN_LL
            if (slots.ZLN_LL != null)
            {
                // All three impedance parts go through one method that tells them apart by runtime
                // type, so a new impedance part type would need its own branch there.
                GenerateZResults_MPI_502(slots.ZLN_LL, xmlDocument);
            }

            // ZL_PE
            if (slots.ZL_PE != null)
            {
                GenerateZResults_MPI_502(slots.ZL_PE, xmlDocument);
            }

            // ZL_PE_RCD
            if (slots.ZL_PE_RCD != null)
            {
                GenerateZResults_MPI_502(slots.ZL_PE_RCD, xmlDocument);
            }

            // RCONT
            if (slots.RCONT != null)
            {
                ResultSetMPI502RCONT rcontSet = slots.RCONT;

                //Вывод результатов Rcont
                xmlDocument.AddResultSet(new TextWithSubscripts("R(cont) ±200mA"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), rcontSet.Noise == 0 ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MPI502_RCONT_NOISE);

                // Rcont
                NumericResultFormat nrf = null;
                // R, RF and RR each follow the same sign rule. A negative reading is formatted by
                // magnitude and prefixed with "-" unless the text is "OFL" or "0.00"; a positive
                // overflow becomes "> 400Ω", while a negative overflow keeps "OFL".
                if (rcontSet.R < 0)
                {
                    nrf = ResultFormater.Format(MPI502Ranges.MPI502RcontRanges, -rcontSet.R);
                    if (nrf.Value != "OFL" && nrf.Value != "0.00")
                    {
                        nrf.Value = "-" + nrf.Value;
                    }
                }
                else
                {
                    nrf = ResultFormater.Format(MPI502Ranges.MPI502RcontRanges, rcontSet.R);
                    if (nrf.Value == "OFL")
                    {
                        nrf.Value = "> 400Ω";
                    }
                }
                // Multiplicity is fixed at 1 here and for RF and RR, and the stored raw value
                // keeps its sign.
                xmlDocument.AddNumericResult(new TextWithSubscripts("R"), rcontSet.R, "Ω", nrf.Value, nrf.Unit, 1, (int)ResultID.MPI502_RCONT_R);

                // Rcont_F
                if (rcontSet.RF < 0)
                {
                    nrf = ResultFormater.Format(MPI502Ranges.MPI502RcontRanges, -rcontSet.RF);
                    if (nrf.Value != "OFL" && nrf.Value != "0.00")
                    {
                        nrf.Value = "-" + nrf.Value;
                    }
                }
                else
                {
                    nrf = ResultFormater.Format(MPI502Ranges.MPI502RcontRanges, rcontSet.RF);
                    if (nrf.Value == "OFL")
                    {
                        nrf.Value = "> 400Ω";
                    }
                }
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "F"), rcontSet.RF, "Ω", nrf.Value, nrf.Unit, 1, (int)ResultID.MPI502_RCONT_RF);

                // Rcont_R
                if (rcontSet.RR < 0)
                {
                    nrf = ResultFormater.Format(MPI502Ranges.MPI502RcontRanges, -rcontSet.RR);
                    if (nrf.Value != "OFL" && nrf.Value != "0.00")
                    {
                        nrf.Value = "-" + nrf.Value;
                    }
                }
                else
                {
                    nrf = ResultFormater.Format(MPI502Ranges.MPI502RcontRanges, rcontSet.RR);
                    if (nrf.Value == "OFL")
                    {
                        nrf.Value = "> 400Ω";
                    }
                }
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "R"), rcontSet.RR, "Ω", nrf.Value, nrf.Unit, 1, (int)ResultID.MPI502_RCONT_RR);
            }

            // RCD
            if (slots.RCD != null)
            {
                ResultSetMPI502RCD rcd = slots.RCD;

                //Вывод результатов RCD
                xmlDocument.AddResultSet(new TextWithSubscripts("RCD"));
                // Manual mode gives "NOAUTO"; otherwise a GOOD verdict gives "GOOD" and every
                // other verdict gives "BAD".
                String RCD_Auto = rcd.AutoMode == AutoMode.MANUAL ? "NOAUTO" : rcd.Verdict == Verdict.GOOD ? "GOOD" : "BAD";
                // General purpose maps to "[ ]", selective to "[S]", and any other type to "[G]".
                String RCD_Type = rcd.RCDType == RCDType.GENERAL_PURPOSE ? "[ ]" : rcd.RCDType == RCDType.SELECTIVE ? "[S]" : "[G]";
                // UL12_5 gives 12.5 V, UL25V gives 25 V, and any other setting falls through to 50
                // V. This value is also the threshold for the Ub flag below.
                float Uf = rcd.ULVoltage == ULVoltage.UL12_5 ? 12.5f : rcd.ULVoltage == ULVoltage.UL25V ? 25f : 50f;
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Auto"), RCD_Auto, "GOOD", "BAD", "NOAUTO", (int)ResultID.MPI502_RCD_AUTORESULT);
                xmlDocument.AddLogicalResult(new TextWithSubscripts("RCD type"), RCD_Type, "[ ]", "[S]", "[G]", (int)ResultID.MPI502_RCD_RCD_TYPE);
                // The RCD kind, written as the shape type's enum name, appears only in full
                // automatic mode.
                if (rcd.AutoMode == AutoMode.AUTO_FULL)
                {
                    xmlDocument.AddLogicalResult(new TextWithSubscripts("RCD kind"), rcd.RCDShapeType.ToString(), "A", "AC", " ", (int)ResultID.MPI502_RCD_RCD_KIND);
                }
                // Idn is printed as a whole number of milliamperes; the float cast is only for the
                // raw value.
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), (float)rcd.Idn, "mA", rcd.Idn.ToString("#0"), "mA", 1, (int)ResultID.MPI502_RCD_IDN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), Uf, "V", Uf.ToString("#0"), "V", 1, (int)ResultID.MPI502_RCD_UL);
                // A negative Ub is clamped to 0 on the result object itself, before it is
                // formatted, stored and compared with UL.
                if (rcd.Ub < 0)
                {
                    rcd.Ub = 0;
                }
                NumericResultFormat nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDUbRanges, rcd.Ub);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "B"), rcd.Ub, "V", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI502_RCD_UB);
                // The comparison is strict: Ub 25 V with UL 25 V gives "NO", while Ub 25.1 V gives
                // "YES".
                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("U", "B", " > U", "L"), rcd.Ub > Uf ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MPI502_RCD_UB_GTUL);

                // The earth resistance ranges depend on the rated current Idn. An Idn outside the
                // five listed values gets the text "error" with unit "unknown" and multiplicity 0
                // instead of a formatted value.
                switch (rcd.Idn)
                {
                    case (int)RCDIdn.mA_10:
                        nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDRe10mARanges, rcd.Re);
                        break;
                    case (int)RCDIdn.mA_30:
                        nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDRe30mARanges, rcd.Re);
                        break;
                    case (int)RCDIdn.mA_100:
                        nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDRe100mARanges, rcd.Re);
                        break;
                    case (int)RCDIdn.mA_300:
                        nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDRe300mARanges, rcd.Re);
                        break;
                    case (int)RCDIdn.mA_500:
                        nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDRe500mARanges, rcd.Re);
                        break;
                    default:
                        nrf = new NumericResultFormat("error", "unknown", 0f);
                        break;
                }
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), rcd.Re, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MPI502_RCD_RE);

                // Sine results are written before pulse results, and a null shape set writes
                // nothing.
                GenerateRCDResults_MPI_502(rcd.SinusShape, RCDShapeType.SINUS, rcd.Idn, rcd.RCDType, xmlDocument);
                GenerateRCDResults_MPI_502(rcd.PulseShape, RCDShapeType.PULSE, rcd.Idn, rcd.RCDType, xmlDocument);
            }
        }



        private static void GenerateZResults_MPI_502(ResultSetMPI502Z resultSet, FetcherXmlDocument xmlDocument)
        {
            // Labels, IDs and values start out null or zero and are filled by whichever type check
            // matches; if none matches, they keep these defaults.
            TextWithSubscripts zName = null, zNameShort = null, uUName = null;
            int zNameResID = 0, zNameShortResID = 0, rShortResID = 0, xShortResID = 0, uNameResID = 0, unNameResID = 0;
            float z = 0, u = 0;

            // The checks are separate if statements rather than else-if, so each as-cast runs
            // whatever the earlier checks found.
            ResultSetMPI502ZL_N zN = resultSet as ResultSetMPI502ZL_N;
            if (zN != null)
            {
                // Line-to-line mains select the ZLL labels and IDs; every other mains type selects
                // the L-N ones.
                if (zN.Mains == MainsType.LL)
                {
                    zName = new TextWithSubscripts("Z", "L-L");
                    zNameShort = new TextWithSubscripts("Z", "L-L");
                    uUName = new TextWithSubscripts("U", "L-L");
                    zNameResID = (int)ResultID.MPI502_ZLL_ZLL;
                    zNameShortResID = (int)ResultID.MPI502_ZLL_IK;
                    rShortResID = (int)ResultID.MPI502_ZLL_R;
                    xShortResID = (int)ResultID.MPI502_ZLL_XL;
                    uNameResID = (int)ResultID.MPI502_ZLL_ULL;
                    unNameResID = (int)ResultID.MPI502_ZLL_UN;
                }
                else
                {
                    zName = new TextWithSubscripts("Z", "L-N");
                    zNameShort = new TextWithSubscripts("Z", "L-N");
                    uUName = new TextWithSubscripts("U", "L-N");
                    zNameResID = (int)ResultID.MPI502_ZLN_ZLN;
                    zNameShortResID = (int)ResultID.MPI502_ZLN_IK;
                    rShortResID = (int)ResultID.MPI502_ZLN_R;
                    xShortResID = (int)ResultID.MPI502_ZLN_XL;
                    uNameResID = (int)ResultID.MPI502_ZLN_ULN;
                    unNameResID = (int)ResultID.MPI502_ZLN_UN;
                }
                z = zN.ZL_NL_L;
                u = zN.UL_N;
            }
            ResultSetMPI502ZL_PE zPE = resultSet as ResultSetMPI502ZL_PE;
            if (zPE != null)
            {
                zName = new TextWithSubscripts("Z", "L-PE");
                zNameShort = new TextWithSubscripts("Z", "L-PE");
                uUName = new TextWithSubscripts("U", "L-PE");
                zNameResID = (int)ResultID.MPI502_ZLPE_ZLPE;
                zNameShortResID = (int)ResultID.MPI502_ZLPE_IK;
                rShortResID = (int)ResultID.MPI502_ZLPE_R;
                xShortResID = (int)ResultID.MPI502_ZLPE_XL;
                uNameResID = (int)ResultID.MPI502_ZLPE_ULPE;
                unNameResID = (int)ResultID.MPI502_ZLPE_UN;
                z = zPE.ZL_PE;
                u = zPE.UL_PE;
            }
            ResultSetMPI502ZL_PERCD zRCD = resultSet as ResultSetMPI502ZL_PERCD;
            if (zRCD != null)
            {
                // Only the heading carries the "(RCD)" suffix. The short Z label matches the plain
                // L-PE part, while the IDs come from the ZLPERCD group.
                zName = new TextWithSubscripts("Z", "L-PE", "(RCD)");
                zNameShort = new TextWithSubscripts("Z", "L-PE");
                uUName = new TextWithSubscripts("U", "L-PE");
                zNameResID = (int)ResultID.MPI502_ZLPERCD_ZLPE;
                zNameShortResID = (int)ResultID.MPI502_ZLPERCD_IK;
                rShortResID = (int)ResultID.MPI502_ZLPERCD_R;
                xShortResID = (int)ResultID.MPI502_ZLPERCD_XL;
                uNameResID = (int)ResultID.MPI502_ZLPERCD_ULPE;
                unNameResID = (int)ResultID.MPI502_ZLPERCD_UN;
                z = zRCD.ZL_PE;
                u = zRCD.UL_PE;
            }

            //Вывод результатов ZLN_LL, ZL_PE, ZL_PE_RCD
            xmlDocument.AddResultSet(zName);
            // Only the RCD impedance variant gets a noise entry.
            if (zRCD != null)
            {
                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), zRCD.Noise == 0 ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MPI502_ZLPERCD_NOISE);
            }
            NumericResultFormat nrf = ResultFormater.Format(MPI502Ranges.MPI502ZsReRanges, z);
            xmlDocument.AddNumericResult(zNameShort, z, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, zNameResID);
            // A missing short-circuit current, resistance or reactance is written as "----" with
            // value 0 and multiplicity 1, so each of these IDs is written on both paths.
            if (resultSet.Ik != null)
            {
                nrf = ResultFormater.Format(MPI502Ranges.MPI502IkRanges, resultSet.Ik.Value);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), resultSet.Ik.Value, "A", nrf.Value, nrf.Unit, nrf.Multiplicity, zNameShortResID);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), 0, "A", "----", "", 1, zNameShortResID);
            }

            // Rated voltage is printed with plain ToString and unit V when the mains type is
            // recognised; STRANGE mains give "----" with no unit.
            if (resultSet.Mains != MainsType.STRANGE)
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), resultSet.UN, "V", resultSet.UN.ToString(), "V", 1, unNameResID);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), 0, "V", "----", "", 1, unNameResID);
            }
            // Measured voltage uses the voltage ranges, while R and X below share one range table.
            nrf = ResultFormater.Format(MPI502Ranges.MPI502VoltageRanges, u);
            xmlDocument.AddNumericResult(uUName, u, "V", nrf.Value, nrf.Unit, nrf.Multiplicity, uNameResID);
            if (resultSet.R != null)
            {
                nrf = ResultFormater.Format(MPI502Ranges.MPI502RsXsRanges, resultSet.R.Value);
                xmlDocument.AddNumericResult(new TextWithSubscripts("R"), resultSet.R.Value, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, rShortResID);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("R"), 0, "Ω", "----", "", 1, rShortResID);
            }
            if (resultSet.X != null)
            {
                nrf = ResultFormater.Format(MPI502Ranges.MPI502RsXsRanges, resultSet.X.Value);
                xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), resultSet.X.Value, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, xShortResID);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), 0, "Ω", "----", "", 1, xShortResID);
            }
        }
        /// <summary>
        /// Writes each non-null entry of a shape set under its own heading, skipping null entries.
        /// The entry's index picks the formatting: 0–7 as times in seconds using tables chosen by
        /// RCD type and multiplier, 8–9 as currents in amperes using tables chosen by shape and
        /// Idn, and 10 and above as times in seconds.
        /// </summary>
        private static void GenerateRCDResults_MPI_502(RCDShapeSetMPI502 shapeSet, RCDShapeType shape, uint Idn, RCDType rCDType, FetcherXmlDocument xmlDocument)
        {
            if (shapeSet != null)
            {
                for (int i = 0; i < shapeSet.ShapeResults.Length; i++)
                {
                    if (shapeSet.ShapeResults[i] != null)
                    {
                        RCDShapeResult res = shapeSet.ShapeResults[i];
                        //Вывод результатов RCD result set
                        xmlDocument.AddResultSet(res.Name);

                        NumericResultFormat nrf = null;
                        float rr = res.Result;
                        // When the RCD did not switch off at any multiplier other than x0.5, the
                        // entry is written as "RCD!" with value 0 instead of a formatted time.
                        if (!res.RCDSwitchedOff && res.Multiplier != RCDCurrentMultiplier.x05)
                        {
                            nrf = new NumericResultFormat("RCD!", "", 1f);
                            rr = 0f;
                            xmlDocument.AddNumericResult(res.Name, rr, "s", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)res.ID);
                        }
                        else
                        {
                            NumericResultRangeFormat[] Ranges;
                            if (i < 8)
                            {
                                switch (rCDType)
                                {
                                    case RCDType.GENERAL_PURPOSE:
                                    // The default label shares the general-purpose branch, so any
                                    // type other than SELECTIVE uses the general tables.
                                    // Multipliers x0.5 and x1 share one table in both branches.
                                    default:
                                        switch (res.Multiplier)
                                        {
                                            case RCDCurrentMultiplier.x05:
                                            case RCDCurrentMultiplier.x1:
                                                nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaGeneralShort_x05_x1_Ranges, rr);
                                                break;
                                            case RCDCurrentMultiplier.x2:
                                                nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaGeneralShort_x2_Ranges, rr);
                                                break;
                                            case RCDCurrentMultiplier.x5:
                                                nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaGeneralShort_x5_Ranges, rr);
                                                break;
                                        }
                                        break;
                                    case RCDType.SELECTIVE:
                                        switch (res.Multiplier)
                                        {
                                            case RCDCurrentMultiplier.x05:
                                            case RCDCurrentMultiplier.x1:
                                                nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaSelective_x05_x1_Ranges, rr);
                                                break;
                                            case RCDCurrentMultiplier.x2:
                                                nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaSelective_x2_Ranges, rr);
                                                break;
                                            case RCDCurrentMultiplier.x5:
                                                nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaSelective_x5_Ranges, rr);
                                                break;
                                        }
                                        break;
                                }
                                // At x0.5 a switched-off RCD is marked by appending "!" to the
                                // formatted time.
                                if (res.Multiplier == RCDCurrentMultiplier.x05 && res.RCDSwitchedOff == true)
                                {
                                    xmlDocument.AddNumericResult(res.Name, rr, "s", nrf.Value + "!", nrf.Unit, nrf.Multiplicity, (int)res.ID);
                                }
                                else
                                {
                                    xmlDocument.AddNumericResult(res.Name, rr, "s", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)res.ID);
                                }
                            }
                            // in, Ein
                            else if (i < 10)
                            {
                                // The current table is chosen by shape and Idn together, for
                                // example sine at 30 mA picks MPI502RCDIaSin30mARanges.
                                Ranges = null;
                                switch (shape)
                                {
                                    case RCDShapeType.SINUS:
                                        switch (Idn)
                                        {
                                            case (int)RCDIdn.mA_10:
                                                Ranges = MPI502Ranges.MPI502RCDIaSin10mARanges;
                                                break;
                                            case (int)RCDIdn.mA_30:
                                                Ranges = MPI502Ranges.MPI502RCDIaSin30mARanges;
                                                break;
                                            case (int)RCDIdn.mA_100:
                                                Ranges = MPI502Ranges.MPI502RCDIaSin100mARanges;
                                                break;
                                            case (int)RCDIdn.mA_300:
                                                Ranges = MPI502Ranges.MPI502RCDIaSin300mARanges;
                                                break;
                                            case (int)RCDIdn.mA_500:
                                                Ranges = MPI502Ranges.MPI502RCDIaSin500mARanges;
                                                break;
                                        }
                                        break;
                                    case RCDShapeType.PULSE:
                                        switch (Idn)
                                        {
                                            case (int)RCDIdn.mA_10:
                                                Ranges = MPI502Ranges.MPI502RCDIaPuls10mARanges;
                                                break;
                                            case (int)RCDIdn.mA_30:
                                                Ranges = MPI502Ranges.MPI502RCDIaPuls30mARanges;
                                                break;
                                            case (int)RCDIdn.mA_100:
                                                Ranges = MPI502Ranges.MPI502RCDIaPuls100mARanges;
                                                break;
                                            case (int)RCDIdn.mA_300:
                                                Ranges = MPI502Ranges.MPI502RCDIaPuls300mARanges;
                                                break;
                                        }
                                        break;
                                }
                                nrf = ResultFormater.Format(Ranges, rr);
                                xmlDocument.AddNumericResult(res.Name, rr, "A", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)res.ID);

                            }
                            else
                            {
                                // Entries from index 10 up are formatted as times with the
                                // selective x0.5/x1 table, whatever the RCD type or multiplier.
                                nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaSelective_x05_x1_Ranges, rr);
                                xmlDocument.AddNumericResult(res.Name, rr, "s", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)res.ID);
                            }
                        }
                    }
                }
            }
        }
    }
}
