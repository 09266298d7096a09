/*
 * Turns one stored meter cell into result entries in a FetcherXmlDocument. GenerateCellResults
 * gets the cell fetcher from the device factory and stops early, with only a comment, on empty or
 * unreadable cells. Otherwise it passes the first slot's raw bytes to one of two decoders. Device
 * ID 3 goes to the MIC5000 decoder, and every other ID goes to the shared MICXX00 decoder with
 * either the MIC1000 or the MIC2500 ID and range tables. Each decoder reads little-endian fields
 * at fixed offsets and writes a result set header, then logical, numeric and derived results in a
 * fixed order, with earlier loops setting flags that later loops read.
 */
using System;
using System.Globalization;
using Telbetor.Common;
using Telbetor.Device;
using Telbetor.Memory.BankCell;

namespace Telbetor.Memory.MICXX00
{
    /// <summary>
    /// Holds no instance state: the ID tables are static and the decoders are static, so one
    /// instance can serve any number of cells.
    /// </summary>
    internal class ResultsGeneratorMICXX00 : ICellResultsGenerator
    {
        /// <summary>
        /// Positions into the per-model ResultID arrays. Both arrays list their IDs in this same
        /// order, so reordering one without the other attaches values to the wrong ID.
        /// </summary>
        private enum IDIndex
        {
            RISO_HILE = 0,
            RISO_CABLE = 1,
            RISO_UNOM = 2,
            RISO_UISO = 3,
            RISO_R1 = 4,
            RISO_R2 = 5,
            RISO_R3 = 6,
            RISO_T1 = 7,
            RISO_T2 = 8,
            RISO_T3 = 9,
            RISO_AB1 = 10,
            RISO_AB2 = 11,
            R_R = 12
        }

        /// <summary>
        /// Indexed through IDIndex, with 13 entries, one for each enum member.
        /// </summary>
        private static readonly ResultID[] MIC1000ResultIDs = new ResultID[]
            {
                ResultID.MIC1000_RISO_HILE,
                ResultID.MIC1000_RISO_CABLE,
                ResultID.MIC1000_RISO_UNOM,
                ResultID.MIC1000_RISO_UISO,
                ResultID.MIC1000_RISO_R1,
                ResultID.MIC1000_RISO_R2,
                ResultID.MIC1000_RISO_R3,
                ResultID.MIC1000_RISO_T1,
                ResultID.MIC1000_RISO_T2,
                ResultID.MIC1000_RISO_T3,
                ResultID.MIC1000_RISO_AB1,
                ResultID.MIC1000_RISO_AB2,
                ResultID.MIC1000_R_R
            };

        /// <summary>
        /// Kept in the same order as MIC1000ResultIDs so the shared decoder can use either table
        /// unchanged.
        /// </summary>
        private static readonly ResultID[] MIC2500ResultIDs = new ResultID[]
            {
                ResultID.MIC2500_RISO_HILE,
                ResultID.MIC2500_RISO_CABLE,
                ResultID.MIC2500_RISO_UNOM,
                ResultID.MIC2500_RISO_UISO,
                ResultID.MIC2500_RISO_R1,
                ResultID.MIC2500_RISO_R2,
                ResultID.MIC2500_RISO_R3,
                ResultID.MIC2500_RISO_T1,
                ResultID.MIC2500_RISO_T2,
                ResultID.MIC2500_RISO_T3,
                ResultID.MIC2500_RISO_AB1,
                ResultID.MIC2500_RISO_AB2,
                ResultID.MIC2500_R_R
            };

        #region ICellResultsGenerator Members

        /// <summary>
        /// Three early exits each leave a single cell comment and no result set: the fetcher
        /// reports the cell empty, the fetch returns null, or the fetched CellData reports itself
        /// empty.
        /// </summary>
        public void GenerateCellResults(int bankNumber, int cellNumber, int cellsToFetchCount, DeviceID deviceID,
            FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory)
        {
            // The cast requires the factory to return an ICellDataFetcher for MemoryType.CELLS;
            // any other type throws InvalidCastException.
            ICellDataFetcher cellDataFetcher = (ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.CELLS);

            if (cellDataFetcher.IsEmpty(bankNumber, cellNumber))
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            CellData cellData = cellDataFetcher.FetchCell(bankNumber, cellNumber);

            if (cellData == null)
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            if (cellData.IsEmpty())
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            // ID 3 has its own record layout and fixed MIC5000 IDs, so no tables are picked for
            // it.
            if (deviceID.ID == 3)
            {
                GenerateCellResults_MIC5000(cellData.Slots[0].Data, xmlDocument);
                return;
            }

            // Only ID 1 selects the MIC1000 tables; any other ID that reaches here, such as 2 or
            // 7, gets the MIC2500 tables.
            ResultID[] ids = deviceID.ID == 1 ? MIC1000ResultIDs : MIC2500ResultIDs;
            NumericResultRangeFormat[][] ranges =
                deviceID.ID == 1 ? MICXX00Ranges.MIC1000Ranges : MICXX00Ranges.MIC2500Ranges;

            // Only the first slot's bytes are decoded, and the software version string decides the
            // nominal-voltage tolerance.
            GenerateCellResults_MICXX00(ids, ranges, cellData.Slots[0].Data, deviceID.SoftwareVersion, xmlDocument);
        }

        #endregion

        /// <summary>
        /// The first byte selects the mode: 0x00 or 0x80 is an insulation test, 0x01 or 0x81 an Rx
        /// measurement, 0xFF an empty cell, and anything else is reported as an unexpected
        /// response. Two layouts are accepted. One is a 23-byte record whose third time is a single
        /// byte, which shifts every later field down by one. The other is a longer record with a
        /// two-byte third time and a nominal-voltage byte.
        /// </summary>
        protected static void GenerateCellResults_MICXX00(ResultID[] IDs, NumericResultRangeFormat[][] ranges,
            byte[] data, string meterSoftwareVersion, FetcherXmlDocument xmlDocument)
        {
            // Subtracted from every field position after byte 6: 1 for the 23-byte layout and 0
            // otherwise.
            int offset = 0;

            // A single byte other than 0xFF cannot hold any record.
            if (data.Length == 1 && data[0] != 0xFF)
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            // 0xFF in the first byte marks an empty cell whatever the length.
            if (data[0] == 0xFF)
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            NumericResultFormat rangeFormat;
            ResultID currentID;

            if (data[0] == 0x00 || data[0] == 0x80)
            {
                currentID = ResultID.EMPTY; // write some ID for future calculations of results 

                // Bit 7 of the mode byte: 0x80 sets this flag and 0x00 clears it.
                bool highLEnvironment = ((data[0] & 128) != 0);
                bool cableFault = false;

                ushort tMeasured = 0;

                bool nomVoltageReceived = false;

                // Times T1 to T3 in seconds, where 0 means not measured.
                ushort[] tMeasuredCalc = new ushort[3] { 0, 0, 0 };
                ushort nomVoltage = 0;

                // In the short layout, byte 6 alone is T3 and no nominal voltage is present, so
                // nomVoltageReceived stays false.
                if (data.Length == 23)
                {
                    tMeasuredCalc[2] = data[6];
                    offset = 1;
                }
                else
                {
                    // Byte 1 holds the nominal voltage in tens of volts; values under 5, meaning
                    // under 50 V, are treated as not sent.
                    if (data[1] >= 5)
                        nomVoltageReceived = true;
                    tMeasuredCalc[2] = Fetcher.LsbBytesToUshort(data, 6);
                }

                tMeasuredCalc[0] = Fetcher.LsbBytesToUshort(data, 2);
                tMeasuredCalc[1] = Fetcher.LsbBytesToUshort(data, 4);

                // With offset 1 the voltage and resistance floats sit at 7, 11, 15 and 19, ending
                // at byte 22 of the 23-byte record; otherwise they sit at 8, 12, 16 and 20.
                float tempVoltage = Fetcher.LsbBytesToFloat(data, 8 - offset);

                float[] tempResistances = new float[]
					{
						Fetcher.LsbBytesToFloat(data, 12 - offset),
						Fetcher.LsbBytesToFloat(data, 16 - offset),
						Fetcher.LsbBytesToFloat(data, 20 - offset)
					};

                // A negative measured voltage is shown as 0 V.
                if (tempVoltage < 0f)
                    tempVoltage = 0f;

                if (nomVoltageReceived)
                {
                    // For example, byte 1 = 50 gives 500 V.
                    nomVoltage = (ushort)(data[1] * 10);

                    float meterSoftwareVersionNumber = 0;
                    try
                    {
                        // Uses '.' as the decimal separator whatever the current culture, so the
                        // first four characters "1.07" parse as 1.07.
                        NumberFormatInfo provider = new NumberFormatInfo();
                        provider.NumberDecimalSeparator = ".";

                        meterSoftwareVersionNumber = Convert.ToSingle(meterSoftwareVersion.Substring(0, 4), provider);

                    }
                    catch (Exception)
                    {
                        // Any parse failure, including a null string or one shorter than four
                        // characters, falls back to 1.08 and so selects the narrower
                        // newer-firmware window.
                        meterSoftwareVersionNumber = 1.08f;
                    }
                    // HANDLE OUTSIDE METER'S DOCUMENT temporary fix for meter versions below v.1.08 measuring nominal voltages greater than 100V
                    // reason: there was a bug in meter sofware which caused the measured voltage to be incorrectly rounded.
                    if (meterSoftwareVersionNumber < 1.08f)
                    {
                        // assume 10% inaccuracy 
                        if (tempVoltage < (nomVoltage * 0.90f) || tempVoltage > (nomVoltage * 1.10f))
                            cableFault = true;
                    }
                    else
                    {
                        // For 500 V nominal the measured voltage must lie in 500 to 550 V here,
                        // against 450 to 550 V for older firmware; outside that window the cable
                        // is flagged.
                        if (tempVoltage < nomVoltage || tempVoltage > (nomVoltage * 1.10f))
                            cableFault = true;
                    }
                }

                // -2 in the first resistance sets the flag too, whatever the voltage.
                if (tempResistances[0] == -2f)
                    cableFault = true;

                // generate XML file

                xmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO"));

                xmlDocument.AddLogicalResult(new TextWithSubscripts("HiLE", null), cableFault ? "YES" : "NO", "YES", "NO", null, (int)IDs[(int)IDIndex.RISO_HILE]);
                xmlDocument.AddLogicalResult(new TextWithSubscripts("Cable", null), highLEnvironment ? "YES" : "NO", "YES", "NO", null, (int)IDs[(int)IDIndex.RISO_CABLE]);
                // The nominal voltage appears only when byte 1 supplied it, and it is written as a
                // whole number without range formatting.
                if (nomVoltageReceived)
                    xmlDocument.AddNumericResult(new TextWithSubscripts("U", "NOM"), nomVoltage, "V", nomVoltage.ToString(), "V", 1f, (int)IDs[(int)IDIndex.RISO_UNOM]);
                // Formatted with the fourth range table of the chosen model.
                rangeFormat = ResultFormater.FormatMIC(ranges[3], tempVoltage);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), tempVoltage, "V", rangeFormat.Value,
                                             rangeFormat.Unit, rangeFormat.Multiplicity, (int)IDs[(int)IDIndex.RISO_UISO]);

                // Shared by the resistance, time and absorption loops. The resistance loop sets
                // it, the time loop then overwrites it, so the absorption ratios finally depend on
                // which times are valid.
                bool[] effMeasured = new bool[3];

                // When cableFault is set, no resistance, time or absorption results are written. A
                // resistance of exactly 0 writes nothing and leaves its flag unset.
                for (int i = 0; i < tempResistances.Length && !cableFault; i++)
                {
                    switch (i)
                    {
                        case 0: currentID = IDs[(int)IDIndex.RISO_R1]; break;
                        case 1: currentID = IDs[(int)IDIndex.RISO_R2]; break;
                        case 2: currentID = IDs[(int)IDIndex.RISO_R3]; break;
                    }

                    // -1 is written as OFL. The stored value then becomes 0, so any absorption
                    // ratio that uses it comes out as 0, infinite or NaN and ends that loop.
                    if (tempResistances[i] == -1f) // overload
                    {
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), 0f, "Ω", "OFL", "", 1f, (int)currentID);
                        tempResistances[i] = 0f; // set to fail result in further calaculations;
                        effMeasured[i] = true; // set to pass result
                    }
                    else if (tempResistances[i] > 0f)
                    {
                        rangeFormat = ResultFormater.FormatMIC(ranges[(int)MICXX00RangeType.RISO], tempResistances[i]);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), tempResistances[i], "Ω",
                            rangeFormat.Value, rangeFormat.Unit, rangeFormat.Multiplicity, (int)currentID);
                        effMeasured[i] = true; // set to pass result
                    }
                    else if (tempResistances[i] < 0)
                    {
                        // negative number and not -2(UFL) or -1(OFL);
                        // send resistance as error code
                        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), tempResistances[i], "Ω", "error", "unknown", 0f, (int)currentID);
                    }
                }


                // Uses the same slot order as the resistances, so effMeasured[i] now reflects time
                // i instead of resistance i.
                for (int i = 0; i < tMeasuredCalc.Length && !cableFault; i++)
                {
                    switch (i)
                    {
                        case 0: currentID = IDs[(int)IDIndex.RISO_T1]; break;
                        case 1: currentID = IDs[(int)IDIndex.RISO_T2]; break;
                        case 2: currentID = IDs[(int)IDIndex.RISO_T3]; break;
                    }

                    // Valid times lie between 1 and MeterParams.MICxxxxTmax seconds; larger values
                    // are written with the label error and clear the flag.
                    if (tMeasuredCalc[i] > 0 && tMeasuredCalc[i] <= MeterParams.MICxxxxTmax)
                    {
                        xmlDocument.AddNumericResult(new TextWithSubscripts("T", Convert.ToString(i + 1)), tMeasuredCalc[i], "s",
                            tMeasuredCalc[i].ToString(), "s", 1.0f, (int)currentID);
                        effMeasured[i] = true;
                    }
                    else if (tMeasuredCalc[i] == 0)
                    {
                        effMeasured[i] = false;
                    }
                    else
                    {
                        xmlDocument.AddNumericResult(new TextWithSubscripts("T", Convert.ToString(i + 1)), tMeasuredCalc[i], "s",
                            "error", "s", 1.0f, (int)currentID);
                        effMeasured[i] = false;
                    }
                }

                // Ab1 = R2/R1 and Ab2 = R3/R2, each counting a resistance only where its
                // effMeasured flag is set.
                float[] CoeffAbs = new float[2];

                for (int i = 0; i < CoeffAbs.Length && !cableFault; i++)
                {
                    switch (i)
                    {
                        case 0: currentID = IDs[(int)IDIndex.RISO_AB1]; break;
                        case 1: currentID = IDs[(int)IDIndex.RISO_AB2]; break;
                    }

                    // An unset flag contributes 0: a zero divisor gives Infinity or NaN and a zero
                    // numerator gives 0, and all of these fail the test below. For example, R1 =
                    // 200 and R2 = 300, both flagged, give Ab1 = 1.5.
                    CoeffAbs[i] = (effMeasured[i + 1] ? tempResistances[i + 1] : 0f) / (effMeasured[i] ? tempResistances[i] : 0f);

                    // The first ratio that fails ends the loop, so Ab2 is never written without
                    // Ab1.
                    if (CoeffAbs[i] > 0f && !float.IsInfinity(CoeffAbs[i]) && !float.IsNaN(CoeffAbs[i]))
                    {
                        rangeFormat = ResultFormater.FormatMIC(ranges[(int)MICXX00RangeType.Ab], CoeffAbs[i]);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("Ab", Convert.ToString(i + 1)), CoeffAbs[i],
                            "", rangeFormat.Value, rangeFormat.Unit, rangeFormat.Multiplicity, (int)currentID);
                    }
                    else
                        break;
                }

            }
            else if (data[0] == 0x01 || data[0] == 0x81) // Rx mode
            {
                // Rx mode holds one resistance float, at byte 11 in the 23-byte layout and at byte
                // 12 otherwise; negative values are shown as 0.
                float rs;

                if (data.Length == 23)
                    rs = Fetcher.LsbBytesToFloat(data, 11);
                else
                    rs = Fetcher.LsbBytesToFloat(data, 12);

                if (rs < 0f)
                    rs = 0f;

                xmlDocument.AddResultSet(new TextWithSubscripts("R", null));

                // Uses the Rs entry of the model's range tables and the R_R ID.
                rangeFormat = ResultFormater.FormatMIC(ranges[(int)MICXX00RangeType.Rs], rs);
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", null), rs, "Ω", rangeFormat.Value,
                                             rangeFormat.Unit, rangeFormat.Multiplicity, (int)IDs[(int)IDIndex.R_R]);
            }
            else
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
            }
        }

        /// <summary>
        /// Decodes the fixed MIC5000 layout. Byte 0 is the status and bytes 2-3 the nominal
        /// voltage; three resistance floats start at byte 4, three current floats at byte 16, the
        /// measured voltage float is at 28 and three ushort times start at 32, so reads run through
        /// byte 37. Results use fixed MIC5000 IDs and the MIC5000 range tables with Format rather
        /// than FormatMIC.
        /// </summary>
        protected static void GenerateCellResults_MIC5000(byte[] data, FetcherXmlDocument xmlDocument)
        {
            // Same too-short and empty checks as the MICXX00 decoder.
            if (data.Length == 1 && data[0] != 0xFF)
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            if (data[0] == 0xFF)
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            NumericResultFormat rangeFormat;
            ResultID currentID = ResultID.EMPTY; // write some ID for future calculations of results 

            // read data from cell
            bool cableFault = ((data[0] == 0x02) ? true : false);
            // Set only from the -2 code in R1 below. It suppresses the resistance, time and
            // absorption loops and cuts the current loop to its first slot.
            bool highLEnvironment = false;

            // Little-endian: bytes 0xF4 then 0x01 give 500 V.
            ushort nomVoltage = (ushort)((data[2] | (data[3] << 8)));

            float tempVoltage = Fetcher.LsbBytesToFloat(data, 28);

            float[] tempResistances = new float[]
			    {
				    Fetcher.LsbBytesToFloat(data, 4),
				    Fetcher.LsbBytesToFloat(data, 8),
				    Fetcher.LsbBytesToFloat(data, 12)
			    };

            // Filled by the resistance loop and read by the current loop, then overwritten by the
            // time loop and read by the absorption loop, so the loops must keep this order.
            bool[] isFilled = new bool[3];
            float[] tempCurrents = new float[]
			    {
				    Fetcher.LsbBytesToFloat(data, 16),
				    Fetcher.LsbBytesToFloat(data, 20),
				    Fetcher.LsbBytesToFloat(data, 24)
			    };
            ushort[] timeDiagnosticI = new ushort[]
			    {
				    Fetcher.LsbBytesToUshort(data, 32),
				    Fetcher.LsbBytesToUshort(data, 34),
				    Fetcher.LsbBytesToUshort(data, 36)
			    };
            float[] CoefAbs = new float[2];

            if (tempVoltage < 0f)
                tempVoltage = 0f;

            if (tempResistances[0] == -2f)
                highLEnvironment = true;

            // generate XML file

            xmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO"));

            xmlDocument.AddLogicalResult(new TextWithSubscripts("HiLE", null), highLEnvironment ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MIC5000_RISO_HILE);
            xmlDocument.AddLogicalResult(new TextWithSubscripts("Cable", null), cableFault ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MIC5000_RISO_CABLE);
            // Unlike the MICXX00 path, the nominal voltage is written every time.
            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "NOM"), nomVoltage, "V", nomVoltage.ToString(), "V", 1f, (int)ResultID.MIC5000_RISO_UNOM);
            rangeFormat = ResultFormater.Format(MICXX00Ranges.MIC5000LastVoltage, tempVoltage);
            xmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), tempVoltage, "V", rangeFormat.Value,
                                         rangeFormat.Unit, rangeFormat.Multiplicity, (int)ResultID.MIC5000_RISO_UISO);

            // -1 is written as OFL and becomes 0 for the ratios. A resistance of exactly 0 writes
            // nothing and leaves its slot unfilled.
            for (int i = 0; i < tempResistances.Length && !highLEnvironment; ++i)
            {
                switch (i)
                {
                    case 0: currentID = ResultID.MIC5000_RISO_R1; break;
                    case 1: currentID = ResultID.MIC5000_RISO_R2; break;
                    case 2: currentID = ResultID.MIC5000_RISO_R3; break;
                }

                if (tempResistances[i] == -1f) // overload
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), 0f, "Ω", "OFL", "", 1f, (int)currentID);
                    tempResistances[i] = 0f; // set to fail result in further calaculations;
                    isFilled[i] = true;
                }
                else if (tempResistances[i] > 0f)
                {
                    rangeFormat = ResultFormater.Format(MICXX00Ranges.MIC5000ResistanceRanges, tempResistances[i]);

                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), tempResistances[i], "Ω", rangeFormat.Value,
                        rangeFormat.Unit, rangeFormat.Multiplicity, (int)currentID);
                    isFilled[i] = true;
                }
                else if (tempResistances[i] < 0)
                    // negative number and not -2(UFL) or -1(OFL);
                    // send resistance as error code
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), tempResistances[i], "Ω", "error", "unknown", 0f, (int)currentID);
            }
            // This loop also runs when highLEnvironment is set, but then it writes only I1 and
            // stops. Otherwise a current is written only for a slot whose resistance was written
            // as OFL or as a positive value.
            for (int i = 0; i < tempCurrents.Length; ++i)
            {
                switch (i)
                {
                    case 0: currentID = ResultID.MIC5000_RISO_I1; break;
                    case 1: currentID = ResultID.MIC5000_RISO_I2; break;
                    case 2: currentID = ResultID.MIC5000_RISO_I3; break;
                }

                // A current of exactly 0 writes nothing.
                if ((isFilled[i] == true) || highLEnvironment == true)
                {
                    if (tempCurrents[i] == -1f) // overload
                        xmlDocument.AddNumericResult(new TextWithSubscripts("I", Convert.ToString(i + 1)), 0f, "A", "UFL", "", 1f, (int)currentID);
                    else if (tempCurrents[i] > 0f)
                    {
                        rangeFormat = ResultFormater.Format(MICXX00Ranges.MIC5000CurrentRanges, tempCurrents[i]);
                        xmlDocument.AddNumericResult(new TextWithSubscripts("I", Convert.ToString(i + 1)), tempCurrents[i], "A", rangeFormat.Value,
                            rangeFormat.Unit, rangeFormat.Multiplicity, (int)currentID);
                    }
                    else if (tempCurrents[i] < 0f)
                        // negative number and not -2(UFL) or -1(OFL);
                        // send current as error code
                        xmlDocument.AddNumericResult(new TextWithSubscripts("I", Convert.ToString(i + 1)), tempCurrents[i], "A", "error", "unknown", 0f, (int)currentID);
                }
                if (highLEnvironment)
                    // no more measurements are meaningful
                    break;
            }

            // Same rule as the MICXX00 times: 1 to MICxxxxTmax seconds is valid, 0 is absent and
            // anything above is written as error. Each outcome resets isFilled for the ratios.
            for (int i = 0; i < timeDiagnosticI.Length && !highLEnvironment; ++i)
            {
                switch (i)
                {
                    case 0: currentID = ResultID.MIC5000_RISO_T1; break;
                    case 1: currentID = ResultID.MIC5000_RISO_T2; break;
                    case 2: currentID = ResultID.MIC5000_RISO_T3; break;
                }

                if (timeDiagnosticI[i] > 0 && timeDiagnosticI[i] <= MeterParams.MICxxxxTmax)
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("T", Convert.ToString(i + 1)), timeDiagnosticI[i], "s",
                        timeDiagnosticI[i].ToString(), "s", 1.0f, (int)currentID);
                    isFilled[i] = true;
                }
                else if (timeDiagnosticI[i] == 0)
                {
                    isFilled[i] = false;
                }
                else
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("T", Convert.ToString(i + 1)), timeDiagnosticI[i], "s",
                        "error", "s", 1.0f, (int)currentID);
                    isFilled[i] = false;
                }
            }

            for (int i = 0; i < CoefAbs.Length && !highLEnvironment; ++i)
            {
                switch (i)
                {
                    case 0: currentID = ResultID.MIC5000_RISO_AB1; break;
                    case 1: currentID = ResultID.MIC5000_RISO_AB2; break;
                }

                // Unfilled slots count as 0. For example, R1 = 1000 and R2 = 1300 with valid T1
                // and T2 give Ab1 = 1.3, while a zero, infinite or NaN ratio ends the loop.
                CoefAbs[i] = (isFilled[i + 1] ? tempResistances[i + 1] : 0f) / (isFilled[i] ? tempResistances[i] : 0f);

                if (CoefAbs[i] > 0f && !float.IsInfinity(CoefAbs[i]) && !float.IsNaN(CoefAbs[i]))
                {
                    rangeFormat = ResultFormater.Format(MICXX00Ranges.MIC5000AbsorptionCoefficients, CoefAbs[i]);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("Ab", Convert.ToString(i + 1)), CoefAbs[i],
                        "", rangeFormat.Value, rangeFormat.Unit, rangeFormat.Multiplicity, (int)currentID);
                }
                else
                    break;
            }
        }
    }
}
