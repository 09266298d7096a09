/*
 * Turns one MPI505 memory cell into entries of a FetcherXmlDocument. The entry method fetches the
 * cell through the factory's bank-and-cell fetcher. For an empty or unreadable cell it writes a
 * comment and stops; otherwise it parses the slots into a CellResultSet and hands each measurement
 * present to its own generator. Each generator opens a titled result set, then adds logical and
 * numeric results, formatting values with ResultFormater and a range table, and tags each entry
 * with a fixed integer insert position. The RCD generator also walks the sinus and pulse shape
 * sets through GenerateRCDResults_MPI_505.
 */
using System;
using Telbetor.Device;
using Telbetor.Device.MPI51X;
using Telbetor.Memory;
using Telbetor.Memory.ResultsXmlModel;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.BankCell.ResultsXmlModel;
using Telbetor.Memory.Common;
using Telbetor.Memory.Common.RCD;
using Telbetor.Memory.MPI505.Z;
using Telbetor.Memory.MPI505.Rcont;
using Telbetor.Memory.MPI505.Riso;
using Telbetor.Memory.MPI505.RCD;
using Telbetor.Memory.MPI502;

namespace Telbetor.Memory.MPI505 {
    internal class ResultsGeneratorMPI505 {
        
        public static void GenerateCellResults_MPI505(int bankNumber, int cellNumber, DeviceID deviceID, FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory) {

            // get cells data
            ICellDataFetcher dataFetcher = (ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);
            // Emptiness is checked twice: by the fetcher before reading, and again on the fetched
            // data below.
            if(dataFetcher.IsEmpty(bankNumber, cellNumber)) {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }
            CellData cellData = dataFetcher.FetchCell(bankNumber, cellNumber);
            
            // A null cell means the meter's reply could not be turned into cell data, so a warning
            // comment stands in for results.
            if(cellData == null) {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }
            
            if(cellData.IsEmpty()) {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }
            
            // generate results
            CellResultSet resultSet = new CellResultSet(cellData.Slots, deviceID.SoftwareVersion);
            
            // These checks fix the order of result sets in the document: Z L-N or L-L, Z L-PE, Z
            // L-PE RCD, continuity, insulation, then RCD. Only the measurements present in the
            // cell's slots are written.
            if(resultSet.ZLN_LL != null) { GenerateCellResults_MPI505_Z(resultSet.ZLN_LL, xmlDocument); }
            if(resultSet.ZL_PE != null) { GenerateCellResults_MPI505_Z(resultSet.ZL_PE, xmlDocument); }
            if(resultSet.ZL_PE_RCD != null) { GenerateCellResults_MPI505_Z(resultSet.ZL_PE_RCD, xmlDocument); }
            if(resultSet.RCONT != null) { GenerateCellResults_MPI505_Rcont(resultSet.RCONT, xmlDocument); }
            if(resultSet.RISO != null) { GenerateCellResults_MPI505_Riso(resultSet.RISO, xmlDocument); }
            if(resultSet.RCD != null) { GenerateCellResults_MPI505_RCD(resultSet.RCD, xmlDocument); }
        }

        public static void GenerateCellResults_MPI505_Z(ResultSetMPI505Z r, FetcherXmlDocument xmlDocument) {

            // Insert positions come in blocks of six per variant: L-N uses 12000–12005, L-L
            // 12006–12011, L-PE 12012–12017 and L-PE RCD 12018–12023. Within a block the order is
            // Z, Ik, Un, U, R, X; for example, L-N puts Z at 12000 and X at 12005.
            int zInsertPosition = 0;
            int ikInsertPosition = 0;
            int rInsertPosition = 0;
            int xInsertPosition = 0;
            int unInsertPosition = 0;
            int uInsertPosition = 0;

            TextWithSubscripts titleZ = null;
            TextWithSubscripts nameZ = null;
            TextWithSubscripts nameU = null;
            
            // The L-N result type covers both loops; its Mains value chooses between the L-L and
            // L-N labels and positions.
            if(r is ResultSetMPI505ZL_N) {
                if(r.Mains == Z.MainsType.LL) {
                    titleZ = new TextWithSubscripts("Z", "L-L");
                    nameZ = new TextWithSubscripts("Z", "L-L");
                    nameU = new TextWithSubscripts("U", "L-L");
                    
                    zInsertPosition = 12006;
                    ikInsertPosition = 12007;
                    rInsertPosition = 12010;
                    xInsertPosition = 12011;
                    unInsertPosition = 12008;
                    uInsertPosition = 12009;
                }
                else {
                    titleZ = new TextWithSubscripts("Z", "L-N");
                    nameZ = new TextWithSubscripts("Z", "L-N");
                    nameU = new TextWithSubscripts("U", "L-N");
                    
                    zInsertPosition = 12000;
                    ikInsertPosition = 12001;
                    rInsertPosition = 12004;
                    xInsertPosition = 12005;
                    unInsertPosition = 12002;
                    uInsertPosition = 12003;
                }
            }
            else {
                // Testing the RCD variant first keeps it on its own positions even if it also
                // matches ResultSetMPI505ZL_PE. A result set matching none of the types keeps null
                // labels and zero positions.
                if(r is ResultSetMPI505ZL_PERCD) {
                    titleZ = new TextWithSubscripts("Z", "L-PE", "(RCD)");
                    nameZ = new TextWithSubscripts("Z", "L-PE");
                    nameU = new TextWithSubscripts("U", "L-PE");
                    
                    zInsertPosition = 12018;
                    ikInsertPosition = 12019;
                    rInsertPosition = 12022;
                    xInsertPosition = 12023;
                    unInsertPosition = 12020;
                    uInsertPosition = 12021;
                }
                else if(r is ResultSetMPI505ZL_PE) {
                    titleZ = new TextWithSubscripts("Z", "L-PE");
                    nameZ = new TextWithSubscripts("Z", "L-PE");
                    nameU = new TextWithSubscripts("U", "L-PE");
                    
                    zInsertPosition = 12012;
                    ikInsertPosition = 12013;
                    rInsertPosition = 12016;
                    xInsertPosition = 12017;
                    unInsertPosition = 12014;
                    uInsertPosition = 12015;
                }
            }
            
            // add results
            xmlDocument.AddResultSet(titleZ);

            // Only the RCD variant carries a noise flag, written at 12024.
            if(r is ResultSetMPI505ZL_PERCD) {
                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!", null), (((ResultSetMPI505ZL_PERCD)r).m_Noise == Z.Noise.DETECTED) ? "YES" : "NO", "YES", "NO", null, 12024);
            }
            
            NumericResultFormat numericFormat = ResultFormater.Format(MPI505Ranges.MPI505ZsRanges, r.Zs);
            xmlDocument.AddNumericResult(nameZ, r.Zs, "Ω", numericFormat.Value, numericFormat.Unit, numericFormat.Multiplicity, zInsertPosition);
            // Un is written only together with Ik. When Ik is missing, both are written with value
            // 0, text "----", no unit and multiplicity 1.
            if(r.Ik.HasValue) {
                numericFormat = ResultFormater.Format(MPI505Ranges.MPI505IkRanges, r.Ik.Value);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), r.Ik.Value, "A", numericFormat.Value, numericFormat.Unit, numericFormat.Multiplicity, ikInsertPosition);
                numericFormat = ResultFormater.Format(MPI505Ranges.MPI505VoltageRanges, r.UN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), r.UN, "V", numericFormat.Value, numericFormat.Unit, numericFormat.Multiplicity, unInsertPosition);
            }
            else {
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), 0, "A", "----", "", 1, ikInsertPosition);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), 0, "V", "----", "", 1, unInsertPosition);
            }

            // The measured voltage is written in every case, at the variant's U position.
            numericFormat = ResultFormater.Format(MPI505Ranges.MPI505VoltageRanges, r.U);
            xmlDocument.AddNumericResult(nameU, r.U, "V", numericFormat.Value, numericFormat.Unit, numericFormat.Multiplicity, uInsertPosition);

            // X is written only when R is present, and only if X itself has a value. When R is
            // missing, both R and X get the "----" placeholder.
            if(r.R.HasValue) {
                numericFormat = ResultFormater.Format(MPI505Ranges.MPI505RsXsRanges, r.R.Value);
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", null), r.R.Value, "Ω", numericFormat.Value, numericFormat.Unit, numericFormat.Multiplicity, rInsertPosition);
                
                if(r.X.HasValue) {
                    // A negative X is formatted from its magnitude, and then a minus sign is put
                    // in front of the text. For example, -1.5 is formatted as 1.5 and shown with a
                    // leading "-"; the raw value passed on stays negative.
                    if(r.X.Value < 0) {
                        numericFormat = ResultFormater.Format(MPI505Ranges.MPI505RsXsRanges, -r.X.Value);
                        numericFormat.Value = "-" + numericFormat.Value;
                    }
                    else {
                        numericFormat = ResultFormater.Format(MPI505Ranges.MPI505RsXsRanges, r.X.Value);
                    }
                    xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), r.X.Value, "Ω", numericFormat.Value, numericFormat.Unit, numericFormat.Multiplicity, xInsertPosition);
                }
            }
            else {
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", null), 0, "Ω", "----", "", 1, rInsertPosition);
                xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), 0, "Ω", "----", "", 1, xInsertPosition);
            }
        }

        public static void GenerateCellResults_MPI505_Rcont(ResultSetMPI505RCONT r, FetcherXmlDocument xmlDocument) {
            
            // Continuity results use positions 12025 (R), 12026 (RF), 12027 (RR) and 12028
            // (noise).
            xmlDocument.AddResultSet(new TextWithSubscripts("R(cont) ±200mA", null));

            NumericResultFormat numberFormat;

            xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!", null), (r.m_Noise == Rcont.Noise.DETECTED) ? "YES" : "NO", "YES", "NO", null, 12028);

            // A negative R is formatted from its magnitude. Overflow becomes "< -400Ω"; any other
            // text except "0.00" gets a leading minus, so a zero never shows as "-0.00".
            if (r.R < 0f) {
                numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RcontRanges, -r.R);
                
                if (numberFormat.Value == "OFL") {
                    numberFormat.Value = "< -400Ω";
                }
                else {
                    if (numberFormat.Value != "OFL" && numberFormat.Value != "0.00") {
                        numberFormat.Value = "-" + numberFormat.Value;
                    }
                }
            }
            else {
                // A positive overflow shows as "> 400Ω".
                numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RcontRanges, r.R);
                
                if (numberFormat.Value == "OFL") {
                    numberFormat.Value = "> 400Ω";
                }
            }

            // Multiplicity is passed as 1 whatever the format returned.
            xmlDocument.AddNumericResult(new TextWithSubscripts("R", null), r.R, "Ω", numberFormat.Value, numberFormat.Unit, 1, 12025);

            // A negative RF is formatted from its magnitude, and the minus sign is added after the
            // overflow check.
            if (r.RF < 0f) {
                numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RcontRanges, -r.RF);
                
                if (numberFormat.Value == "OFL") {
                    numberFormat.Value = "< -400Ω";
                }
                
                if (numberFormat.Value != "OFL" && numberFormat.Value != "0.00") {
                    numberFormat.Value = "-" + numberFormat.Value;
                }
            }
            else {
                numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RcontRanges, r.RF);
                
                if (numberFormat.Value == "OFL") {
                    numberFormat.Value = "> 400Ω";
                }
            }
                
            xmlDocument.AddNumericResult(new TextWithSubscripts("R", "F"), r.RF, "Ω", numberFormat.Value, numberFormat.Unit, 1, 12026);

            // A negative RR is formatted from its magnitude, with the same two checks in sequence
            // as RF.
            if (r.RR < 0f) {
                numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RcontRanges, -r.RR);
                
                if (numberFormat.Value == "OFL") {
                    numberFormat.Value = "< -400Ω";
                }
                
                if (numberFormat.Value != "OFL" && numberFormat.Value != "0.00") {
                    numberFormat.Value = "-" + numberFormat.Value;
                }
            }
            else {
                numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RcontRanges, r.RR);
                
                if (numberFormat.Value == "OFL") {
                    numberFormat.Value = "> 400Ω";
                }
            }
            
            xmlDocument.AddNumericResult(new TextWithSubscripts("R", "R"), r.RR, "Ω", numberFormat.Value, numberFormat.Unit, 1, 12027);
        }

        public static void GenerateCellResults_MPI505_Riso(ResultSetMPI505RISO r, FetcherXmlDocument xmlDocument) {
            
            NumericResultFormat numberFormat = null;
            NumericResultFormat numberFormatUn = null;

            NumericResultRangeFormat[] rangeArray = null;
            
            // get Risolimit pinned down to Un
            string Risolimit = string.Empty;
            string risoLimitUnit = string.Empty;
            
            // Only the nominal voltages 100, 250, 500 and 1000 V are recognised. Each one selects
            // its own range table, the text shown above range, and a fixed Un display. Any other
            // value shows "error"/"unknown" for both Riso and Un.
            switch ((int)r.Un) {
                default:
                    rangeArray = null;
                    numberFormatUn = new NumericResultFormat("error", "unknown", 0);
                    break;
                case 100:
                    rangeArray = MPI505Ranges.MPI505Riso100VRanges;
                    Risolimit = "> 500";
                    risoLimitUnit = "MΩ";
                    numberFormatUn = new NumericResultFormat("100", "V", 1);
                    break;
                case 250:
                    rangeArray = MPI505Ranges.MPI505Riso250VRanges;
                    Risolimit = "> 1000";
                    risoLimitUnit = "MΩ";
                    numberFormatUn = new NumericResultFormat("250", "V", 1);
                    break;
                case 500:
                    rangeArray = MPI505Ranges.MPI505Riso500VRanges;
                    Risolimit = "> 1999";
                    risoLimitUnit = "MΩ";
                    numberFormatUn = new NumericResultFormat("500", "V", 1);
                    break;
                case 1000:
                    rangeArray = MPI505Ranges.MPI505Riso1000VRanges;
                    Risolimit = "> 3";
                    risoLimitUnit = "GΩ";
                    // At 1000 V the nominal voltage is shown as "1" kV with multiplicity 1000.
                    numberFormatUn = new NumericResultFormat("1", "kV", 1000);
                    break;
            }
            
            xmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO"));

            // Insulation flags use positions 12032 (current limit), 12033 (noise) and 12034 (last
            // wire, taken from T123).
            xmlDocument.AddLogicalResult(new TextWithSubscripts("LIMIT I!", null), (r.m_Limit == Riso.Limit.DETECTED) ? "YES" : "NO", "YES", "NO", null, 12032);
            xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!", null), (r.m_Noise == Riso.Noise.DETECTED) ? "YES" : "NO", "YES", "NO", null, 12033);
            xmlDocument.AddLogicalResult(new TextWithSubscripts("Last wire", null), (r.m_T123 == Riso.T123.SET) ? "YES" : "NO", "YES", "NO", null, 12034);
            
            // The error format from the switch's default case is replaced here by an equivalent
            // one for Riso.
            if(null == rangeArray) {
                numberFormat = new NumericResultFormat("error", "unknown", 0);
            }
            else if(r.Riso > ((NumericResultRangeFormat)rangeArray[rangeArray.Length-1]).MaxValue) {
                numberFormat = new NumericResultFormat(Risolimit, risoLimitUnit, 1);
            }
            else {
                numberFormat = ResultFormater.Format(rangeArray, r.Riso);
            }
            // An underflow text "UFL" from the formatter is shown as "HiLE"; the raw Riso value is
            // still passed unchanged.
            xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO"), r.Riso, "Ω", (numberFormat.Value == "UFL")?("HiLE"):(numberFormat.Value), numberFormat.Unit, numberFormat.Multiplicity, 12029);
            
            numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RisoUisoRanges, r.Uiso);
            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), r.Uiso, "V", numberFormat.Value, numberFormat.Unit, numberFormat.Multiplicity, 12030);
            
            // Un uses the fixed display chosen in the switch rather than a range table.
            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), r.Un, "V", numberFormatUn.Value, numberFormatUn.Unit, numberFormatUn.Multiplicity, 12031);
            
        }

        public static void GenerateCellResults_MPI505_RCD(ResultSetMPI505RCD r, FetcherXmlDocument xmlDocument) {
            
            NumericResultFormat numberFormat = null;

            xmlDocument.AddResultSet(new TextWithSubscripts("RCD", null));

            // The verdict text is "NOAUTO" unless the test ran in auto mode; only then does it
            // become GOOD or BAD.
            string auto = "NOAUTO";
            if(r.m_Auto) {
                if(r.m_Verdict == ResultSetMPI505RCD.Verdict.GOOD)	auto = "GOOD";
                else auto = "BAD";
            }

            string rcdType = (r.m_RCDType == ResultSetMPI505RCD.RCDType.GENERAL_PURPOSE) ? "[ ]" : "[S]";
            // A raw UL value of 0 means 12.5 V, UL25V means 25 V, and any other value is treated
            // as 50 V.
            float UL = ((int)r.m_ULVoltage == 0) ? 12.5f : (r.m_ULVoltage == ResultSetMPI505RCD.ULVoltage.UL25V) ? 25.0f : 50.0f;

            xmlDocument.AddLogicalResult(new TextWithSubscripts("Auto", null), auto, "GOOD", "BAD", "NOAUTO", 12035);
            xmlDocument.AddLogicalResult(new TextWithSubscripts("RCD type", null), rcdType, "[ ]", "[S]", "", 12042);

            // Idn and UL are shown rounded to whole numbers with no decimals.
            xmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), r.m_Idn, "mA", r.m_Idn.ToString("#0"), "mA", 1, 12036);
            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), UL, "V", UL.ToString("#0"), "V", 1, 12037);
            
            // A negative Ub is clamped to 0 and stored back into the result set, so the clamped
            // value is also what the flag below compares.
            if(r.m_Ub < 0) {
                r.m_Ub = 0f;
            }

            numberFormat = ResultFormater.Format(MPI502Ranges.MPI502RCDUbRanges, r.m_Ub);
            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "B"), r.m_Ub, "V", numberFormat.Value, numberFormat.Unit, numberFormat.Multiplicity, 12038);

            // The flag compares the clamped Ub with UL; for example, Ub 30 V against UL 25 V gives
            // YES.
            xmlDocument.AddNumericResultFlag(new TextWithSubscripts("U", "B", " > U", "L"), (r.m_Ub > UL) ? "YES" : "NO", "YES", "NO", null, 12039);

            // The Re range table depends on the rated current. An Idn outside 10, 30, 100, 300,
            // 500 and 1000 mA gives "error"/"unknown".
            switch(r.m_Idn) {
                case 10:
                    numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDRe10mARanges, r.m_Re);
                    break;
                case 30:
                    numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDRe30mARanges, r.m_Re);
                    break;
                case 100:
                    numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDRe100mARanges, r.m_Re);
                    break;
                case 300:
                    numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDRe300mARanges, r.m_Re);
                    break;
                case 500:
                    numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDRe500mARanges, r.m_Re);
                    break;
                case 1000:
                    numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDRe1000mARanges, r.m_Re);
                    break;
                default:
                    numberFormat = new NumericResultFormat("error", "unknown", 0);
                    break;
            }

            xmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), r.m_Re, "Ω", numberFormat.Value, numberFormat.Unit, numberFormat.Multiplicity, 12040);

            // Sinus results are written before pulse results, and both come after the RCD summary
            // entries.
            GenerateRCDResults_MPI_505(r.m_SinusShape, RCDShapeType.SINUS, r.m_Idn, r.m_RCDType, xmlDocument);
            GenerateRCDResults_MPI_505(r.m_PulseShape, RCDShapeType.PULSE, r.m_Idn, r.m_RCDType, xmlDocument);            
            
        }

        /// <summary>
        /// A null shape set writes nothing. For each non-null result, a result set titled by its
        /// name is added, then one value at the result's ID, then an Auto flag.
        /// </summary>
        public static void GenerateRCDResults_MPI_505(RCDShapeSetMPI505 shapeSet, RCDShapeType shape, uint Idn, ResultSetMPI505RCD.RCDType rCDType, FetcherXmlDocument xmlDocument) {
            
            if(shapeSet != null) {
                for (int i = 0; i < shapeSet.ShapeResults.Length; ++i) {
                    if(shapeSet.ShapeResults[i] != null) {
                        RCDShapeResult result = shapeSet.ShapeResults[i];
                        xmlDocument.AddResultSet(result.Name);
                        
                        NumericResultFormat numberFormat = null;
                        float resultValue = result.Result;
                        
                        // When the RCD did not switch off, the result shows "RCD!" with value 0
                        // unless its multiplier is x05; x05 results skip this branch even when the
                        // RCD did not switch off.
                        if(!result.RCDSwitchedOff && result.Multiplier != RCDCurrentMultiplier.x05) {
                            numberFormat = new NumericResultFormat("RCD!", "", 1);
                            resultValue = 0f;
                            xmlDocument.AddNumericResult(result.Name, resultValue, "s", numberFormat.Value, numberFormat.Unit, numberFormat.Multiplicity, (int)result.ID);
                        }
                        else {
                            // The index decides what the result holds. Indices 0–7 are times in
                            // seconds, formatted by RCD type and multiplier. Indices 8 and 9 are
                            // currents in amperes, formatted by shape and Idn. Index 10 and above
                            // are times, formatted with the selective x05/x1 table.
                            if(i < 8) {
                                if(rCDType == ResultSetMPI505RCD.RCDType.GENERAL_PURPOSE) {
                                    switch(result.Multiplier) {
                                        case RCDCurrentMultiplier.x05:
                                        case RCDCurrentMultiplier.x1:
                                            numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDtaGeneral_x05_x1_Ranges, resultValue);
                                            break;
                                        case RCDCurrentMultiplier.x2:
                                            numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDtaGeneral_x2_Ranges, resultValue);
                                            break;
                                        case RCDCurrentMultiplier.x5:
                                            numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDtaGeneral_x5_Ranges, resultValue);
                                            break;
                                    }
                                }
                                else {
                                    switch(result.Multiplier) {
                                        case RCDCurrentMultiplier.x05:
                                        case RCDCurrentMultiplier.x1:
                                            numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDtaSelective_x05_x1_Ranges, resultValue);
                                            break;
                                        case RCDCurrentMultiplier.x2:
                                            numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDtaSelective_x2_Ranges, resultValue);
                                            break;
                                        case RCDCurrentMultiplier.x5:
                                            numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDtaSelective_x5_Ranges, resultValue);
                                            break;
                                    }
                                }
                                
                                // A switched-off result at the x05 multiplier gets "!" appended to
                                // its formatted value.
                                if(result.Multiplier == RCDCurrentMultiplier.x05 && result.RCDSwitchedOff) {
                                    xmlDocument.AddNumericResult(result.Name, resultValue, "s", (numberFormat.Value + "!"), numberFormat.Unit, numberFormat.Multiplicity, (int)result.ID);
                                }
                                else {
                                    xmlDocument.AddNumericResult(result.Name, resultValue, "s", numberFormat.Value, numberFormat.Unit, numberFormat.Multiplicity, (int)result.ID);
                                }
                            }
                            else {
                                if(i < 10) {
                                    NumericResultRangeFormat[] rangeArray = null;
                                    
                                    // The current table is chosen by the shape first and then by
                                    // the rated current.
                                    switch (shape) {
                                        case RCDShapeType.SINUS:
                                            switch(Idn) {
                                                case 10:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaSin10mARanges;
                                                    break;
                                                case 30:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaSin30mARanges;
                                                    break;
                                                case 100:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaSin100mARanges;
                                                    break;
                                                case 300:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaSin300mARanges;
                                                    break;
                                                case 500:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaSin500mARanges;
                                                    break;
                                                case 1000:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaSin1000mARanges;
                                                    break;
                                            }
                                            break;
                                        case RCDShapeType.PULSE:
                                            switch(Idn) {
                                                case 10:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaPuls10mARanges;
                                                    break;
                                                case 30:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaPuls30mARanges;
                                                    break;
                                                case 100:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaPuls100mARanges;
                                                    break;
                                                case 300:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaPuls300mARanges;
                                                    break;
                                                case 500:
                                                    rangeArray = MPI505Ranges.MPI505RCDIaPuls500mARanges;
                                                    break;
                                            }
                                            break;
                                    }
                                    
                                    numberFormat = ResultFormater.Format(rangeArray, resultValue);
                                    xmlDocument.AddNumericResult(result.Name, resultValue, "A", numberFormat.Value, numberFormat.Unit, numberFormat.Multiplicity, (int)result.ID);
                                }
                                else {
                                    // Results past the current entries always use the selective
                                    // x05/x1 time table, whatever the RCD type.
                                    numberFormat = ResultFormater.Format(MPI505Ranges.MPI505RCDtaSelective_x05_x1_Ranges, resultValue);
                                    xmlDocument.AddNumericResult(result.Name, resultValue, "s", numberFormat.Value, numberFormat.Unit, numberFormat.Multiplicity, (int)result.ID);
                                }
                            }
                        }
                        
                        // Each Auto flag sits 24 positions after its result's ID; for example, a
                        // result at ID n puts its flag at n + 24.
                        int probeNumber = 24;
                        xmlDocument.AddNumericResultFlag(new TextWithSubscripts("Auto", null), (result.RCDAuto) ? "YES" : "NO", "YES", "NO", null, (int)result.ID + probeNumber);
                    }
                }
            }
        }
        
	}
}
