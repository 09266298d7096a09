/*
 * Writes one PAT80X memory cell into the fetcher XML document. Emptiness is checked three times:
 * by the fetcher before reading, on the fetched cell, and on the parsed metadata; each empty or
 * failed case ends with a single cell comment. Otherwise the cell slots are parsed into a
 * CellResultSet using the firmware version. Each present sub-result then adds a heading, a
 * pass/fail entry and its values, in the fixed order metadata, RLN, RPE, RISO, ISUB, IPE, IDELTA,
 * IT, POWER. Numeric values are formatted against a range table chosen per measurement and tagged
 * with a ResultID.
 */
using System;
using Telbetor.Device;
using Telbetor.Memory.BankCell;

namespace Telbetor.Memory.PAT80X
{
    class ResultsGeneratorPAT80X
    {
        /// <summary>
        /// Cell data and firmware version both come from deviceFactory; nothing is returned, and
        /// all output goes into xmlDocument.
        /// </summary>
        public static void GenerateCellResults_PAT80X(int bankNumber, int cellNumber, DeviceID deviceID,
            FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory)
        {
            // The cast expects the BANKSANDCELLS fetcher to implement ICellDataFetcher; any other
            // type throws InvalidCastException here.
            ICellDataFetcher cellDataFetcher = (ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);

            // The fetcher is asked about emptiness before FetchCell is called, and an empty cell
            // gets only the comment.
            if (cellDataFetcher.IsEmpty(bankNumber, cellNumber) == true)
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            
            CellData cell = cellDataFetcher.FetchCell(bankNumber, cellNumber);

            // A null cell is written as a warning comment, with no result sets.
            if (cell == null)
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }
            // A fetched cell can still report itself empty, which also ends output with the
            // comment.
            if (cell.IsEmpty())
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            // The firmware version is fetched on every call and handed to CellResultSet along with
            // the raw slots.
            string firmwareVersion = deviceFactory.GetFirmwareVersionRetriever().RetrieveFirmwareVersion();

            CellResultSet resultSet = new CellResultSet(cell.Slots, firmwareVersion);

            // Metadata that is present but empty ends output. Missing metadata does not, and the
            // measurement sections below are still checked.
            if (resultSet.CELLMETADATA != null && resultSet.CELLMETADATA.IsEmpty == true)
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            // Every numeric entry below reuses format, and each Format call replaces it before
            // use.
            NumericResultFormat format;

            if (resultSet.CELLMETADATA != null)
            {
                CELLMETADATA.PAT80XCellMetadata cellMetadata = resultSet.CELLMETADATA;

                xmlDocument.AddResultSet(new TextWithSubscripts("TEST"));

                // The value is the test type's ToString text, followed by the strings SINGLE, AUTO
                // and IEC and the type's ResultID.
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Type"), cellMetadata.GetTestType().ToString(),
                    "SINGLE", "AUTO", "IEC", (int)ResultID.PAT80X_TEST_TYPE);

                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), cellMetadata.IsPass ? "PASS" : "FAIL",
                    "PASS", "FAIL", "", (int)ResultID.PAT80X_TEST_PASS);

                // A time stamp of 0 or less writes no time entry.
                if (resultSet.CELLMETADATA.TimeStamp > 0)
                {
                    xmlDocument.AddTimeResult(new TextWithSubscripts("time stamp"),
                        resultSet.CELLMETADATA.TimeStamp.ToString(), "s", (int)ResultID.PAT80X_TIMESTAMP);
                }

                if (resultSet.CELLMETADATA.HasBarcode == true)
                {
                    // Each barcode byte is shifted by the character '0', so byte 3 becomes '3' and
                    // byte 17 becomes 'A'.
                    string barcode = "";
                    byte[] bytes = resultSet.CELLMETADATA.Barcode;
                    foreach (byte b in bytes)
                        barcode += (char) (b + '0');

                    xmlDocument.AddBarcodeResult(new TextWithSubscripts("barcode"), barcode,
                        "code128", (int)ResultID.PAT80X_BARCODE);
                }
            }

            // RLN adds only a pass entry and, where needed, IEC status details; it has no numeric
            // values.
            if (resultSet.RLN != null)
            {
                RLN.ResultSetPAT80XRLN resultSetRLN = resultSet.RLN;

                xmlDocument.AddResultSet(new TextWithSubscripts("R", "LN"));

                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"),
                    resultSetRLN.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", (int)ResultID.PAT80X_RLN_PASS);

                // IEC status details are written only when the overall status is not OK, and each
                // detail only when it is true, so the value written is always YES.
                if (resultSetRLN.IsIECStatusOK == false)
                {
                    if (resultSetRLN.IsIECStatusLOpen == true)
                    {
                        xmlDocument.AddLogicalResult(new TextWithSubscripts("L Open"),
                            resultSetRLN.IsIECStatusLOpen ? "YES" : "NO", "YES", "NO", "",
                            (int)ResultID.PAT80X_RLN_IEC_FAIL_L_OPEN);
                    }

                    if (resultSetRLN.IsIECStatusNOpen == true)
                    {
                        xmlDocument.AddLogicalResult(new TextWithSubscripts("N Open"),
                            resultSetRLN.IsIECStatusNOpen ? "YES" : "NO", "YES", "NO", "",
                            (int)ResultID.PAT80X_RLN_IEC_FAIL_N_OPEN);
                    }

                    if (resultSetRLN.IsIECStatusLNShort == true)
                    {
                        xmlDocument.AddLogicalResult(new TextWithSubscripts("L-N Short"),
                            resultSetRLN.IsIECStatusLNShort ? "YES" : "NO", "YES", "NO", "",
                            (int)ResultID.PAT80X_RLN_IEC_FAIL_L_N_SHORT);
                    }

                    if (resultSetRLN.IsIECStatusLNSwap == true)
                    {
                        xmlDocument.AddLogicalResult(new TextWithSubscripts("L-N Swap"),
                            resultSetRLN.IsIECStatusLNSwap ? "YES" : "NO", "YES", "NO", "",
                            (int)ResultID.PAT80X_RLN_IEC_FAIL_L_N_SWAP);
                    }
                }

            }

            if (resultSet.RPE != null)
            {
                RPE.ResultSetPAT80XRPE resultSetRPE = resultSet.RPE;

                xmlDocument.AddResultSet(new TextWithSubscripts("R", "PE"));

                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"),
                    resultSetRPE.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", (int)ResultID.PAT80X_RPE_PASS);

                // The 200mA method uses its own range table, while 2p and 4p use PAT80XRPERanges.
                // The chosen table also formats the limit below.
                NumericResultRangeFormat[] formats = resultSetRPE.Method == RPE.ResultSetPAT80XRPE.TestingMethod.TestingMethod_200mA
                    ? PAT80XRanges.PAT80XR200mARanges : PAT80XRanges.PAT80XRPERanges;

                format = ResultFormater.Format(formats, resultSetRPE.RPE);
                // A NaN RPE is shown as ---- with no unit, while the raw NaN is still passed as
                // the numeric value.
                if (float.IsNaN(resultSetRPE.RPE) == true)
                {
                    format.Value = "----";
                    format.Unit = "";
                }

                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "PE"),
                    resultSetRPE.RPE, "Ω", format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_RPE_RPE);

                // AUTOZERO is written for the 200mA and 2p methods only, never for 4p.
                if (resultSetRPE.Method == RPE.ResultSetPAT80XRPE.TestingMethod.TestingMethod_200mA || resultSetRPE.Method == RPE.ResultSetPAT80XRPE.TestingMethod.TestingMethod_2p)
                {
                    xmlDocument.AddNumericResultFlag(new TextWithSubscripts("AUTOZERO"),
                        resultSetRPE.Zero ? "ON" : "OFF", "ON", "OFF", "", (int)ResultID.PAT80X_RPE_RPE_AUTOZERO);
                }

                format = ResultFormater.Format(formats, resultSetRPE.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"),
                    resultSetRPE.Limit, "Ω", format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_RPE_LIMIT);

                // Inom is formatted with its own table whatever the method.
                format = ResultFormater.Format(PAT80XRanges.PAT80XINOMRanges, resultSetRPE.Inom);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "nom"),
                    resultSetRPE.Inom, "A", format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_RPE_INOM);
            }

            if (resultSet.RISO != null)
            {
                RISO.ResultSetPAT80XRISO resultSetRISO = resultSet.RISO;

                xmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO"));

                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetRISO.IsPass ? "PASS" : "FAIL",
                    "PASS", "FAIL", "", (int)ResultID.PAT80X_RISO_PASS);

                // The RISO range table is picked by exact equality of Unom to 100, 250 or 500. Any
                // other Unom, for example 1000, writes no RISO or LIMIT entry, only Pass and Unom.
                if (resultSetRISO.Unom == 100.0f)
                {
                    format = ResultFormater.Format(PAT80XRanges.PAT80XRISO100VRanges, resultSetRISO.RISO);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO"), resultSetRISO.RISO, "Ω",
                        format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_RISO_RISO);

                    format = ResultFormater.Format(PAT80XRanges.PAT80XRISO100VRanges, resultSetRISO.Limit);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"),
                        resultSetRISO.Limit, "Ω", format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_RISO_LIMIT);
                }
                else if (resultSetRISO.Unom == 250.0f)
                {
                    format = ResultFormater.Format(PAT80XRanges.PAT80XRISO250VRanges, resultSetRISO.RISO);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO"), resultSetRISO.RISO, "Ω",
                        format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_RISO_RISO);

                    format = ResultFormater.Format(PAT80XRanges.PAT80XRISO250VRanges, resultSetRISO.Limit);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"),
                        resultSetRISO.Limit, "Ω", format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_RISO_LIMIT);
                }
                else if (resultSetRISO.Unom == 500.0f)
                {
                    format = ResultFormater.Format(PAT80XRanges.PAT80XRISO500VRanges, resultSetRISO.RISO);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO"), resultSetRISO.RISO, "Ω",
                        format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_RISO_RISO);

                    format = ResultFormater.Format(PAT80XRanges.PAT80XRISO500VRanges, resultSetRISO.Limit);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"),
                        resultSetRISO.Limit, "Ω", format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_RISO_LIMIT);
                }

                // Unom is written whichever branch above ran, or when none did.
                format = ResultFormater.Format(PAT80XRanges.PAT80XUNOMRanges, resultSetRISO.Unom);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "nom"), resultSetRISO.Unom, "V",
                    format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_RISO_UNOM);
            }

            if (resultSet.ISUB != null)
            {
                ISUB.ResultSetPAT80XISUB resultSetISUB = resultSet.ISUB;

                xmlDocument.AddResultSet(new TextWithSubscripts("I", "SUB"));

                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"),
                    resultSetISUB.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", (int)ResultID.PAT80X_ISUB_PASS);

                // ISUB, IPE and IDELTA all use PAT80XISUBIPEIDELTARanges, for both value and
                // limit.
                format = ResultFormater.Format(PAT80XRanges.PAT80XISUBIPEIDELTARanges, resultSetISUB.ISUB);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "SUB"), resultSetISUB.ISUB, "A", format.Value,
                    format.Unit, 1.0f, (int)ResultID.PAT80X_ISUB_ISUB);

                format = ResultFormater.Format(PAT80XRanges.PAT80XISUBIPEIDELTARanges, resultSetISUB.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetISUB.Limit, "A", format.Value,
                    format.Unit, 1.0f, (int)ResultID.PAT80X_ISUB_LIMIT);
            }

            if (resultSet.IPE != null)
            {
                IPE.ResultSetPAT80XIPE resultSetIPE = resultSet.IPE;

                xmlDocument.AddResultSet(new TextWithSubscripts("I", "PE"));

                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetIPE.IsPass ? "PASS" : "FAIL",
                    "PASS", "FAIL", "", (int)ResultID.PAT80X_IPE_PASS);

                format = ResultFormater.Format(PAT80XRanges.PAT80XISUBIPEIDELTARanges, resultSetIPE.IPE);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "PE"), resultSetIPE.IPE, "A", format.Value,
                    format.Unit, 1.0f, (int)ResultID.PAT80X_IPE_IPE);
                
                format = ResultFormater.Format(PAT80XRanges.PAT80XISUBIPEIDELTARanges, resultSetIPE.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetIPE.Limit, "A",
                    format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_IPE_LIMIT);
            }

            if (resultSet.IDELTA != null)
            {
                IDELTA.ResultSetPAT80XIDELTA resultSetIDELTA = resultSet.IDELTA;

                xmlDocument.AddResultSet(new TextWithSubscripts("I", "DELTA"));

                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"),
                    resultSetIDELTA.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", (int)ResultID.PAT80X_IDELTA_PASS);

                format = ResultFormater.Format(PAT80XRanges.PAT80XISUBIPEIDELTARanges, resultSetIDELTA.IDELTA);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "DELTA"), resultSetIDELTA.IDELTA, "A",
                    format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_IDELTA_IDELTA);

                format = ResultFormater.Format(PAT80XRanges.PAT80XISUBIPEIDELTARanges, resultSetIDELTA.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetIDELTA.Limit, "A",
                    format.Value, format.Unit, 1.0f, (int)ResultID.PAT80X_IDELTA_LIMIT);
            }

            if (resultSet.IT != null)
            {
                IT.ResultSetPAT80XIT resultSetIT = resultSet.IT;

                xmlDocument.AddResultSet(new TextWithSubscripts("I", "T"));

                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetIT.IsPass ? "PASS" : "FAIL",
                    "PASS", "FAIL", "", (int)ResultID.PAT80X_IT_PASS);

                // The IT value and its limit share PAT80XITRanges.
                format = ResultFormater.Format(PAT80XRanges.PAT80XITRanges, resultSetIT.IT);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "T"), resultSetIT.IT, "A", format.Value,
                    format.Unit, 1.0f, (int)ResultID.PAT80X_IT_IT);

                format = ResultFormater.Format(PAT80XRanges.PAT80XITRanges, resultSetIT.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetIT.Limit, "A", format.Value,
                    format.Unit, 1.0f, (int)ResultID.PAT80X_IT_LIMIT);
            }

            if (resultSet.POWER != null)
            {
                POWER.ResultSetPAT80XPOWER resultSetPOWER = resultSet.POWER;

                xmlDocument.AddResultSet(new TextWithSubscripts("POWER"));

                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"),
                    resultSetPOWER.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", (int)ResultID.PAT80X_POWER_PASS);

                format = ResultFormater.Format(PAT80XRanges.PAT80XPOWERSRanges, resultSetPOWER.S);
                xmlDocument.AddNumericResult(new TextWithSubscripts("S"), resultSetPOWER.S, "VA", format.Value,
                    format.Unit, 1.0f, (int)ResultID.PAT80X_POWER_S);

                format = ResultFormater.Format(PAT80XRanges.PAT80XPOWERIRanges, resultSetPOWER.I);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I"), resultSetPOWER.I, "A", format.Value,
                    format.Unit, 1.0f, (int)ResultID.PAT80X_POWER_I);

                format = ResultFormater.Format(PAT80XRanges.PAT80XPOWERURanges, resultSetPOWER.U);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U"), resultSetPOWER.U, "V", format.Value,
                    format.Unit, 1.0f, (int)ResultID.PAT80X_POWER_U);
            }
        }

    }

}
