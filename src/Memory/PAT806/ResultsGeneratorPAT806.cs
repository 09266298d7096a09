/*
 * Turns one stored memory cell of the meter into XML results. It gets the bank-and-cell fetcher
 * from the device factory, and when the cell is empty or unreadable it writes an "Empty cell" or
 * warning comment and stops. Otherwise it splits the cell's slots into typed result sets through
 * CellResultSet and appends each one that is present as a section, in a fixed order: metadata,
 * RLN, RPE, RISO, ISUB, IPE, IDELTA, IT, IL, IP, UR, UP, POWER. Each measurement section opens
 * with AddResultSet and a Pass row. Every row carries a fixed identifier between 25000 and 25055,
 * and each identifier belongs to one kind of row.
 */
using Telbetor.Device;
using Telbetor.Memory;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.PAT806;
using Telbetor.Memory.PAT806.CELLMETADATA;
using Telbetor.Memory.PAT806.IDELTA;
using Telbetor.Memory.PAT806.IL;
using Telbetor.Memory.PAT806.IP;
using Telbetor.Memory.PAT806.IPE;
using Telbetor.Memory.PAT806.ISUB;
using Telbetor.Memory.PAT806.IT;
using Telbetor.Memory.PAT806.POWER;
using Telbetor.Memory.PAT806.RISO;
using Telbetor.Memory.PAT806.RLN;
using Telbetor.Memory.PAT806.RPE;
using Telbetor.Memory.PAT806.UP;
using Telbetor.Memory.PAT806.UR;

namespace Telbetor.Memory.PAT806
{
    /// <summary>
    /// Has no fields, so one instance can serve any bank and cell in turn; all output goes into the
    /// XML document passed in.
    /// </summary>
    internal class ResultsGeneratorPAT806 : ICellResultsGenerator
    {
        /// <summary>
        /// bankNumber and cellNumber address the cell for both the emptiness test and the fetch,
        /// and deviceID supplies only the software version. Nothing is returned: an empty or
        /// unreadable cell leaves exactly one comment in xmlDocument instead of any result sets.
        /// </summary>
        public void GenerateCellResults(int bankNumber, int cellNumber, int totalCellsToFetchCount,
                                        DeviceID deviceID, FetcherXmlDocument xmlDocument, Telbetor.Device.IDeviceFactory deviceFactory)
        {
            // The explicit cast throws InvalidCastException if the factory returns a fetcher that
            // does not implement ICellDataFetcher.
            var cellDataFetcher = (ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);

            // Emptiness is tested before the fetch, so an empty cell gets its comment without its
            // data being read.
            if (cellDataFetcher.IsEmpty(bankNumber, cellNumber))
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }


            CellData cellData = cellDataFetcher.FetchCell(bankNumber, cellNumber);

            // A null cell is reported as an unexpected meter response, not as an empty cell, which
            // keeps the two outcomes apart in the output.
            if (cellData == null)
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            // A second emptiness test runs on the fetched data itself, so a cell that passed the
            // fetcher's test but holds no data still ends with the same "Empty cell" comment.
            if (cellData.IsEmpty())
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            // Software.Version which is required for building correct resultsSetTypes
            var softwareVersion = deviceID.SoftwareVersion;

            // CellResultSet exposes one property per test type. A null property means the cell
            // holds no result of that kind, and each section below is written only when its
            // property is non-null.
            var resultSetFactory = new CellResultSet(cellData.Slots, softwareVersion);

            // Metadata that exists but is flagged empty ends the cell before any section is
            // written, so this case never produces a partial result list.
            if (resultSetFactory.CELLMETADATA != null && resultSetFactory.CELLMETADATA.IsEmpty)
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            #region CELLMETADATA
            // A cell without metadata skips the TEST section but still gets whichever measurement
            // sections are present.
            if (resultSetFactory.CELLMETADATA != null)
            {
                var cellMetadata = resultSetFactory.CELLMETADATA;
                // The TEST section holds the test type, the overall pass, an optional time stamp
                // and an optional barcode, with identifiers 25000, 25001, 25054 and 25055.
                xmlDocument.AddResultSet(new TextWithSubscripts("TEST"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Type"), cellMetadata.GetTestType().ToString(), "SINGLE", "AUTO", "IEC", 25000);
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), cellMetadata.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25001);
                // A time stamp of zero or below is skipped, so no time row appears for it.
                if (resultSetFactory.CELLMETADATA.TimeStamp > 0) xmlDocument.AddTimeResult(new TextWithSubscripts("time stamp"), resultSetFactory.CELLMETADATA.TimeStamp.ToString(), "s", 25054);
                if (resultSetFactory.CELLMETADATA.HasBarcode)
                {
                    string barcodeAsTextualString = "";
                    byte[] barcodeAsBytesArray = resultSetFactory.CELLMETADATA.Barcode;
                    // Each byte is offset by 48, so digit values 0–9 become the characters
                    // '0'–'9'; for example, bytes {1, 2, 3} become "123".
                    foreach (byte c in barcodeAsBytesArray)
                    {
                        barcodeAsTextualString += (char)(c + (char)48);
                    }
                    xmlDocument.AddBarcodeResult(new TextWithSubscripts("barcode"), barcodeAsTextualString, "code128", 25055);
                }
            }
            #endregion

            #region ResultSetPAT806RLN
            if (resultSetFactory.RLN != null)
            {
                ResultSetPAT806RLN resultSetRLN = resultSetFactory.RLN;
                // The RLN section always writes its Pass row, and status rows follow only when the
                // IEC status is not OK.
                xmlDocument.AddResultSet(new TextWithSubscripts("R", "LN"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetRLN.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25002);
                if (!resultSetRLN.IsIECStatusOK)
                {
                    // Each status row is written only when its own property is true, so its value
                    // is always "YES". At most one row appears because the status holds a single
                    // value, and an unlisted status byte yields no status row.
                    if (resultSetRLN.IsIECStatusLOpen) xmlDocument.AddLogicalResult(new TextWithSubscripts("L Open"), resultSetRLN.IsIECStatusLOpen ? "YES" : "NO", "YES", "NO", "", 25003);
                    if (resultSetRLN.IsIECStatusNOpen) xmlDocument.AddLogicalResult(new TextWithSubscripts("N Open"), resultSetRLN.IsIECStatusNOpen ? "YES" : "NO", "YES", "NO", "", 25004);
                    if (resultSetRLN.IsIECStatusLNShort) xmlDocument.AddLogicalResult(new TextWithSubscripts("L-N Short"), resultSetRLN.IsIECStatusLNShort ? "YES" : "NO", "YES", "NO", "", 25005);
                    if (resultSetRLN.IsIECStatusLNSwap) xmlDocument.AddLogicalResult(new TextWithSubscripts("L-N Swap"), resultSetRLN.IsIECStatusLNSwap ? "YES" : "NO", "YES", "NO", "", 25006);
                }
            }
            #endregion

            #region ResultSetPAT806RPE
            // The RPE section writes Pass, the resistance, an optional AUTOZERO flag, the limit
            // and the nominal current, with identifiers 25007–25011.
            if (resultSetFactory.RPE != null)
            {
                ResultSetPAT806RPE resultSetRPE = resultSetFactory.RPE;
                xmlDocument.AddResultSet(new TextWithSubscripts("R", "PE"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetRPE.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25007);

                // The 200 mA method uses its own range table and every other method uses the
                // general RPE table. The same choice is reused for the limit, so the value and the
                // limit are scaled alike.
                NumericResultRangeFormat[] ranges = resultSetRPE.Method == ResultSetPAT806RPE.TestingMethod.TestingMethod_X200mA ?
                                                    PAT806Ranges.PAT806R200mARanges : PAT806Ranges.PAT806RPERanges;

                // ResultFormater chooses the display value and unit from the range table, and the
                // raw float is stored beside them in the numeric row.
                NumericResultFormat resultValues = ResultFormater.Format(ranges, resultSetRPE.RPE);
                // A NaN reading is shown as "----" with no unit, while the NaN itself is still
                // passed as the raw value.
                if (float.IsNaN(resultSetRPE.RPE))
                {
                    resultValues.Value = "----";
                    resultValues.Unit = "";
                }
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "PE"), resultSetRPE.RPE, "Ω", resultValues.Value, resultValues.Unit, 1f, 25008);

                // AUTOZERO is reported only for the 200 mA and two-point methods; for other
                // methods the row is left out.
                if (resultSetRPE.Method == ResultSetPAT806RPE.TestingMethod.TestingMethod_X200mA ||
                    resultSetRPE.Method == ResultSetPAT806RPE.TestingMethod.TestingMethod_2p)
                {
                    xmlDocument.AddNumericResultFlag(new TextWithSubscripts("AUTOZERO"), resultSetRPE.Zero ? "ON" : "OFF", "ON", "OFF", "", 25009);
                }

                resultValues = ResultFormater.Format(ranges, resultSetRPE.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetRPE.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25010);

                // The nominal current has its own range table, independent of the testing method.
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806INOMRanges, resultSetRPE.Inom);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "nom"), resultSetRPE.Inom, "A", resultValues.Value, resultValues.Unit, 1f, 25011);
            }
            #endregion

            #region ResultSetPAT806Riso
            // Which insulation layout is written depends on the Riso3x flag stored in the result
            // set when it was built.
            if (resultSetFactory.RISO != null)
            {
                ResultSetPAT806Riso resultSetRiso = resultSetFactory.RISO;

                // The triple test writes three groups, LnPE from RISO1, LnS from RISO2 and PE S
                // from RISO3, with identifiers 25016–25025. Riso3x guarantees that all three
                // points were decoded. The closing Unom row reuses identifier 25015 from the
                // single test.
                if (resultSetFactory.RISO.Riso3x)
                {
                    xmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO3"));
                    xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetRiso.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25016);
                    NumericResultFormat resultValues;
                    // Unom comes from GetUnom, which yields exactly 100, 250 or 500, so the exact
                    // float comparison always selects one branch. The chosen voltage also selects
                    // the range table for both the reading and its limit.
                    if (resultSetRiso.RISO1.Unom == 100)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO100VRanges, resultSetRiso.RISO1.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO LnPE"), resultSetRiso.RISO1.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25017);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO100VRanges, resultSetRiso.RISO1.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT LnPE"), resultSetRiso.RISO1.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25018);
                    }
                    else if (resultSetRiso.RISO1.Unom == 250)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO250VRanges, resultSetRiso.RISO1.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO LnPE"), resultSetRiso.RISO1.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25017);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO250VRanges, resultSetRiso.RISO1.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT LnPE"), resultSetRiso.RISO1.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25018);
                    }
                    else if (resultSetRiso.RISO1.Unom == 500)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO500VRanges, resultSetRiso.RISO1.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO LnPE"), resultSetRiso.RISO1.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25017);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO500VRanges, resultSetRiso.RISO1.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT LnPE"), resultSetRiso.RISO1.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25018);
                    }
                    // Each point ends with its info flag, shown as PASS or FAIL, after its value
                    // and limit rows.
                    xmlDocument.AddNumericResultFlag(new TextWithSubscripts("Info LnPE"), resultSetRiso.RISO1.Info ? "PASS" : "FAIL", "PASS", "FAIL", null, 25019);
                    // The second point repeats the same voltage-based table choice, with its own
                    // labels and identifiers.
                    if (resultSetRiso.RISO2.Unom == 100)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO100VRanges, resultSetRiso.RISO2.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO LnS"), resultSetRiso.RISO2.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25020);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO100VRanges, resultSetRiso.RISO2.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT LnS"), resultSetRiso.RISO2.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25021);
                    }
                    else if (resultSetRiso.RISO2.Unom == 250)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO250VRanges, resultSetRiso.RISO2.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO LnS"), resultSetRiso.RISO2.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25020);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO250VRanges, resultSetRiso.RISO2.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT LnS"), resultSetRiso.RISO2.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25021);
                    }
                    else if (resultSetRiso.RISO2.Unom == 500)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO500VRanges, resultSetRiso.RISO2.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO LnS"), resultSetRiso.RISO2.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25020);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO500VRanges, resultSetRiso.RISO2.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT LnS"), resultSetRiso.RISO2.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25021);
                    }
                    xmlDocument.AddNumericResultFlag(new TextWithSubscripts("Info LnS"), resultSetRiso.RISO2.Info ? "PASS" : "FAIL", "PASS", "FAIL", null, 25022);
                    // The third point follows the same pattern; RISO3 is non-null here because
                    // Riso3x was set when the result set was built.
                    if (resultSetRiso.RISO3.Unom == 100)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO100VRanges, resultSetRiso.RISO3.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO PE S"), resultSetRiso.RISO3.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25023);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO100VRanges, resultSetRiso.RISO3.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT PE S"), resultSetRiso.RISO3.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25024);
                    }
                    else if (resultSetRiso.RISO3.Unom == 250)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO250VRanges, resultSetRiso.RISO3.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO PE S"), resultSetRiso.RISO3.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25023);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO250VRanges, resultSetRiso.RISO3.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT PE S"), resultSetRiso.RISO3.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25024);
                    }
                    else if (resultSetRiso.RISO3.Unom == 500)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO500VRanges, resultSetRiso.RISO3.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO PE S"), resultSetRiso.RISO3.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25023);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO500VRanges, resultSetRiso.RISO3.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT PE S"), resultSetRiso.RISO3.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25024);
                    }
                    xmlDocument.AddNumericResultFlag(new TextWithSubscripts("Info PE S"), resultSetRiso.RISO3.Info ? "PASS" : "FAIL", "PASS", "FAIL", null, 25025);
                    // The nominal voltage uses its own range table, so its display does not depend
                    // on the resistance tables.
                    resultValues = ResultFormater.Format(PAT806Ranges.PAT806UNOMRanges, resultSetRiso.RISO3.Unom);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("U", "nom"), resultSetRiso.RISO1.Unom, "V", resultValues.Value, resultValues.Unit, 1f, 25015);
                }
                else
                {
                    // The single test uses only RISO1, with identifiers 25012–25015; RISO2 and
                    // RISO3 are null in this case and are never read.
                    xmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO"));
                    xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetRiso.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25012);
                    NumericResultFormat resultValues;
                    // The table is chosen by voltage as in the triple test; for example, a Unom of
                    // 250 formats both the reading and the limit with the 250 V table.
                    if (resultSetRiso.RISO1.Unom == 100)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO100VRanges, resultSetRiso.RISO1.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO"), resultSetRiso.RISO1.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25013);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO100VRanges, resultSetRiso.RISO1.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetRiso.RISO1.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25014);
                    }
                    else if (resultSetRiso.RISO1.Unom == 250)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO250VRanges, resultSetRiso.RISO1.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO"), resultSetRiso.RISO1.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25013);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO250VRanges, resultSetRiso.RISO1.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetRiso.RISO1.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25014);
                    }
                    else if (resultSetRiso.RISO1.Unom == 500)
                    {
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO500VRanges, resultSetRiso.RISO1.RISO);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "ISO"), resultSetRiso.RISO1.RISO, "Ω", resultValues.Value, resultValues.Unit, 1f, 25013);
                        resultValues = ResultFormater.Format(PAT806Ranges.PAT806RISO500VRanges, resultSetRiso.RISO1.Limit);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetRiso.RISO1.Limit, "Ω", resultValues.Value, resultValues.Unit, 1f, 25014);
                    }
                    resultValues = ResultFormater.Format(PAT806Ranges.PAT806UNOMRanges, resultSetRiso.RISO1.Unom);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("U", "nom"), resultSetRiso.RISO1.Unom, "V", resultValues.Value, resultValues.Unit, 1f, 25015);
                }
            }
            #endregion

            #region ResultSetPAT806ISUB
            // ISUB, IPE and IDELTA share one current range table, so their value and limit rows
            // scale the same way; each section writes Pass, value and limit.
            if (resultSetFactory.ISUB != null)
            {
                ResultSetPAT806ISUB resultSetISUB = resultSetFactory.ISUB;
                xmlDocument.AddResultSet(new TextWithSubscripts("I", "SUB"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetISUB.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25026);
                NumericResultFormat resultValues = ResultFormater.Format(PAT806Ranges.PAT806ISUBIPEIDELTARanges, resultSetISUB.ISUB);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "SUB"), resultSetISUB.ISUB, "A", resultValues.Value, resultValues.Unit, 1f, 25027);
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806ISUBIPEIDELTARanges, resultSetISUB.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetISUB.Limit, "A", resultValues.Value, resultValues.Unit, 1f, 25028);
            }


            #endregion

            #region ResultSetPAT806IPE
            if (resultSetFactory.IPE != null)
            {
                ResultSetPAT806IPE resultSetIPE = resultSetFactory.IPE;
                xmlDocument.AddResultSet(new TextWithSubscripts("I", "PE"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetIPE.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25029);
                NumericResultFormat resultValues = ResultFormater.Format(PAT806Ranges.PAT806ISUBIPEIDELTARanges, resultSetIPE.IPE);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "PE"), resultSetIPE.IPE, "A", resultValues.Value, resultValues.Unit, 1f, 25030);
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806ISUBIPEIDELTARanges, resultSetIPE.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetIPE.Limit, "A", resultValues.Value, resultValues.Unit, 1f, 25031);
            }


            #endregion

            #region ResultSetPAT806IDELTA
            if (resultSetFactory.IDELTA != null)
            {
                ResultSetPAT806IDELTA resultSetIDELTA = resultSetFactory.IDELTA;
                xmlDocument.AddResultSet(new TextWithSubscripts("I", "DELTA"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetIDELTA.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25032);
                NumericResultFormat resultValues = ResultFormater.Format(PAT806Ranges.PAT806ISUBIPEIDELTARanges, resultSetIDELTA.IDELTA);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "DELTA"), resultSetIDELTA.IDELTA, "A", resultValues.Value, resultValues.Unit, 1f, 25033);
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806ISUBIPEIDELTARanges, resultSetIDELTA.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetIDELTA.Limit, "A", resultValues.Value, resultValues.Unit, 1f, 25034);
            }


            #endregion

            #region ResultSetPAT806IT
            // IT, IL and IP each have their own range table, used for both the measured current
            // and its limit, with consecutive identifier triples from 25035 to 25043.
            if (resultSetFactory.IT != null)
            {
                ResultSetPAT806IT resultSetIT = resultSetFactory.IT;
                xmlDocument.AddResultSet(new TextWithSubscripts("I", "T"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetIT.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25035);
                NumericResultFormat resultValues = ResultFormater.Format(PAT806Ranges.PAT806ITRanges, resultSetIT.IT);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "T"), resultSetIT.IT, "A", resultValues.Value, resultValues.Unit, 1f, 25036);
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806ITRanges, resultSetIT.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetIT.Limit, "A", resultValues.Value, resultValues.Unit, 1f, 25037);
            }


            #endregion

            #region ResultSetPAT806IL
            if (resultSetFactory.IL != null)
            {
                ResultSetPAT806IL resultSetIL = resultSetFactory.IL;
                xmlDocument.AddResultSet(new TextWithSubscripts("I", "L"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetIL.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25038);
                NumericResultFormat resultValues = ResultFormater.Format(PAT806Ranges.PAT806ILRanges, resultSetIL.IL);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "L"), resultSetIL.IL, "A", resultValues.Value, resultValues.Unit, 1f, 25039);
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806ILRanges, resultSetIL.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetIL.Limit, "A", resultValues.Value, resultValues.Unit, 1f, 25040);
            }


            #endregion

            #region ResultSetPAT806IP
            if (resultSetFactory.IP != null)
            {
                ResultSetPAT806IP resultSetIP = resultSetFactory.IP;
                xmlDocument.AddResultSet(new TextWithSubscripts("I", "P"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetIP.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25041);
                NumericResultFormat resultValues = ResultFormater.Format(PAT806Ranges.PAT806IPRanges, resultSetIP.IP);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "P"), resultSetIP.IP, "A", resultValues.Value, resultValues.Unit, 1f, 25042);
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806IPRanges, resultSetIP.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetIP.Limit, "A", resultValues.Value, resultValues.Unit, 1f, 25043);
            }


            #endregion

            #region ResultSetPAT806UR
            // UR and UP share one layout, Pass, value and limit, each with its own range table,
            // and both handle the "UFL" text the same way.
            if (resultSetFactory.UR != null)
            {
                ResultSetPAT806UR resultSetUR = resultSetFactory.UR;
                xmlDocument.AddResultSet(new TextWithSubscripts("U", "R"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetUR.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25044);
                NumericResultFormat resultValues = ResultFormater.Format(PAT806Ranges.PAT806URRanges, resultSetUR.UR);
                // When the formatter returns the text "UFL", only the display string becomes "<
                // 5.0V"; the raw reading passed beside it is unchanged, and the limit row gets no
                // such replacement.
                if (resultValues.Value == "UFL")
                {
                    resultValues.Value = "< 5.0V";
                }
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "R"), resultSetUR.UR, "V", resultValues.Value, resultValues.Unit, 1f, 25045);
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806URRanges, resultSetUR.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetUR.Limit, "V", resultValues.Value, resultValues.Unit, 1f, 25046);
            }


            #endregion

            #region ResultSetPAT806UP
            if (resultSetFactory.UP != null)
            {
                ResultSetPAT806UP resultSetUP = resultSetFactory.UP;
                xmlDocument.AddResultSet(new TextWithSubscripts("U", "P"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetUP.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25047);
                NumericResultFormat resultValues = ResultFormater.Format(PAT806Ranges.PAT806UPRanges, resultSetUP.UP);
                // Same replacement as in UR, with the same 5.0 V text.
                if (resultValues.Value == "UFL") resultValues.Value = "< 5.0V";
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "P"), resultSetUP.UP, "V", resultValues.Value, resultValues.Unit, 1f, 25048);
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806UPRanges, resultSetUP.Limit);
                xmlDocument.AddNumericResult(new TextWithSubscripts("LIMIT"), resultSetUP.Limit, "V", resultValues.Value, resultValues.Unit, 1f, 25049);
            }


            #endregion

            #region ResultSetPAT806Power
            if (resultSetFactory.POWER != null)
            {
                ResultSetPAT806Power resultSetPOWER = resultSetFactory.POWER;
                xmlDocument.AddResultSet(new TextWithSubscripts("POWER"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Pass"), resultSetPOWER.IsPass ? "PASS" : "FAIL", "PASS", "FAIL", "", 25050);
                NumericResultFormat resultValues = ResultFormater.Format(PAT806Ranges.PAT806POWERSRanges, resultSetPOWER.S);
                xmlDocument.AddNumericResult(new TextWithSubscripts("S"), resultSetPOWER.S, "VA", resultValues.Value, resultValues.Unit, 1f, 25051);
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806POWERIRanges, resultSetPOWER.I);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I"), resultSetPOWER.I, "A", resultValues.Value, resultValues.Unit, 1f, 25052);
                resultValues = ResultFormater.Format(PAT806Ranges.PAT806POWERURanges, resultSetPOWER.U);
                // A "UFL" voltage is shown as "< 187.0V" here instead of the 5.0 V text used by UR
                // and UP.
                if (resultValues.Value == "UFL") resultValues.Value = "< 187.0V";
                xmlDocument.AddNumericResult(new TextWithSubscripts("U"), resultSetPOWER.U, "V", resultValues.Value, resultValues.Unit, 1f, 25053);
            }
            #endregion
        }
    }

}
