/*
 * Writes the results of one MZC305 memory cell into a FetcherXmlDocument.
 * GenerateCellResults_MZC305 gets the bank-and-cell fetcher from the device factory, checks
 * whether the cell is empty, fetches it and wraps its slots. It then passes each present
 * measurement to GenerateCellResults_MZC305_Z. That method picks labels and result IDs from the
 * runtime type of the result, then adds a result set followed by its rows. Where no value could be
 * derived, it writes "----" placeholders.
 */
using System;
using Telbetor.Memory.MPI505;
using Telbetor.Memory.MPI505.Z;
using Telbetor.Memory.BankCell;
using Telbetor.Device;
using Telbetor.Device.MZC305;
using Telbetor.Memory.MZC305;

namespace Telbetor.Memory.MZC305
{
    class ResultsGeneratorMZC305
    {
        public static void GenerateCellResults_MZC305(int bankNumber, int cellNumber,
            DeviceID deviceID,
            FetcherXmlDocument xmlDocument,
            IDeviceFactory deviceFactory)
        {
            // MZC305Factory returns its cached MPI505 cell fetcher for BANKSANDCELLS; a null
            // result would pass the cast and fail at the IsEmpty call.
            ICellDataFetcher cellDataFetcher = (ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);

            // Emptiness is checked twice. First the fetcher is asked before any cell read, then
            // the fetched data is checked with CellData.IsEmpty, which treats all-null or
            // all-empty slots as empty. Both cases write the same comment and add no results.
            if (cellDataFetcher.IsEmpty(bankNumber, cellNumber))
            {
                xmlDocument.AddCellComment("Empty cell");
                return;  // we have no results here
            }

            CellData cell = cellDataFetcher.FetchCell(bankNumber, cellNumber);

            // A null cell is reported as a warning comment in place of results.
            if (cell == null)
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            if (cell.IsEmpty())
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            CellResultSet cellResult = new CellResultSet(cell.Slots, deviceID.SoftwareVersion);

            // Only U is divided by 10 here, through its setter, before it is formatted; UN and Ik
            // keep the values from the parser.
            if (cellResult.ZLN_LL != null)
            {
                cellResult.ZLN_LL.U /= 10.0f;
                GenerateCellResults_MZC305_Z(cellResult.ZLN_LL, xmlDocument);
            }

            if (cellResult.ZL_PE != null)
            {
                cellResult.ZL_PE.U /= 10.0f;
                GenerateCellResults_MZC305_Z(cellResult.ZL_PE, xmlDocument);
            }

            // Each present measurement gets its own result set, written in the order ZLN_LL,
            // ZL_PE, then ZL_PE_RCD.
            if (cellResult.ZL_PE_RCD != null)
            {
                cellResult.ZL_PE_RCD.U /= 10.0f;
                GenerateCellResults_MZC305_Z(cellResult.ZL_PE_RCD, xmlDocument);
            }
        }


        /// <summary>
        /// Adds one result set for r, then rows in a fixed order: the noise flag for RCD results
        /// only, Zs, Ik, Un, the measured voltage, R and X. Ik and Un are written together under
        /// one condition, and so are R and X.
        /// </summary>
        public static void GenerateCellResults_MZC305_Z(ResultSetMPI505Z r, FetcherXmlDocument xmlDocument)
        {
            int idZs = 0;
            int idIk = 0;
            int idRs = 0;
            int idXs = 0;
            int idUn = 0;
            int idUs = 0;

            TextWithSubscripts zxn = null;
            TextWithSubscripts zx = null;
            TextWithSubscripts ux = null;

            // For ResultSetMPI505ZL_N, LL mains selects the L-L labels and IDs, and any other
            // mains type selects L-N. The RCD type is tested before ZL_PE, so an RCD result gets
            // the RCD labels even if it would also pass the ZL_PE test. Any other type leaves the
            // labels null and every ID at 0.
            if (r is ResultSetMPI505ZL_N)
            {
                if (r.Mains == MainsType.LL)
                {
                    zxn = new TextWithSubscripts("Z", "L-L");
                    zx = new TextWithSubscripts("Z", "L-L");
                    ux = new TextWithSubscripts("U", "L-L");

                    idZs = (int)ResultID.MZC305_ZLL_ZSLL;
                    idIk = (int)ResultID.MZC305_ZLL_IKLL;
                    idRs = (int)ResultID.MZC305_ZLL_RSLL;
                    idXs = (int)ResultID.MZC305_ZLL_XSLL;
                    idUn = (int)ResultID.MZC305_ZLL_UNLL;
                    idUs = (int)ResultID.MZC305_ZLL_USLL;
                }
                else
                {
                    zxn = new TextWithSubscripts("Z", "L-N");
                    zx = new TextWithSubscripts("Z", "L-N");
                    ux = new TextWithSubscripts("U", "L-N");

                    idZs = (int)ResultID.MZC305_ZLN_ZSLN;
                    idIk = (int)ResultID.MZC305_ZLN_IKLN;
                    idRs = (int)ResultID.MZC305_ZLN_RSLN;
                    idXs = (int)ResultID.MZC305_ZLN_XSLN;
                    idUn = (int)ResultID.MZC305_ZLN_UNLN;
                    idUs = (int)ResultID.MZC305_ZLN_USLN;
                }
            }
            else if (r is ResultSetMPI505ZL_PERCD)
            {
                // zxn, the set's title, carries an extra (RCD) part. zx and ux, used for the Zs
                // and voltage rows, leave it out.
                zxn = new TextWithSubscripts(new string[] { "Z", "L-PE", "(RCD)" });
                zx = new TextWithSubscripts("Z", "L-PE");
                ux = new TextWithSubscripts("U", "L-PE");

                idZs = (int)ResultID.MZC305_ZLPERCD_ZSLPERCD;
                idIk = (int)ResultID.MZC305_ZLPERCD_IKLPERCD;
                idRs = (int)ResultID.MZC305_ZLPERCD_RSLPERCD;
                idXs = (int)ResultID.MZC305_ZLPERCD_XSLPERCD;
                idUn = (int)ResultID.MZC305_ZLPERCD_UNLPERCD;
                idUs = (int)ResultID.MZC305_ZLPERCD_USLPERCD;
            }
            else if (r is ResultSetMPI505ZL_PE)
            {
                zxn = new TextWithSubscripts("Z", "L-PE");
                zx = new TextWithSubscripts("Z", "L-PE");
                ux = new TextWithSubscripts("U", "L-PE");

                idZs = (int)ResultID.MZC305_ZLPE_ZSLPE;
                idIk = (int)ResultID.MZC305_ZLPE_IKLPE;
                idRs = (int)ResultID.MZC305_ZLPE_RSLPE;
                idXs = (int)ResultID.MZC305_ZLPE_XSLPE;
                idUn = (int)ResultID.MZC305_ZLPE_UNLPE;
                idUs = (int)ResultID.MZC305_ZLPE_USLPE;
            }

            xmlDocument.AddResultSet(zxn);

            // Only the RCD variant gets a noise row, written as YES or NO with both choices
            // listed.
            if (r is ResultSetMPI505ZL_PERCD)
            {
                xmlDocument.AddLogicalResult(
                    new TextWithSubscripts("NOISE!", null),
                    (((ResultSetMPI505ZL_PERCD)r).m_Noise == Noise.DETECTED) ? "YES" : "NO",
                    "YES", "NO", null,
                    (int)ResultID.MZC305_ZLPERCD_NOISE);
            }

            // Each ResultFormater.Format call takes a range table and a raw number and returns the
            // display value, unit and multiplicity. The raw value is stored next to the formatted
            // text.
            NumericResultFormat nf = ResultFormater.Format(MPI505Ranges.MPI505ZsRanges, r.Zs);
            xmlDocument.AddNumericResult(zx, r.Zs, "Ω", nf.Value, nf.Unit, nf.Multiplicity, idZs);

            // Ik is null when m_Z was not positive or UN was 0xFFFF. In that case both Ik and Un
            // are written as 0 with "----" text, an empty unit and multiplicity 1, so the same
            // rows appear either way.
            if (r.Ik != null)
            {
                nf = ResultFormater.Format(MPI505Ranges.MPI505IkRanges, (float)r.Ik);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), (float)r.Ik,
                    "A", nf.Value, nf.Unit, nf.Multiplicity, idIk);

                // Un and the measured voltage use the MZC305 voltage ranges; Zs, Ik, R and X use
                // MPI505 tables.
                nf = ResultFormater.Format(MZC305Ranges.MZC305VoltageRanges, r.UN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), r.UN,
                    "V", nf.Value, nf.Unit, nf.Multiplicity, idUn);
            }
            else
            {                
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), 0.0f,
                    "A", "----", "", 1.0f, idIk);

                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), 0.0f,
                    "V", "----", "", 1.0f, idUn);
            }

            nf = ResultFormater.Format(MZC305Ranges.MZC305VoltageRanges, r.U);
            xmlDocument.AddNumericResult(ux, r.U, "V", nf.Value, nf.Unit, nf.Multiplicity, idUs);

            // R is null when m_Z was 200 or more. X is then null too, and both rows get
            // placeholders.
            if (r.R != null)
            {
                nf = ResultFormater.Format(MPI505Ranges.MPI505RsXsRanges, (float)r.R);
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", null),
                    (float)r.R, "Ω", nf.Value, nf.Unit, nf.Multiplicity, idRs);

                if (r.X != null)
                {
                    // A negative X is formatted by its magnitude, and the minus sign is put in
                    // front of the text, so the range lookup for X sees a non-negative value. For
                    // example, -0.35 is formatted as 0.35 and shown with a leading "-".
                    if (r.X < 0.0f)
                    {
                        nf = ResultFormater.Format(MPI505Ranges.MPI505RsXsRanges, (float)(-r.X));
                        nf.Value = "-" + nf.Value;
                    }
                    else
                    {
                        nf = ResultFormater.Format(MPI505Ranges.MPI505RsXsRanges, (float)r.X);
                    }

                    xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"),
                        (float)r.X, "Ω", nf.Value, nf.Unit, nf.Multiplicity, idXs);
                }
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", null),
                    0.0f, "Ω", "----", "", 1.0f, idRs);

                xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"),
                    0.0f, "Ω", "----", "", 1.0f, idXs);
            }

            return;
        }
    }
}
