/*
 * Turns one stored MIC2510 memory cell into entries of a FetcherXmlDocument.
 * GenerateCellResults_MIC2510 gets the bank-and-cell fetcher from the device factory and stops
 * with a comment when the cell is empty or unreadable. Otherwise it parses the cell's slots into a
 * CellResultSet and writes its RCONT, RISO and TEMP parts in that order, each only when non-null.
 * Insulation results go through GenerateRISOResults_MIC_2510 for each wire pair and through
 * GenerateRISOPointResults_MIC_2510 for each timed point. Both take display names from result IDs
 * with GetRISOPointResultName_MIC_2510, and the IDs are offsets from a pair's BaseID, so the
 * ResultID enum order must match those offsets.
 */
using System;
using Telbetor.Memory.MIC2510.Rcont;
using Telbetor.Memory.MIC2510.Riso;
using Telbetor.Memory.MIC2510.Temp;
using Telbetor.Memory.BankCell;

namespace Telbetor.Memory.MIC2510
{
    internal class ResultsGeneratorMIC2510
    {
        public static void GenerateCellResults_MIC2510(int bankNumber, int cellNumber, DeviceID device, FetcherXmlDocument xmlDocument, Telbetor.Device.IDeviceFactory deviceFactory)
        {
            // Shared formatting result reused by every section; each section assigns it before
            // reading it.
            NumericResultFormat nrf = null;

            Telbetor.Memory.BankCell.ICellDataFetcher cellDataFetcher = (Telbetor.Memory.BankCell.ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);
            // The fetcher is asked first, so an empty cell is reported without fetching its data.
            if (cellDataFetcher.IsEmpty(bankNumber, cellNumber))
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            CellData cellData = cellDataFetcher.FetchCell(bankNumber, cellNumber);

            // A null fetch is reported as an unexpected meter response, not as an empty cell.
            if (cellData == null)
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            // Data that was fetched but holds nothing is still reported as an empty cell, the same
            // text as the fetcher's own emptiness check.
            if (cellData.IsEmpty())
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }


            // The software version is passed into parsing, and each section below is written only
            // when its part of the result set is non-null.
            CellResultSet mic2510Results = new CellResultSet(cellData.Slots, device.SoftwareVersion);

            // RCONT
            if (mic2510Results.RCONT != null)
            {
                ResultSetMIC2510Rcont rcontSet = mic2510Results.RCONT;

                //Вывод результатов Rcont
                xmlDocument.AddResultSet(new TextWithSubscripts("R(cont) ±200mA"));

                // A negative reading is formatted by its magnitude and then given a minus sign,
                // unless the formatter returned "OFL" or "0.00". For example, a small negative
                // reading whose magnitude formats to "0.00" is shown without a sign.
                if (rcontSet.R < 0)
                {
                    nrf = ResultFormater.Format(MIC2510Ranges.MIC2510RcontRanges, -rcontSet.R);
                    if (nrf.Value != "OFL" && nrf.Value != "0.00")
                    {
                        nrf.Value = "-" + nrf.Value;
                    }
                }
                else
                {
                    nrf = ResultFormater.Format(MIC2510Ranges.MIC2510RcontRanges, rcontSet.R);
                    // Only a positive overflow is replaced with the fixed text "> 400Ω"; a
                    // negative overflow keeps "OFL".
                    if (nrf.Value == "OFL")
                    {
                        nrf.Value = "> 400Ω";
                    }
                }

                // The raw signed R is stored next to the formatted text, with multiplicity fixed
                // at 1 rather than taken from the formatter.
                xmlDocument.AddNumericResult(new TextWithSubscripts("R"), rcontSet.R, "Ω", nrf.Value, nrf.Unit, 1f, (int)ResultID.MIC2510_RCONT_R);
            }

            // RISO
            if (mic2510Results.RISO != null)
            {
                ResultSetMIC2510Riso risoSet = mic2510Results.RISO;
                NumericResultRangeFormat[] Ranges = null;

                #region Определяем диапазон в зависимости от выставленного напряжения
                // VOLTAGE is read without a null check, so a cell with RISO data is expected to
                // carry VOLTAGE too, or this line throws.
                float voltage = mic2510Results.VOLTAGE.Voltage;
                if (risoSet.Wires == RisoWiresMIC2510.WIRE_2WIRE)
                {
                    // For two wires the range table follows the set voltage, using inclusive upper
                    // bounds. For example, 100 V picks the 100 V table, 250 V the 250 V table, and
                    // 1000 V the 1000V/2500V table.
                    if (voltage <= 100)
                    {
                        Ranges = MIC2510Ranges.MIC2510Riso100VRanges;
                    }
                    else if (voltage <= 250)
                    {
                        Ranges = MIC2510Ranges.MIC2510Riso250VRanges;
                    }
                    else if (voltage <= 500)
                    {
                        Ranges = MIC2510Ranges.MIC2510Riso500VRanges;
                    }
                    else if (voltage <= 2500)
                    {
                        Ranges = MIC2510Ranges.MIC2510Riso1000V2500VRanges;
                    }
                    else
                    {
                        Ranges = null;
                    }
                }
                else
                {
                    // Any wiring other than two wires uses the AutoISO table, whatever the
                    // voltage.
                    Ranges = MIC2510Ranges.MIC2510RisoAutoISORanges;
                }
                #endregion

                //Вывод результатов RISO
                // Проходим в цикле по всем парам жил. Выполняем код, одинаковый для данных, не зависящих от типа измерения;

                #region 2 провода
                if (risoSet.Wires == RisoWiresMIC2510.WIRE_2WIRE)
                {
                    // Two-wire results come from the first wire pair only, followed by the cable's
                    // characteristic points.
                    GenerateRISOResults_MIC_2510(risoSet.Cable.WiresPairs[0], risoSet.Wires, Ranges, xmlDocument);
                    // The cast relies on a two-wire set always holding a RisoCable2WiresMIC2510.
                    MeasurementPoint[] charPoints = ((RisoCable2WiresMIC2510)(risoSet.Cable)).Characteristic;
                    if (charPoints != null)
                    {
                        int i = 0;
                        foreach (MeasurementPoint point in charPoints)
                        {
                            // Characteristic points skip their flags, so each uses three
                            // consecutive IDs (resistance, current, time). Point i therefore
                            // starts at MIC2510_RISO_CHAR_RISO_t1 + 3·i; for example, the third
                            // point (i = 2) starts at t1 + 6.
                            GenerateRISOPointResults_MIC_2510(point, (ResultID)(ResultID.MIC2510_RISO_CHAR_RISO_t1 + i * 3), Ranges, xmlDocument, true);
                            i++;
                        }
                    }
                }
                #endregion

                #region 6 проводов
                else
                {
                    //Проход по 3м парам
                    foreach (RisoWiresPairMIC2510 wp in risoSet.Cable.WiresPairs)
                    {
                        // Other wirings write every wire pair the cable holds, each under its own
                        // heading, all with the AutoISO ranges.
                        GenerateRISOResults_MIC_2510(wp, risoSet.Wires, Ranges, xmlDocument);
                    }
                }
                #endregion

                //Напряжение, выставленное на приборе, общая для всех типов измерения, выводит отдельно в самом конце
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "N"), mic2510Results.VOLTAGE.Voltage, "V", mic2510Results.VOLTAGE.Voltage.ToString("#0"), "V", 1f, (int)ResultID.MIC2510_RISO_UN);
            }

            // TEMP
            if (mic2510Results.TEMP != null)
            {
                xmlDocument.AddResultSet(new TextWithSubscripts("Temperature"));
                // Degrees are formatted with the Celsius or Fahrenheit table according to the
                // stored scale. The formatter's unit is then used as both the raw unit and the
                // display unit.
                if (mic2510Results.TEMP.Scale == TemperatureScale.CELSIUS)
                {
                    nrf = ResultFormater.Format(MIC2510Ranges.MIC2510TemperatureCelsiusRanges, mic2510Results.TEMP.Degrees);
                }
                else
                {
                    nrf = ResultFormater.Format(MIC2510Ranges.MIC2510TemperatureFahrenheitRanges, mic2510Results.TEMP.Degrees);
                }
                xmlDocument.AddNumericResult(new TextWithSubscripts("Temperature"), mic2510Results.TEMP.Degrees, nrf.Unit, nrf.Value, nrf.Unit, nrf.Multiplicity, (int)ResultID.MIC2510_TEMPERATURE_TEMP);
            }
        }

        /// <summary>
        /// Writes one wire pair: a heading with the pair's name; Riso, Uiso, leakage current, time
        /// and three flags at BaseID+0 to +6; then the three timed points, the absorption values
        /// and the capacitance. Every ID is BaseID plus a fixed offset, and its label comes from
        /// that ID's enum name.
        /// </summary>
        private static void GenerateRISOResults_MIC_2510(RisoWiresPairMIC2510 pair, RisoWiresMIC2510 wires, NumericResultRangeFormat[] risoRanges, FetcherXmlDocument xmlDocument)
        {
            NumericResultFormat nrf = null;

            #region Номер пары и типы жил, составляющие ее!
            xmlDocument.AddResultSet(pair.PairFullName);
            #endregion

            // RISO
            #region РИЗО
            nrf = ResultFormater.Format(risoRanges, pair.Riso);
            // The risoRanges table chosen by the caller from voltage and wiring formats both this
            // value and the timed points' resistances.
            xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510(pair.BaseID)), pair.Riso, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity,(int)pair.BaseID);
            #endregion

            // UISO
            #region Напряжение для данной пары
            nrf = ResultFormater.Format(MIC2510Ranges.MIC2510UisoVoltageRanges, pair.Uiso);
            xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + 1))), pair.Uiso, "V", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)pair.BaseID + 1);
            #endregion

            // IL
            #region Ток утечки для данной пары
            nrf = ResultFormater.Format(MIC2510Ranges.MIC2510CurrentRanges, pair.IL);
            xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + 2))), pair.IL, "A", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)pair.BaseID + 2);
            #endregion

            // TIME RISO
            #region Время измерения для данной пары
            xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + 3))), pair.Time, "s", System.Convert.ToString(pair.Time), "s", 1f, (int)pair.BaseID + 3);
            #endregion

            #region Результаты измеренений для данной пары
            // HILE
            xmlDocument.AddNumericResultFlag(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + 4))), pair.HiLE ? "YES" : "NO", "YES", "NO", null, (int)pair.BaseID + 4);

            // LIMIT RISO
            xmlDocument.AddNumericResultFlag(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + 5))), pair.Limit ? "YES" : "NO", "YES", "NO", null, (int)pair.BaseID + 5);

            // NOISE RISO
            xmlDocument.AddNumericResultFlag(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + 6))), pair.Noise ? "YES" : "NO", "YES", "NO", null, (int)pair.BaseID + 6);
            #endregion

            #region Количество Id для каждого измерения в зависимости от ((RisoCable2WiresMIC2510.Wires)rso.Cable).Count
            // Offsets from BaseID: the first timed point starts at +7, and each further point
            // starts six IDs later (+13, +19) because a point with flags uses six IDs. The
            // absorption values follow from +25, and the capacitance takes +29.
            int pppsc;
            int pppMinpsc;
            int ABsc;
            if (wires == RisoWiresMIC2510.WIRE_2WIRE)
            {
                pppsc = 7;
                pppMinpsc = 6;
                ABsc = 25;
            }
            else
            {
                pppsc = 7;
                pppMinpsc = 6;
                ABsc = 25;
            }
            #endregion

            // PPP1
            //Этот вызов добавляет в xmlDocument TimePoint и потом все на него похожее
            GenerateRISOPointResults_MIC_2510(pair.MeasurementPoint_t1, (ResultID)(pair.BaseID + pppsc), risoRanges, xmlDocument, false);

            // PPP2
            GenerateRISOPointResults_MIC_2510(pair.MeasurementPoint_t2, (ResultID)(pair.BaseID + pppsc + pppMinpsc), risoRanges, xmlDocument, false);

            // PPP3
            GenerateRISOPointResults_MIC_2510(pair.MeasurementPoint_t3, (ResultID)(pair.BaseID + pppsc + pppMinpsc * 2), risoRanges, xmlDocument, false);

            // AB1
            if (pair.AB1 != null)
            {
                // An absent absorption value is still written, as "---" with value and
                // multiplicity 0, so its ID appears in the document either way.
                nrf = ResultFormater.Format(MIC2510Ranges.MIC2510AbsorptionCoefRanges, pair.AB1.Value);
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + ABsc))), pair.AB1.Value, "", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)pair.BaseID + ABsc);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + ABsc))), 0, "", "---", "", 0, (int)pair.BaseID + ABsc);
            }

            // AB2
            if (pair.AB2 != null)
            {
                nrf = ResultFormater.Format(MIC2510Ranges.MIC2510AbsorptionCoefRanges, pair.AB2.Value);
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + ABsc + 1))), pair.AB2.Value, "", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)pair.BaseID + ABsc + 1);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + ABsc + 1))), 0, "", "---", "", 0, (int)pair.BaseID + ABsc + 1);
            }

            // DAR1
            if (pair.AB1 != null)
            {
                nrf = ResultFormater.Format(MIC2510Ranges.MIC2510AbsorptionCoefRanges, pair.AB1.Value);
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + ABsc + 2))), pair.AB1.Value, "", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)pair.BaseID + ABsc + 2);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + ABsc + 2))), 0, "", "---", "", 0, (int)pair.BaseID + ABsc + 2);
            }

            // DAR2
            if (pair.AB2 != null)
            {
                nrf = ResultFormater.Format(MIC2510Ranges.MIC2510AbsorptionCoefRanges, pair.AB2.Value);
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + ABsc + 3))), pair.AB2.Value, "", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)pair.BaseID + ABsc + 3);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(pair.BaseID + ABsc + 3))), 0, "", "---", "", 0, (int)pair.BaseID + ABsc + 3);
            }

            // C
            int capacitanceResultId = (int)pair.BaseID + ABsc + 4;
            // A capacitance below the smallest range's minimum is shown as "<" followed by that
            // formatted minimum, while the stored raw value stays the actual measurement.
            if (pair.Capacitance < MIC2510Ranges.MIC2510CapRanges[0].MinValue)
            {
                nrf = ResultFormater.Format(MIC2510Ranges.MIC2510CapRanges, MIC2510Ranges.MIC2510CapRanges[0].MinValue);
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(capacitanceResultId))), pair.Capacitance, "F", "<" + nrf.Value, nrf.Unit, nrf.Multiplicity, capacitanceResultId);
            }
            else
            {
                nrf = ResultFormater.Format(MIC2510Ranges.MIC2510CapRanges, pair.Capacitance);
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(capacitanceResultId))), pair.Capacitance, "F", nrf.Value, nrf.Unit, nrf.Multiplicity, capacitanceResultId);
            }

        }

        /// <summary>
        /// Writes a timed point's resistance, current and time at baseResultID+0 to +2. Unless
        /// doNotGenerateFlags is set, it also writes the HiLE, limit and noise flags at +3 to +5.
        /// </summary>
        private static void GenerateRISOPointResults_MIC_2510(MeasurementPoint point, ResultID baseResultID, NumericResultRangeFormat[] risoRanges, FetcherXmlDocument xmlDocument, bool doNotGenerateFlags)
        {
            // An empty point writes nothing at all, so its IDs are missing, unlike the "---"
            // placeholders used for absent absorption values.
            if (!point.Empty)
            {
                NumericResultFormat nrf = null;

                nrf = ResultFormater.Format(risoRanges, point.Resistance);
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510(baseResultID)), point.Resistance, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)baseResultID);

                nrf = ResultFormater.Format(MIC2510Ranges.MIC2510CurrentRanges, point.Current);
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(baseResultID + 1))), point.Current, "A", nrf.Value, nrf.Unit, nrf.Multiplicity,(int)baseResultID + 1);

                //Время, R(T), I(T)
                xmlDocument.AddNumericResult(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(baseResultID + 2))), point.Time, "s", System.Convert.ToString(point.Time), "s", 1f, (int)baseResultID + 2);

                if (!doNotGenerateFlags)
                {
                    // Point flags pass "---" as their third display value, where the pair-level
                    // flags pass null.
                    xmlDocument.AddNumericResultFlag(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(baseResultID + 3))), point.HiLE ? "YES" : "NO", "YES", "NO", "---", (int)baseResultID + 3);
                    xmlDocument.AddNumericResultFlag(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(baseResultID + 4))), point.Limit ? "YES" : "NO", "YES", "NO", "---", (int)baseResultID + 4);
                    xmlDocument.AddNumericResultFlag(new TextWithSubscripts(GetRISOPointResultName_MIC_2510((ResultID)(baseResultID + 5))), point.Noise ? "YES" : "NO", "YES", "NO", "---", (int)baseResultID + 5);
                }

            }
        }
        /// <summary>
        /// Builds the label from the last two underscore-separated parts of the enum name; for
        /// example, MIC2510_RISO_CHAR_RISO_t1 gives "RISO_t1".
        /// </summary>
        private static string GetRISOPointResultName_MIC_2510(ResultID resultID)
        {
            // Enum.GetName returns null for a value with no enum name, so an offset that lands
            // outside the defined results makes Split throw. A name without an underscore makes
            // the index go out of range.
            string[] names = Enum.GetName(typeof(ResultID), resultID).Split('_');
            string ret = names[names.Length - 2] + "_" + names[names.Length - 1];
            return ret;
        }
    }
}
