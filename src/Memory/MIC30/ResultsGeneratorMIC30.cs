/*
 * Writes one bank/cell memory slot as result entries in the XML document. It checks emptiness,
 * fetches the cell and builds a result set from its slots. If present, it emits an insulation
 * section with rated voltage and three wire pairs, and a continuity section with a signed
 * resistance. Each pair spreads over a block of consecutive result IDs starting at its BaseID: its
 * main point, then three timed points of seven IDs each, then the absorption values and
 * capacitance. Resistance ranges are chosen by the rated voltage.
 */
using System;
using System.Collections.Generic;
using Telbetor;
using Telbetor.Memory.MIC30;
using Telbetor.Device;

namespace Telbetor.Memory.MIC30
{
    internal class ResultsGeneratorMIC30
    {
        /// <summary>
        /// Generate test result for cell
        /// </summary>
        public static void GenerateCellResults_MIC30(int bankNumber, int cellNumber, DeviceID device, FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory)
        {

            // The factory's fetcher is cast to the bank/cell interface, so the cast throws if the
            // factory returns another kind of fetcher.
            Telbetor.Memory.BankCell.ICellDataFetcher fetcher = (Telbetor.Memory.BankCell.ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);

            // Emptiness is checked before any fetch, and an empty cell produces only a comment and
            // no result sets.
            if (fetcher.IsEmpty(bankNumber, cellNumber))
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            Telbetor.Memory.BankCell.CellData cellData = fetcher.FetchCell(bankNumber, cellNumber);

            // A null fetch and an empty fetched cell both stop here. Each adds one comment, and
            // the document gets no result entries.
            if (cellData == null)
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }
            else if (cellData.IsEmpty())
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            NumericResultFormat numReusltFormat;

            // RISO and RCONT below are each null when the cell holds no such measurement, so
            // either section, or both, may be skipped.
            CellResultSet measurement = new CellResultSet(cellData.Slots, device.SoftwareVersion);

            if (measurement.RISO != null)
            {
                Telbetor.Memory.MIC30.Riso.ResultSetMIC30Riso riso = measurement.RISO;

                xmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO"));

                // VOLTAGE is read without a null check, so a cell that has RISO must also carry
                // VOLTAGE. The value feeds both this entry and the range choice for every pair
                // resistance.
                float UN = measurement.VOLTAGE.Voltage;
                numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30UnVoltageRanges, UN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "N"), UN, CommonStrings.VOLT, numReusltFormat.Value,
                                             numReusltFormat.Unit, 1.0f, 21000);

                // The three pairs are written in this order. A pair whose Empty flag is set adds
                // nothing, not even a header.
                GenerateRISOResults_MIC_30(riso.LN, UN, xmlDocument);
                GenerateRISOResults_MIC_30(riso.LPE, UN, xmlDocument);
                GenerateRISOResults_MIC_30(riso.PEN, UN, xmlDocument);
                
            }

            if (measurement.RCONT != null)
            {
                Telbetor.Memory.MIC30.Rcont.ResultSetMIC30Rcont rcont = measurement.RCONT;

                xmlDocument.AddResultSet(new TextWithSubscripts("R(cont) ±200mA", null));
                
                // Negative readings are formatted by magnitude and the sign is put back as text.
                // For example, R = -1.5 is formatted as 1.5 and the text then gets a leading "-",
                // unless it came out as "OFL" or "0.00".
                if (rcont.R < 0)
                {
                    numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30RcontRanges, -rcont.R);

                    if (numReusltFormat.Value != "OFL" && numReusltFormat.Value != "0.00") // in that case numResultFormat.value is already formated
                    {
                        numReusltFormat.Value = "-" + numReusltFormat.Value;
                    }
                }
                else
                {
                    numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30RcontRanges, rcont.R);

                    // A positive overflow is shown as "> 400Ω" instead of "OFL". A negative
                    // overflow stays "OFL" from the branch above.
                    if (numReusltFormat.Value == "OFL")
                    {
                        numReusltFormat.Value = "> 400Ω";
                    }
                }
                
                // The stored number is the signed raw R, whatever text was chosen above.
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", null), rcont.R, CommonStrings.OM, numReusltFormat.Value,
                                                numReusltFormat.Unit, 1.0f, 
                                            21133);
            }
        }

        /// <summary>
        /// Result IDs relative to BaseID: +0 to +6 for the main point, +7, +14 and +21 for the
        /// starts of the T1, T2 and T3 points (seven IDs each), and +28 to +32 for AB1, AB2, DAR,
        /// PI and C, so 33 IDs per pair.
        /// </summary>
        private static void GenerateRISOResults_MIC_30(Telbetor.Memory.MIC30.Riso.RisoWiresPairMIC30 pair, float UN, FetcherXmlDocument xmlDocument)
        {
            if (!pair.Empty)
            {
                NumericResultFormat numReusltFormat = null;

                xmlDocument.AddResultSet(pair.PairFullName);

                GenerateRisoResult(new TextWithSubscripts("R","ISO"), UN, pair.MainMeasurementPoint.Resistance, 
                                  (int)pair.BaseID, xmlDocument);

                numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30UisoVoltageRanges, pair.MainMeasurementPoint.Voltage);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), pair.MainMeasurementPoint.Voltage, CommonStrings.VOLT,
                                            numReusltFormat.Value, numReusltFormat.Unit, numReusltFormat.Multiplicity, (int)pair.BaseID + 1);

                numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30CurrentRanges, pair.MainMeasurementPoint.Current);
                xmlDocument.AddNumericResult(new TextWithSubscripts("IL", null), pair.MainMeasurementPoint.Current, CommonStrings.AMPER,
                                                numReusltFormat.Value, numReusltFormat.Unit, numReusltFormat.Multiplicity, (int)pair.BaseID + 2);

                // Time is not range-formatted. Its text comes from Convert.ToString with the
                // current culture, and the multiplicity is fixed at 1.
                xmlDocument.AddNumericResult(new TextWithSubscripts("T", null), pair.MainMeasurementPoint.Time, CommonStrings.SECOND, System.Convert.ToString(pair.MainMeasurementPoint.Time),
                                                    CommonStrings.SECOND, 1.0f, (int)pair.BaseID + 3);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("HiLE", null), pair.MainMeasurementPoint.HiLE ? CommonStrings.YES : CommonStrings.NO,
                                        CommonStrings.YES, CommonStrings.NO, null, (int)pair.BaseID + 4);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("LIMIT I!", null), pair.MainMeasurementPoint.Limit ? CommonStrings.YES : CommonStrings.NO,
                                        CommonStrings.YES, CommonStrings.NO, null, (int)pair.BaseID + 5);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("NOISE!", null), pair.MainMeasurementPoint.Noise ? CommonStrings.YES : CommonStrings.NO,
                                        CommonStrings.YES, CommonStrings.NO, null, (int)pair.BaseID + 6);

                // Each timed point always uses seven IDs, empty or not, so the bases step by 7 and
                // the next block starts at +28.
                GenerateRISOPointResults_MIC_30(pair.T1MeasurementPoint, (ResultID)((int)pair.BaseID + 7), UN, xmlDocument);
                GenerateRISOPointResults_MIC_30(pair.T2MeasurementPoint, (ResultID)((int)pair.BaseID + 14), UN, xmlDocument);
                GenerateRISOPointResults_MIC_30(pair.T3MeasurementPoint, (ResultID)((int)pair.BaseID + 21), UN, xmlDocument);

                // A missing coefficient still writes an entry, holding NONE text, value 0 and
                // multiplicity 0, so each ID from +28 to +31 is present for every non-empty pair.
                if (pair.AB1 != null)
                {
                    numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30AbsorptionCoefRanges, pair.AB1.Value);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("AB1", null), pair.AB1.Value, CommonStrings.EMPTY,
                                            numReusltFormat.Value, numReusltFormat.Unit, numReusltFormat.Multiplicity, (int)pair.BaseID + 28);
                }
                else
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("AB1", null), 0.0f, CommonStrings.EMPTY,
                                            CommonStrings.NONE, CommonStrings.EMPTY, 0.0f, (int)pair.BaseID + 28);
                }

                if (pair.AB2 != null)
                {
                    numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30AbsorptionCoefRanges, pair.AB2.Value);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("AB2",null), pair.AB2.Value, CommonStrings.EMPTY,
                                            numReusltFormat.Value, numReusltFormat.Unit, numReusltFormat.Multiplicity, (int)pair.BaseID + 28 + 1);
                }
                else
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("AB2", null), 0.0f, CommonStrings.EMPTY,
                                            CommonStrings.NONE, CommonStrings.EMPTY, 0.0f, (int)pair.BaseID + 28 + 1);
                }

                // The DAR entry is filled from AB1 and the PI entry from AB2. They use the same
                // absorption ranges but have their own IDs, +30 and +31.
                if (pair.AB1 != null)
                {
                    numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30AbsorptionCoefRanges, pair.AB1.Value);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("DAR", null), pair.AB1.Value, CommonStrings.EMPTY,
                                            numReusltFormat.Value, numReusltFormat.Unit, numReusltFormat.Multiplicity, (int)pair.BaseID + 28 + 2);
                }
                else
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("DAR", null), 0.0f, CommonStrings.EMPTY,
                                            CommonStrings.NONE, CommonStrings.EMPTY, 0.0f, (int)pair.BaseID + 28 + 2);
                }

                if (pair.AB2 != null)
                {
                    numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30AbsorptionCoefRanges, pair.AB2.Value);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("PI", null), pair.AB2.Value, CommonStrings.EMPTY,
                                            numReusltFormat.Value, numReusltFormat.Unit, numReusltFormat.Multiplicity, (int)pair.BaseID + 28 + 3);
                }
                else
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("PI", null), 0.0f, CommonStrings.EMPTY,
                                            CommonStrings.NONE, CommonStrings.EMPTY, 0.0f, (int)pair.BaseID + 28 + 3);
                }

                // Below the lowest capacitance range, the text becomes "<" followed by the
                // formatted minimum, while the stored value is still the raw capacitance.
                if (pair.Capacitance >= MIC30Ranges.MIC30CapRanges[0].MinValue)
                {
                    numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30CapRanges, pair.Capacitance);

                    xmlDocument.AddNumericResult(new TextWithSubscripts("C", null), pair.Capacitance, CommonStrings.FARAD, numReusltFormat.Value, 
                                                    numReusltFormat.Unit, numReusltFormat.Multiplicity, (int)pair.BaseID + 28 + 4);
                }
                else
                {
                    numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30CapRanges, MIC30Ranges.MIC30CapRanges[0].MinValue);

                    xmlDocument.AddNumericResult(new TextWithSubscripts("C", null), pair.Capacitance, CommonStrings.FARAD, "<" + numReusltFormat.Value, 
                                                    numReusltFormat.Unit, numReusltFormat.Multiplicity, (int)pair.BaseID + 28 + 4);
                }
            }
        }

        /// <summary>
        /// Writes seven entries, from baseResultID to baseResultID+6. An empty point writes the
        /// same seven IDs with NONE placeholders, so readers always find a complete block.
        /// </summary>
        private static void GenerateRISOPointResults_MIC_30(Telbetor.Memory.MIC30.Riso.MeasurementPointMIC30Riso point, ResultID baseResultID, float UN, FetcherXmlDocument xmlDocument)
        {
            if (!point.Empty)
            {
                NumericResultFormat numReusltFormat = null;

                // Each subscript comes from the name of its own ResultID, so the seven entries can
                // get different suffixes.
                GenerateRisoResult(new TextWithSubscripts("RISO", GetRISOPointResultName_MIC_30(baseResultID)), UN, point.Resistance, (int)baseResultID, xmlDocument);

                numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30UisoVoltageRanges, point.Voltage);
                xmlDocument.AddNumericResult(new TextWithSubscripts("UISO", GetRISOPointResultName_MIC_30(baseResultID + 1)), point.Voltage, CommonStrings.VOLT,
                                            numReusltFormat.Value, numReusltFormat.Unit, numReusltFormat.Multiplicity, (int)baseResultID + 1);

                numReusltFormat = ResultFormater.Format(MIC30Ranges.MIC30CurrentRanges, point.Current);
                xmlDocument.AddNumericResult(new TextWithSubscripts("IL", GetRISOPointResultName_MIC_30(baseResultID + 2)), point.Current, CommonStrings.AMPER,
                                                numReusltFormat.Value, numReusltFormat.Unit, numReusltFormat.Multiplicity, (int)baseResultID + 2);

                xmlDocument.AddNumericResult(new TextWithSubscripts("t", GetRISOPointResultName_MIC_30(baseResultID + 3)), point.Time, CommonStrings.SECOND, System.Convert.ToString(point.Time), 
                                                    CommonStrings.SECOND, 1.0f, (int)baseResultID + 3);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("HiLE", GetRISOPointResultName_MIC_30(baseResultID + 4)), point.HiLE ? CommonStrings.YES : CommonStrings.NO,
                                                CommonStrings.YES, CommonStrings.NO, CommonStrings.NONE, (int)baseResultID + 4);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("LIMIT I!", GetRISOPointResultName_MIC_30(baseResultID + 5)), point.Limit ? CommonStrings.YES : CommonStrings.NO,
                                                CommonStrings.YES, CommonStrings.NO, CommonStrings.NONE, (int)baseResultID + 5);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("NOISE!", GetRISOPointResultName_MIC_30(baseResultID + 6)), point.Noise ? CommonStrings.YES : CommonStrings.NO,
                                                CommonStrings.YES, CommonStrings.NO, CommonStrings.NONE, (int)baseResultID + 6);

            }
            else
            {
                // Placeholder numeric entries use value 0, an empty unit and multiplicity 0.
                // Placeholder flags use NONE as their current value.
                xmlDocument.AddNumericResult(new TextWithSubscripts("RISO", GetRISOPointResultName_MIC_30(baseResultID)), 0.0f, CommonStrings.EMPTY,
                                                CommonStrings.NONE, CommonStrings.EMPTY, 0.0f, (int)baseResultID);

                xmlDocument.AddNumericResult(new TextWithSubscripts("UISO", GetRISOPointResultName_MIC_30(baseResultID + 1)), 0.0f, CommonStrings.EMPTY,
                                                CommonStrings.NONE, CommonStrings.EMPTY, 0.0f, (int)baseResultID + 1);

                xmlDocument.AddNumericResult(new TextWithSubscripts("IL", GetRISOPointResultName_MIC_30(baseResultID + 2)), 0.0f, CommonStrings.EMPTY,
                                                CommonStrings.NONE, CommonStrings.EMPTY, 0.0f, (int)baseResultID + 2);
                
                xmlDocument.AddNumericResult(new TextWithSubscripts("t", GetRISOPointResultName_MIC_30(baseResultID + 3)), 0.0f, CommonStrings.EMPTY,
                                                CommonStrings.NONE, CommonStrings.EMPTY, 0.0f, (int)baseResultID + 3);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("HiLE", GetRISOPointResultName_MIC_30(baseResultID + 4)), CommonStrings.NONE,
                                                CommonStrings.YES, CommonStrings.NO, CommonStrings.NONE, (int)baseResultID + 4);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("LIMIT I!", GetRISOPointResultName_MIC_30(baseResultID + 5)), CommonStrings.NONE,
                                                CommonStrings.YES, CommonStrings.NO, CommonStrings.NONE, (int)baseResultID + 5);

                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("NOISE!", GetRISOPointResultName_MIC_30(baseResultID + 6)), CommonStrings.NONE,
                                                CommonStrings.YES, CommonStrings.NO, CommonStrings.NONE, (int)baseResultID + 6);

            }
        }

        /// <summary>
        /// Resistance is formatted against the range list for the rated voltage UN, so the same
        /// resistance can read differently at different UN values.
        /// </summary>
        private static void GenerateRisoResult(TextWithSubscripts name, float UN, float riso, int resultID, FetcherXmlDocument xmlDocument)
        {
            NumericResultFormat numReusltFormat = ResultFormater.Format(GetRisoRanges(UN), riso);

            xmlDocument.AddNumericResult(name, riso, CommonStrings.OM, numReusltFormat.Value,
                                        numReusltFormat.Unit, numReusltFormat.Multiplicity, resultID);
            
        }     

        /// <summary>
        /// Returns the text after the last underscore in the enum name, so a name A_B_C gives "C".
        /// A value without a defined name makes GetName return null, and Split then throws. Every
        /// ID from base to base+6 must therefore be defined.
        /// </summary>
        private static string GetRISOPointResultName_MIC_30(ResultID resultID)
        {
            string[] tokens = Enum.GetName(typeof(ResultID), resultID).Split('_');
            return tokens[tokens.Length - 1];
        }

	/// <summary>
	/// Builds a new list each call: the base ranges first, then exactly one voltage band appended
	/// after them.
	/// </summary>
	private static NumericResultRangeFormat[] GetRisoRanges(float UN)
	{
		List<NumericResultRangeFormat> ranges = new List<NumericResultRangeFormat>();
		ranges.AddRange(MIC30Ranges.MIC30RisoBaseRanges);

		// Band upper limits are inclusive: UN = 50 takes the 50 V set, 50.1 takes 50–70 V, and 250
		// takes 200–300 V. Anything above 900 takes the 900–1000 V set, as does NaN, because every
		// comparison with NaN is false and falls through to the final else.
		if (UN <= 50)
			ranges.AddRange(MIC30Ranges.MIC30Riso50VRanges);
		else if (UN <= 70)
			ranges.AddRange(MIC30Ranges.MIC30Riso50V_70VRanges);
		else if (UN <= 150)
			ranges.AddRange(MIC30Ranges.MIC30Riso70V_150VRanges);
		else if (UN <= 200)
			ranges.AddRange(MIC30Ranges.MIC30Riso150V_200VRanges);
		else if (UN <= 300)
			ranges.AddRange(MIC30Ranges.MIC30Riso200V_300VRanges);
		else if (UN <= 350)
			ranges.AddRange(MIC30Ranges.MIC30Riso300V_350VRanges);
		else if (UN <= 450)
			ranges.AddRange(MIC30Ranges.MIC30Riso350V_450VRanges);
		else if (UN <= 600)
			ranges.AddRange(MIC30Ranges.MIC30Riso450V_600VRanges);
		else if (UN <= 700)
			ranges.AddRange(MIC30Ranges.MIC30Riso600V_700VRanges);
		else if (UN <= 800)
			ranges.AddRange(MIC30Ranges.MIC30Riso700V_800VRanges);
		else if (UN <= 900)
			ranges.AddRange(MIC30Ranges.MIC30Riso800V_900VRanges);
		else
			ranges.AddRange(MIC30Ranges.MIC30Riso900V_1000VRanges);

		return ranges.ToArray(); 
	}
    }
}
