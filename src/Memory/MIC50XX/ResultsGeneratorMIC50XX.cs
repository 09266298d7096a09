/*
 * Turns one stored memory cell into XML results. It asks the device factory for the bank/cell
 * fetcher and writes a comment instead of results when the cell is empty or the reply is unusable.
 * Otherwise it decodes the cell's slots into a CellResultSet and writes a contact-resistance
 * section (device ID 38 only) and an insulation-resistance section. Each raw value goes through
 * ResultFormater with a range table to get its display text and unit, and is then written under a
 * fixed numeric ID. RisoRanges picks the resistance table from a test voltage for both the main
 * reading and each timed point, and the points' scaled values also feed the two ratio results.
 */
using System;
using System.Globalization;

namespace Telbetor.Memory.MIC50XX
{
	internal class ResultsGeneratorMIC50XX : ICellResultsGenerator
	{
		/// <summary>
		/// Maps a voltage to the table for the highest listed step not above it. For example, 600
		/// fails &lt; 500 and passes &lt; 750, so it gets the 500 V table. Anything from 5000 up
		/// gets the 5000 V table, and a NaN input fails every comparison and returns null.
		/// </summary>
		private NumericResultRangeFormat[] RisoRanges(float Up)
		{
			NumericResultRangeFormat[] risoRanges = null;

			if (Up < 100)
				risoRanges = MIC50XXRanges.MIC50XXRiso50VRanges;
			else if (Up < 250)
				risoRanges = MIC50XXRanges.MIC50XXRiso100VRanges;
			else if (Up < 500)
				risoRanges = MIC50XXRanges.MIC50XXRiso250VRanges;
			else if (Up < 750)
				risoRanges = MIC50XXRanges.MIC50XXRiso500VRanges;
			else if (Up < 1000)
				risoRanges = MIC50XXRanges.MIC50XXRiso750VRanges;
			else if (Up < 1500)
				risoRanges = MIC50XXRanges.MIC50XXRiso1000VRanges;
			else if (Up < 2000)
				risoRanges = MIC50XXRanges.MIC50XXRiso1500VRanges;
			else if (Up < 2500)
				risoRanges = MIC50XXRanges.MIC50XXRiso2000VRanges;
			else if (Up < 3000)
				risoRanges = MIC50XXRanges.MIC50XXRiso2500VRanges;
			else if (Up < 3500)
				risoRanges = MIC50XXRanges.MIC50XXRiso3000VRanges;
			else if (Up < 4000)
				risoRanges = MIC50XXRanges.MIC50XXRiso3500VRanges;
			else if (Up < 5000)
				risoRanges = MIC50XXRanges.MIC50XXRiso4000VRanges;
			else if (Up >= 5000)
				risoRanges = MIC50XXRanges.MIC50XXRiso5000VRanges;
			else
				risoRanges = null;

			return risoRanges;
		}

		public void GenerateCellResults(int bankNumber, int cellNumber, int totalCellsToFetchCount,
			DeviceID device, FetcherXmlDocument xmlDocument, Device.IDeviceFactory deviceFactory)
		{
			// IsEmpty is asked first, and FetchCell runs only for a cell it does not report as
			// empty.
			BankCell.ICellDataFetcher fetcher = (BankCell.ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);

			if (fetcher.IsEmpty(bankNumber, cellNumber))
			{
				xmlDocument.AddCellComment("Empty cell");
				return;
			}

			Telbetor.Memory.BankCell.CellData cellData = fetcher.FetchCell(bankNumber, cellNumber);

			// A null cell is reported with its own warning, separate from the empty-cell comment.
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

			NumericResultFormat format;

			// Each section below runs only when its result set is non-null, so a cell can produce
			// either section, both or neither.
			CellResultSet results = new CellResultSet(cellData.Slots, device.SoftwareVersion);

			//RCONT
			if (results.RCONT != null && device.ID == 38)
			{
				MIC50XX.Rcont.ResultSetMIC50XXRcont rcont = results.RCONT;
				xmlDocument.AddResultSet(new TextWithSubscripts("R(cont) ±200mA"));
				// Display "-" sign to the left of "OFL" if < 0.00
				if (rcont.Resistance < 0)
				{
					// A negative reading is formatted by its magnitude and the sign is then put
					// back. This is skipped when the text is the overflow marker or "0.00", so
					// "-OFL" and "-0.00" never appear.
					format = ResultFormater.Format(
						MIC50XXRanges.MIC50XXRcontRanges, -rcont.Resistance);

					if (format.Value != "OFL" && format.Value != "0.00")
						format.Value = "-" + format.Value;
				}
				else
				{
					format = ResultFormater.Format(
						MIC50XXRanges.MIC50XXRcontRanges, rcont.Resistance);

					// Positive overflow is shown as "> 400Ω" instead of the bare marker.
					if (format.Value == "OFL")
						format.Value = "> 400Ω";
				}

				xmlDocument.AddNumericResult(
					new TextWithSubscripts("R"),
					rcont.Resistance, "Ω", format.Value, format.Unit, 1f, 24042);

				// Verdict is "---" when no limit is set; otherwise it is BAD if the out-of-range
				// flag is on, else GOOD.
				string limit = (results.RCONT.Flags.ResistanceLimitSet ? "YES" : "NO");
				string verdict = (results.RCONT.Flags.ResistanceLimitSet ? (results.RCONT.Flags.ResistanceOutOfRange ? "BAD" : "GOOD") : "---");

				xmlDocument.AddNumericResultFlag(
					new TextWithSubscripts("Limit", "Rcont"), limit,
					"YES", "NO", "", 24043);

				xmlDocument.AddNumericResultFlag(
					new TextWithSubscripts("Verdict", "Rcont"), verdict,
					"GOOD", "BAD", "---", 24044);

				if (results.RCONT.Flags.ResistanceLimitSet)
				{
					format = ResultFormater.Format(
						MIC50XXRanges.MIC50XXRcontRanges, rcont.LimitResistance);

					xmlDocument.AddNumericResult(
						new TextWithSubscripts("RcontLimit", ""),
						rcont.LimitResistance, "Ω", format.Value, format.Unit, 1f, 24045);
				}
			}

			//RISO
			if (results.RISO != null)
			{
				MIC50XX.Riso.ResultSetMIC50XXRiso value = results.RISO;

				// The set title follows the first of the three basic-flag modes that is on; if
				// none is on, no title row is added.
				if (results.BASIC_FLAGS.RisoState)
					xmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO"));
				else if (results.BASIC_FLAGS.RisoSVState)
					xmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO SS"));
				else if (results.BASIC_FLAGS.RisoDDState)
					xmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO DD"));

				float Up = results.RISO.NominalVoltage;
				NumericResultRangeFormat[] risoRanges = RisoRanges(Up);

				// The nominal voltage is written with no decimal places.
				xmlDocument.AddNumericResult(
						new TextWithSubscripts("U", "n"), results.RISO.NominalVoltage,
						"V", results.RISO.NominalVoltage.ToString("#0"), "V", 1f, 24000);

				// The table chosen from the nominal voltage sets how the main resistance is
				// displayed, so a 1000 V test uses the 1000 V table.
				format = ResultFormater.Format(risoRanges, value.Resistance);
				xmlDocument.AddNumericResult(
					new TextWithSubscripts("R", "ISO"), value.Resistance,
					"Ω", format.Value, format.Unit, 1f, 24001);

				//mic5000ii < 2.20 does not send flags HiLE and I Limit when
				if (results.BASIC_FLAGS != null && !results.BASIC_FLAGS.RisoDDState)
				{
					// These three flag rows are written for the plain and step modes, never for
					// the DD mode.
					xmlDocument.AddNumericResultFlag(
						new TextWithSubscripts("HiLE"), (value.Flags.Hile ? "YES" : "NO"), "YES", "NO", null, 24005);

					xmlDocument.AddNumericResultFlag(
						new TextWithSubscripts("LIMIT I!"), (value.Flags.LimitI ? "YES" : "NO"), "YES", "NO", null, 24006);

					xmlDocument.AddNumericResultFlag(
						new TextWithSubscripts("NOISE!"), (value.Flags.Noise ? "YES" : "NO"), "YES", "NO", null, 24007);
				}

				string limit, verdict;
				// Limit and verdict rows are written only for device ID 38, and the verdict row is
				// left out when HiLE is set.
				if (device.ID == 38)
				{
					limit = (results.RISO.Flags.ControlLimit ? "YES" : "NO");
					verdict = (results.RISO.Flags.ControlLimit ? (results.RISO.Flags.RisoOutOfMaximumRange ? "BAD" : "GOOD") : "---");

					xmlDocument.AddNumericResultFlag(new TextWithSubscripts("Limit", "Riso"), limit,
						"YES", "NO", "", 24038);

					if (!value.Flags.Hile)
					{
						xmlDocument.AddNumericResultFlag(new TextWithSubscripts("Verdict", "Riso"), verdict,
							"GOOD", "BAD", "---", 24039);
					}

					if (results.RISO.Flags.ControlLimit)
					{
						// The limit is always formatted with the 5000 V table, whatever the
						// nominal voltage.
						format = ResultFormater.Format(MIC50XXRanges.MIC50XXRiso5000VRanges, value.LimitResistance);
						xmlDocument.AddNumericResult(new TextWithSubscripts("RISOLimit"),
						value.LimitResistance, "Ω", format.Value, format.Unit, 1f, 24040);
					}
				}

				// Voltage is shown as its absolute value and keeps the table's multiplicity, while
				// the current and time rows pass 1.
				format = ResultFormater.Format(MIC50XXRanges.MIC50XXUisoVoltageRanges, Math.Abs(value.Voltage));
				xmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), Math.Abs(value.Voltage),
					"V", format.Value, format.Unit, format.Multiplicity, 24002);

				format = ResultFormater.Format(MIC50XXRanges.MIC50XXCurrentRanges, value.Current);
				xmlDocument.AddNumericResult(new TextWithSubscripts("IL"), value.Current,
					"A", format.Value, format.Unit, 1f, 24003);

				format = ResultFormater.Format(MIC50XXRanges.MIC50XXRisoTimeRanges, value.Time);
				// A time of 6000 or more is shown as "----" with no unit.
				if (value.Time >= 6000)
				{
					format.Value = "----";
					format.Unit = string.Empty;
				}

				xmlDocument.AddNumericResult(new TextWithSubscripts("T"), value.Time,
					"s", format.Value, format.Unit, 1f, 24004);

				if (results.BASIC_FLAGS != null && !results.BASIC_FLAGS.RisoDDState)
				{
					// Three timed points in plain mode and five when the step-voltage flag is set.
					// This is the same rule ResultSetMIC50XXRiso uses to size Points, so the
					// indexing below stays within that array.
					int MAX_ELEMENTS = 3; /// MIC-5000 / MIC-5000ll 
					if (results.BASIC_FLAGS.RisoSVState)
						MAX_ELEMENTS = 5;/// MIC-5000n2 || MIC-5000n3

					// Each slot holds one point's resistance on a common scale. A slot stays NaN
					// if its point is empty or its display text did not parse, and the ratios
					// below skip NaN slots.
					float[] CurrentDropTimeValue = new float[MAX_ELEMENTS];//Double-point wizard (1 - 10s || 10 - 60s)
					for (int m = 0; m < MAX_ELEMENTS; m++)
					{
						CurrentDropTimeValue[m] = float.NaN;
					}

					for (int i = 0; i < MAX_ELEMENTS; i++)
					{
						// An empty point writes no rows at all, and its block of IDs is left
						// unused.
						if (!value.Points[i].Empty)
						{
							format = ResultFormater.Format(MIC50XXRanges.MIC50XXUisoVoltageRanges, Math.Abs(value.Points[i].Voltage));

							// Underflow on a point voltage is shown as "----". Each point i writes
							// IDs from base + 5 × i, so the second point (i = 1) uses 24013 to
							// 24017.
							if (format.Value == "UFL")
								format.Value = "----";

							// Voltage Uisot1, Uisot2, Uisot3, Uisot4, Uisot5
							xmlDocument.AddNumericResult(new TextWithSubscripts("UISO", "t" + (i + 1)), Math.Abs(value.Points[i].Voltage),
								"V", format.Value, format.Unit, format.Multiplicity, 24008 + i * 5);

							// In step mode each point's test voltage is an equal share of the
							// nominal. For example, 5000 V over 5 points gives 1000, 2000, 3000,
							// 4000 and 5000 V, each choosing its own table. In other modes every
							// point uses the nominal voltage.
							float riso = value.NominalVoltage;
							if (results.BASIC_FLAGS.RisoSVState)
							{
								riso = value.NominalVoltage / MAX_ELEMENTS * (i + 1);
							}
							risoRanges = RisoRanges(riso);

							//RISO t1, RISO t2, RISO t3, RISO t4, RISO t5
							format = ResultFormater.Format(risoRanges, value.Points[i].Resistance);
							xmlDocument.AddNumericResult(new TextWithSubscripts("RISO", "t" + (i + 1)), value.Points[i].Resistance,
								"Ω", format.Value, format.Unit, 1f, 24009 + i * 5);

							// To calculater R60 and R600
							float RisoResult = 0;
							// The ratio input comes from the displayed, rounded text, not from the
							// raw float. The invariant culture makes a '.' decimal parse on any
							// system, and marker texts such as OFL fail to parse, which leaves the
							// slot NaN.
							if (float.TryParse(format.Value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out RisoResult))
							{
								// Multiplying by format.Multiplicity puts values shown in
								// different units onto one scale before they are divided.
								CurrentDropTimeValue[i] = RisoResult * format.Multiplicity;//Signal normalization '1G = 1000M', (1 -> 1000)
							}

							format = ResultFormater.Format(MIC50XXRanges.MIC50XXCurrentRanges, value.Points[i].Current);
							//Current t1, Current t2
							xmlDocument.AddNumericResult(new TextWithSubscripts("IL", "t" + (i + 1)), value.Points[i].Current,
								"A", format.Value, format.Unit, 1f, 24010 + i * 5);

							format = ResultFormater.Format(MIC50XXRanges.MIC50XXRisoTimeRanges, value.Points[i].Time);
							if (value.Points[i].Time >= 6000)
							{
								format.Value = "----";
								format.Unit = string.Empty;
							}

							//Time t1, Time t2
							xmlDocument.AddNumericResult(new TextWithSubscripts("T", "t" + (i + 1)), value.Points[i].Time,
								"s", format.Value, format.Unit, 1f, 24011 + i * 5);

							// The per-point current-limit flag row is written only for device ID
							// 38.
							if (device.ID == 38)
							{
								// I-Limit Flag t1, I-Limit Flag t2
								xmlDocument.AddNumericResultFlag(new TextWithSubscripts("LIMIT I!", "t" + (i + 1)),
									(value.Points[i].Flags.LimitI ? "YES" : "NO"), "YES", "NO", "---", 24012 + i * 5);
							}
						}
					}

					//R60 Value
					if (results.BASIC_FLAGS.RisoState)
					{
						// The first ratio is point 2 over point 1, so 2000 and 1000 give 2.0. A
						// zero first point with a positive second gives float.MaxValue. Any other
						// case, including both zero or either NaN, leaves it NaN.
						float intervalOne = float.NaN;
						if (!float.IsNaN(CurrentDropTimeValue[0]) && !float.IsNaN(CurrentDropTimeValue[1]) && CurrentDropTimeValue[0] != 0)
						{
							intervalOne = CurrentDropTimeValue[1] / CurrentDropTimeValue[0];
						}
						else if (!float.IsNaN(CurrentDropTimeValue[0]) && !float.IsNaN(CurrentDropTimeValue[1]) && CurrentDropTimeValue[1] > 0 && CurrentDropTimeValue[0] == 0)
						{
							intervalOne = float.MaxValue;///infinity 
						}

						if (!float.IsNaN(intervalOne))
						{
							format = ResultFormater.Format(MIC50XXRanges.MIC50XXAbsorptionCoefRanges, intervalOne);
							// The coefficient flag picks the label and ID (DAR/24036 or
							// AB1/24033); below, the same flag picks PI or AB2 for the second
							// ratio.
							if (value.Flags.Coefficient)
							{
								xmlDocument.AddNumericResult(new TextWithSubscripts("DAR"), intervalOne, "",
								format.Value, format.Unit, format.Multiplicity, 24036);
							}
							else
							{
								xmlDocument.AddNumericResult(new TextWithSubscripts("AB1"), intervalOne, "",
								format.Value, format.Unit, format.Multiplicity, 24033);
							}
						}
						else
						{
							// With no ratio the row is still written, shown as "---" with value
							// and multiplicity 0.
							if (value.Flags.Coefficient)
							{
								xmlDocument.AddNumericResult(new TextWithSubscripts("DAR"), 0.0f, "",
									"---", "", 0.0f, 24036);
							}
							else
							{
								xmlDocument.AddNumericResult(new TextWithSubscripts("AB1"), 0.0f, "",
									"---", "", 0.0f, 24033);
							}
						}

						//R600 Value
						float intervalTwo = float.NaN;
						// The second ratio is point 3 over point 2, with the same zero and NaN
						// rules as the first.
						if (!float.IsNaN(CurrentDropTimeValue[1]) && !float.IsNaN(CurrentDropTimeValue[2]) && CurrentDropTimeValue[1] != 0)
						{
							intervalTwo = CurrentDropTimeValue[2] / CurrentDropTimeValue[1];
						}
						else if (!float.IsNaN(CurrentDropTimeValue[1]) && !float.IsNaN(CurrentDropTimeValue[2]) && CurrentDropTimeValue[2] > 0 && CurrentDropTimeValue[1] == 0)
						{
							intervalTwo = float.MaxValue;///infinity
						}

						if (!float.IsNaN(intervalTwo))
						{
							format = ResultFormater.Format(MIC50XXRanges.MIC50XXAbsorptionCoefRanges, intervalTwo);
							if (value.Flags.Coefficient)
							{
								xmlDocument.AddNumericResult(new TextWithSubscripts("PI"), intervalTwo, "",
								format.Value, format.Unit, format.Multiplicity, 24035);
							}
							else
							{
								xmlDocument.AddNumericResult(new TextWithSubscripts("AB2"), intervalTwo, "",
								format.Value, format.Unit, format.Multiplicity, 24034);
							}
						}
						else
						{
							if (value.Flags.Coefficient)
							{
								xmlDocument.AddNumericResult(new TextWithSubscripts("PI"), 0.0f, "",
									"---", "", 0.0f, 24035);
							}
							else
							{
								xmlDocument.AddNumericResult(new TextWithSubscripts("AB2"), 0.0f, "",
									"---", "", 0.0f, 24034);
							}
						}
					}
				}

				#region RISO DD (mic-5000n)

				if (results.BASIC_FLAGS != null && results.BASIC_FLAGS.RisoDDState)
				{
					float risoddValue = 0.0f;

					// The DD value is computed only when the one-minute current is at least
					// 2.5e-10 and the capacitance at least 1e-9; otherwise it stays 0. For
					// example, 1e-9 A, 500 V and 1e-6 F give 1e-9 / (500 × 1e-6) × 1000 = 0.002.
					if (Math.Abs(value.CurrentOneMinAvg) >= 0.00000000025 && value.Capacitance >= 0.000000001 /*Pf*/)
					{
						risoddValue = (Math.Abs(value.CurrentOneMinAvg) / (Math.Abs(value.Voltage) * value.Capacitance)) * (float)1000;
					}

					// Underflow and overflow become bounded texts, and a cancelled DD run
					// overrides either with "----".
					format = ResultFormater.Format(MIC50XXRanges.MIC50XXRisoDDRanges, risoddValue);

					if (format.Value == "UFL")
						format.Value = "< 0.001";
					if (format.Value == "OFL")
						format.Value = "> 9.999";
					if (results.RISO.Flags.CanceledDD)
						format.Value = "----";

					xmlDocument.AddNumericResult(new TextWithSubscripts("RISO_DD"), risoddValue, "",
						format.Value, format.Unit, format.Multiplicity, 24041);
				}

				#endregion RISO DD

				#region MIC-5000 Version 2.30 and higher (CAP < 5G nF)

				// Capacitance is shown only when the basic flags say the record carries it.
				// ResultSetMIC50XXRiso has already turned a NaN capacitance into float.MaxValue.
				if (results.BASIC_FLAGS.RisoWithCapacitanceState)
				{
					format = ResultFormater.Format(MIC50XXRanges.MIC50XXCapRanges, results.RISO.Capacitance);

					if (format.Value == "UFL")
						format.Value = "< 1nF";

					xmlDocument.AddNumericResult(
						new TextWithSubscripts("C"), results.RISO.Capacitance,
						"F", format.Value, format.Unit, format.Multiplicity, 24037);
				}

				#endregion MIC-5000 Version 2.30 and higher (CAP < 5G nF)
			}
		}
	}
}
