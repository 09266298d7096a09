/*
 * Turns one MRU21 memory cell into XML results. It fetches the cell through the factory's
 * bank-and-cell fetcher, decodes slot 0 into a CellResultSet, and writes entries to the
 * FetcherXmlDocument by result type. A continuity result writes noise, R and autozero, then
 * returns. An earth result writes three-wire or two-wire RE entries, then a shared
 * measurement-voltage entry.
 */
using System;
using Telbetor.Memory.BankCell;
using Telbetor.Device;
using Telbetor.Memory.MRU21.RCONT;
using Telbetor.Memory.MRU21.RE2P;
using Telbetor.Memory.MRU21.RE3P;

namespace Telbetor.Memory.MRU21
{
    internal class ResultsGeneratorMRU21
    {

        public static void GenerateCellResults_MRU21(int bankNumber, int cellNumber, DeviceID deviceID, FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory)
        {
            // The cast throws InvalidCastException if the factory returns a fetcher of another
            // type.
            ICellDataFetcher dataFetcher = (ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);
            CellData cellData = dataFetcher.FetchCell(bankNumber, cellNumber);
            // A missing cell and a missing first slot are both reported as an empty cell with no
            // result set.
            if(cellData == null||cellData.Slots[0] == null)
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }
            ResultsSetData resultsSetData = cellData.Slots[0];
            CellResultSet cellResultSet = new CellResultSet(resultsSetData.Data, deviceID.SoftwareVersion);
            // A decoded cell can still lack a result set, which is reported the same way.
            if (cellResultSet.ResultSet == null) {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }
            NumericResultFormat formatedResult = null;

            if (cellResultSet.ResultSet is ResultSetMRU21RCONT)
            {
                ResultSetMRU21RCONT resultSetMru21Rcont = (ResultSetMRU21RCONT)cellResultSet.ResultSet;
                xmlDocument.AddResultSet(new TextWithSubscripts("R"));

                // A noise value of 0 is written as YES and any other value as NO; the autozero
                // flag below uses the same rule.
                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), ((int)resultSetMru21Rcont.NoiseResult == 0) ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MRU21_NOISE);
                // Format picks a display value, unit and multiplicity from the range table, and
                // these are written beside the raw R.
                formatedResult = ResultFormater.Format(MRU21Ranges.MRU21RcontRanges, resultSetMru21Rcont.R);

                xmlDocument.AddNumericResult(new TextWithSubscripts("R"), resultSetMru21Rcont.R, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)ResultID.MRU21_RCONT_R);
                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("AUTOZERO"), ((int)resultSetMru21Rcont.AutoZeroResult == 0) ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MRU21_RCONT_AUTO_ZERO);

                return;
            }

            xmlDocument.AddResultSet(new TextWithSubscripts("R", "E"));

            ResultSetMRU21RE2P resultSetMru21Re2p = null;
            // RE3P is tested first and then held in the RE2P variable, so the shared noise, RE, UN
            // and Up fields below are read through it.
            if (cellResultSet.ResultSet is ResultSetMRU21RE3P) // 3 wires
            {
                resultSetMru21Re2p = (ResultSetMRU21RE3P)cellResultSet.ResultSet; // 3 wires
                ResultSetMRU21RE3P resultSetMru21Re3p = (ResultSetMRU21RE3P)resultSetMru21Re2p;

                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), ((int)resultSetMru21Re2p.NoiseResult == 0) ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MRU21_NOISE);
               
                // LIMIT is YES only when Error equals DETECTED.
                xmlDocument.AddLogicalResult(new TextWithSubscripts("LIMIT!"), (resultSetMru21Re3p.Error == ResultSetMRU21RE3P.Err.DETECTED) ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MRU21_LIMIT);
				
                formatedResult = ResultFormater.Format(MRU21Ranges.MRU21ReRanges, resultSetMru21Re2p.RE);
                xmlDocument.AddNumericResult(new TextWithSubscripts("RE"), resultSetMru21Re2p.RE, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)ResultID.MRU21_RE_3P_RE);

				// Delta is written as is, with its own ToString, unit % and multiplicity 1,
				// without a range table.
				xmlDocument.AddNumericResult(new TextWithSubscripts("δ"), resultSetMru21Re3p.Delta, "%", resultSetMru21Re3p.Delta.ToString(), "%", 1.0f, (int)ResultID.MRU21_RE_DELTA);

                formatedResult = ResultFormater.Format(MRU21Ranges.MRU21RHRSRanges, resultSetMru21Re3p.RH);
                xmlDocument.AddNumericResult(new TextWithSubscripts("R","H"), resultSetMru21Re3p.RH, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)ResultID.MRU21_RE_RH);

                formatedResult = ResultFormater.Format(MRU21Ranges.MRU21RHRSRanges, resultSetMru21Re3p.RS);
                xmlDocument.AddNumericResult(new TextWithSubscripts("R","S"), resultSetMru21Re3p.RS, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)ResultID.MRU21_RE_RS);

                formatedResult = ResultFormater.Format(MRU21Ranges.MRU21NoiseVoltageRanges, resultSetMru21Re2p.UN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U","N"), resultSetMru21Re2p.UN, "V", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)ResultID.MRU21_UN);
            }
            else // 2 wires
            {
                // Any result set that is neither RCONT nor RE3P is cast to RE2P; any other type
                // throws InvalidCastException here.
                resultSetMru21Re2p = (ResultSetMRU21RE2P)cellResultSet.ResultSet;

                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), ((int)resultSetMru21Re2p.NoiseResult == 0) ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MRU21_NOISE);

                formatedResult = ResultFormater.Format(MRU21Ranges.MRU21ReRanges, resultSetMru21Re2p.RE);
                // The two-wire RE is stored under a different result ID than the three-wire one.
                xmlDocument.AddNumericResult(new TextWithSubscripts("RE"), resultSetMru21Re2p.RE, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)ResultID.MRU21_RE_2P_RE);

				formatedResult = ResultFormater.Format(MRU21Ranges.MRU21NoiseVoltageRanges, resultSetMru21Re2p.UN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U","N"), resultSetMru21Re2p.UN, "V", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)ResultID.MRU21_UN);
            }

            // U25V maps to 25 V and every other value to 50 V, formatted with the noise-voltage
            // range table.
            float upValue = (resultSetMru21Re2p.Up == ResultSetMRU21.MeasurementVoltage.U25V) ? 25.0f : 50.0f;
            formatedResult = ResultFormater.Format(MRU21Ranges.MRU21NoiseVoltageRanges, upValue);
            xmlDocument.AddNumericResult(new TextWithSubscripts("U","p"), upValue, "V", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)ResultID.MRU21_UP);
        }

		
    }
}
