/*
 * Turns one fetched memory cell into XML result entries. GenerateCellResults gets the cell fetcher
 * from the factory. It writes a comment and stops for an empty cell or a missing reply; otherwise
 * it hands the first slot's bytes to the routine for the device model. Models other than MRP120
 * and MRP200 add nothing. Both routines read a 16-bit header word whose bits choose the result
 * set, the rated residual current and the test mode. They then decode each stored 16-bit value
 * with MakeMRPXX0Result, format it through an MRPXX0Ranges table and add it under a fixed numeric
 * parameter id.
 */
using System;

using Telbetor.Common;
using Telbetor.Device;
using Telbetor.Memory.BankCell;

namespace Telbetor.Memory.MRPXX0
{
	/// <summary>
	/// Holds no state; every call works only from its arguments and the fetched bytes.
	/// </summary>
	class ResultsGeneratorMRPXX0 : ICellResultsGenerator
	{
		#region ICellResultsGenerator Members

		/// <summary>
		/// bankNumber and cellNumber go straight to the fetcher, and totalCellsToFetchCount is not
		/// read here. The emptiness check comes first, so an empty cell sends no cell read and
		/// relies only on the fetcher's cached last-cell answer.
		/// </summary>
		public void GenerateCellResults(int bankNumber, int cellNumber, int totalCellsToFetchCount, DeviceID device, FetcherXmlDocument xmlDocument, Device.IDeviceFactory deviceFactory)
		{
			// 1. Get cell object
			ICellDataFetcher fetcher = (ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.CELLS);
			if (fetcher.IsEmpty(bankNumber, cellNumber))
			{
				xmlDocument.AddCellComment("Empty cell");
				return;
			}

			CellData cell = fetcher.FetchCell(bankNumber, cellNumber);
			// A null cell means the meter sent no bytes. The warning text differs from the
			// empty-cell text so the two cases stay distinguishable in the output.
			if (cell == null || cell.IsEmpty())
			{
				xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
				return;
			}

			// 2. Call a model specific generator
			switch ((MeterModel)device.ID)
			{
				case MeterModel.MRP120:
					// Only slot 0 is read, matching CellFetcherMRPXX0, which builds exactly one
					// slot per cell.
					GenerateCellResults_MRP120(cell.Slots[0].Data, xmlDocument);
					break;

				case MeterModel.MRP200:
					GenerateCellResults_MRP200(cell.Slots[0].Data, xmlDocument);
					break;
			}
		}

		#endregion

		#region MRP120 Result
		protected static void GenerateCellResults_MRP120(byte[] data, FetcherXmlDocument xmlDocument)
		{
			// Header word is bytes 0-1, low byte first. 0xFFFF marks a cell the meter never wrote,
			// checked again here after the fetcher's own test.
			ushort writingBlockMask = Fetcher.LsbBytesToUshort(data, 0);
			if (writingBlockMask == 0xFFFF)
			{
				xmlDocument.AddCellComment("Empty cell");
				return;
			}
			else
			{
				// A 2-byte reply carries only the header. The loop below reads value words at byte
				// offsets 2 through 12, so it needs the reply to run to byte 13.
				if (data.Length == 2 && writingBlockMask != 0xFFFF)
				{
					xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
					return;
				}
			}

			float value = 0.0f;
			string strValueCode;
			NumericResultFormat textValue = null;

			xmlDocument.AddResultSet(new TextWithSubscripts("RCD"));

			// Header bit 14 (0x4000) sets the selective flag; 8008 is this entry's parameter id.
			xmlDocument.AddLogicalResult(new TextWithSubscripts("Selective"),
				(writingBlockMask & 0x4000) == 0 ? "NO" : "YES",
				"YES", "NO", null, 8008);

			ushort intValue = 0;
			string strValue = string.Empty;
			// Bits 8-10 code the rated residual current: header 0x0300 gives code 3, so 300 mA.
			// Codes 5-7 leave intValue at 0 with text "error". The range switches in the loop then
			// fall to their null branch, and the values show as "error".
			switch ((writingBlockMask >> 8) & 0x07)
			{
				case 0x00:
					intValue = 10;
					strValue = intValue.ToString();
					break;
				case 0x01:
					intValue = 30;
					strValue = intValue.ToString();
					break;
				case 0x02:
					intValue = 100;
					strValue = intValue.ToString();
					break;
				case 0x03:
					intValue = 300;
					strValue = intValue.ToString();
					break;
				case 0x04:
					intValue = 500;
					strValue = intValue.ToString();
					break;
				default:
					intValue = 0;
					strValue = "error";
					break;
			}
			xmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), intValue, "mA", strValue, "mA", 1.0f, 9000);

			strValue = string.Empty;

			// & binds tighter than |, so this is bit 11 as the low bit and bit 15 as the high bit.
			// Header 0x0800 gives 1, so 25 V; 0x8000 gives 2, so 50 V; with both set the code is
			// 3, which becomes "error".
			switch ((writingBlockMask >> 11) & 0x01 | (writingBlockMask >> 14) & 0x02)
			{
				case 0x00:
					value = 12.5f;
					strValue = "12.5";
					break;
				case 0x01:
					value = 25.0f;
					strValue = "25";
					break;
				case 0x02:
					value = 50.0f;
					strValue = "50";
					break;
				default:
					value = 0.0f;
					strValue = "error";
					break;
			}
			xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), value, "V", strValue, "V", 1.0f, 9001);

			// Reassigned by the switch on every loop step before use, so nothing carries over from
			// the previous word.
			NumericResultRangeFormat[] rangeTable = null;
			TextWithSubscripts paramName = null;
			int paramId = 0;
			string units = string.Empty;
			// Visits the six value words at byte offsets 2, 4, 6, 8, 10 and 12. The switch chooses
			// the range table, label, parameter id and unit for the word at offset i.
			for (int i = 2; i <= 12; i += 2)
			{
				switch (i)
				{
					case 2:
						rangeTable = MRPXX0Ranges.MRP120RCDtaRanges;
						paramName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin+)");
						paramId = 9005;
						units = "ms";
						break;
					case 4:
						rangeTable = MRPXX0Ranges.MRP120RCDtaRanges;
						paramName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin-)");
						paramId = 9006;
						units = "ms";
						break;
					case 6:
						// The I_A table depends on the rated current decoded from the header. The
						// same lookup repeats for the minus polarity below.
						switch (intValue)
						{
							case 10:
								rangeTable = MRPXX0Ranges.MRP120RCDIaSin10mARanges;
								break;
							case 30:
								rangeTable = MRPXX0Ranges.MRP120RCDIaSin30mARanges;
								break;
							case 100:
								rangeTable = MRPXX0Ranges.MRP120RCDIaSin100mARanges;
								break;
							case 300:
								rangeTable = MRPXX0Ranges.MRP120RCDIaSin300mARanges;
								break;
							case 500:
								rangeTable = MRPXX0Ranges.MRP120RCDIaSin500mARanges;
								break;
							default:
								rangeTable = null;
								break;
						}
						paramName = new TextWithSubscripts("I", "A", "(SIN+)");
						paramId = 9007;
						units = "mA";
						break;
					case 8:
						switch (intValue)
						{
							case 10:
								rangeTable = MRPXX0Ranges.MRP120RCDIaSin10mARanges;
								break;
							case 30:
								rangeTable = MRPXX0Ranges.MRP120RCDIaSin30mARanges;
								break;
							case 100:
								rangeTable = MRPXX0Ranges.MRP120RCDIaSin100mARanges;
								break;
							case 300:
								rangeTable = MRPXX0Ranges.MRP120RCDIaSin300mARanges;
								break;
							case 500:
								rangeTable = MRPXX0Ranges.MRP120RCDIaSin500mARanges;
								break;
							default:
								rangeTable = null;
								break;
						}
						paramName = new TextWithSubscripts("I", "A", "(SIN-)");
						paramId = 9008;
						units = "mA";
						break;
					case 10:
						rangeTable = MRPXX0Ranges.MRP120RCDUbRanges;
						paramName = new TextWithSubscripts("U", "B");
						paramId = 9002;
						units = "V";
						break;
					case 12:
						switch (intValue)
						{
							case 10:
								rangeTable = MRPXX0Ranges.MRP120RCDRe10mARanges;
								break;
							case 30:
								rangeTable = MRPXX0Ranges.MRP120RCDRe30mARanges;
								break;
							case 100:
								rangeTable = MRPXX0Ranges.MRP120RCDRe100mARanges;
								break;
							case 300:
								rangeTable = MRPXX0Ranges.MRP120RCDRe300mARanges;
								break;
							case 500:
								rangeTable = MRPXX0Ranges.MRP120RCDRe500mARanges;
								break;
							default:
								rangeTable = null;
								break;
						}
						paramName = new TextWithSubscripts("R", "E");
						paramId = 9003;
						units = "Ω";
						break;
				}

				// MakeMRPXX0Result returns false only for 0xFFFF, so an unrecorded word adds no
				// entry while the other words still do.
				if (MakeMRPXX0Result(Fetcher.LsbBytesToUshort(data, i), out strValueCode, out value, MeterModel.MRP120))
				{
					// A status word (RCD, OFL or UFL) is shown as that text with value 0 and no
					// unit.
					if (strValueCode != null)
					{
						textValue = new NumericResultFormat(strValueCode, "", 1.0f);
						value = 0.0f;
					}
					else if (rangeTable == null)
					{
						// The rated current was not recognised, so the decoded number is kept but
						// the text shows "error".
						textValue = new NumericResultFormat("error", "unknown", 0.0f);
					}
					else
					{
						textValue = ResultFormater.Format(rangeTable, value);
					}
					xmlDocument.AddNumericResult(paramName, value, units, textValue.Value, textValue.Unit, textValue.Multiplicity, paramId);
				}
			}
		}
		#endregion

		#region MRP200 Result
		protected static void GenerateCellResults_MRP200(byte[] data, FetcherXmlDocument xmlDocument)
		{
			// Here the header is the word at bytes 4-5, and the two value words sit before it at
			// offsets 0 and 2, unlike MRP120.
			ushort writingBlockMask = Fetcher.LsbBytesToUshort(data, 4);
			if (writingBlockMask == 0xFFFF)
			{
				xmlDocument.AddCellComment("Empty cell");
				return;
			}

			float value = 0.0f;
			float resMultiplicity = 1.0f;	// Сопротивления 100Ом или 0.1Ом
			// Becomes 1000 when header bit 4 (0x0010) is set. It scales the I_K, R_E and U_B
			// words, while resMultiplicity scales R_S, I_A and t_A.
			float curMultiplicity = 1.0f;	// Токи 1А или 10А

			ushort intValue = 0;
			string strValue;
			string strValueCode;
			string paramSuffix = string.Empty;
			int paramId = 0;

			// Bit 14 is the selective flag and bit 15 the ground probe flag. Both are reported
			// only when an RCD set is opened.
			bool RCDType = (writingBlockMask & 0x4000) == 0 ? false : true;
			bool GroundProbe = (writingBlockMask & 0x8000) == 0 ? false : true;

			NumericResultFormat textValue = null;
			TextWithSubscripts paramName = null;

			// Catch change of resistance multiplicity
			if ((writingBlockMask & 0x0020) != 0)
				resMultiplicity *= 0.001f;

			// Bit 5 scales resistance by 0.001 and bit 7 by 1000. With both set the factors
			// multiply back to about 1.
			if ((writingBlockMask & 0x0080) != 0)
				resMultiplicity *= 1000.0f;

			// Catch change of current multiplicity
			if ((writingBlockMask & 0x0010) != 0)
				curMultiplicity = 1000.0f;

			// Determine the type of bank cell result - Rs only or RCD
			if ((writingBlockMask & 0x0007) == 0x01)
			{
				// Low bits 001 select a loop result set (R_S, I_K). Every other value opens an RCD
				// set with its flags and rated current, including values the mask switch later
				// rejects.
				xmlDocument.AddResultSet(new TextWithSubscripts("R", "S"));
			}
			else
			{
				xmlDocument.AddResultSet(new TextWithSubscripts("RCD"));

				xmlDocument.AddLogicalResult(new TextWithSubscripts("Selective"),
					RCDType ? "YES" : "NO", "YES", "NO", null, 10006);

				xmlDocument.AddLogicalResult(new TextWithSubscripts("Ground probe"),
					GroundProbe ? "YES" : "NO", "YES", "NO", null, 10004);

				// Same bits 8-10 coding as MRP120. intValue later selects the R_E table.
				switch ((writingBlockMask >> 8) & 0x07)
				{
					case 0x00:
						intValue = 10;
						strValue = intValue.ToString();
						break;
					case 0x01:
						intValue = 30;
						strValue = intValue.ToString();
						break;
					case 0x02:
						intValue = 100;
						strValue = intValue.ToString();
						break;
					case 0x03:
						intValue = 300;
						strValue = intValue.ToString();
						break;
					case 0x04:
						intValue = 500;
						strValue = intValue.ToString();
						break;
					default:
						intValue = 0;
						strValue = "error";
						break;
				}
				xmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), intValue, "mA", strValue, "mA", 1.0f, 10002);
			}

			// Determine the mask
			switch (writingBlockMask & 0x07)
			{
				case 0x01:
					#region Result_R_S_MRP200
					// Word at offset 0 is R_S. For example, a raw 1.5 with bit 7 set becomes 1500
					// Ω and lands in the kΩ range of MRP200RsRanges.
					if (MakeMRPXX0Result(Fetcher.LsbBytesToUshort(data, 0), out strValueCode, out value, MeterModel.MRP200))
					{
						if (strValueCode != null)
						{
							textValue = new NumericResultFormat(strValueCode, "", 1.0f);
							value = 0.0f;
						}
						else
						{
							value *= resMultiplicity;
							textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RsRanges, value);
						}
						xmlDocument.AddNumericResult(new TextWithSubscripts("R", "S"), value, "Ω", textValue.Value, textValue.Unit, textValue.Multiplicity, 10000);
					}

					// Word at offset 2 is I_K, scaled by curMultiplicity before the kA ranges can
					// apply.
					if (MakeMRPXX0Result(Fetcher.LsbBytesToUshort(data, 2), out strValueCode, out value, MeterModel.MRP200))
					{
						if (strValueCode != null)
						{
							textValue = new NumericResultFormat(strValueCode, "", 1.0f);
							value = 0.0f;
						}
						else
						{
							value *= curMultiplicity;
							textValue = ResultFormater.Format(MRPXX0Ranges.MRP200IkRanges, value);
						}
						xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), value, "A", textValue.Value, textValue.Unit, textValue.Multiplicity, 10001);
					}
					#endregion
					break;
				case 0x02:
					#region Result_Ia_MRP200
					// Word at offset 0 is I_A. After the resistance factor it is multiplied by
					// 1000, so a raw 0.03 becomes 30 mA.
					if (MakeMRPXX0Result(Fetcher.LsbBytesToUshort(data, 0), out strValueCode, out value, MeterModel.MRP200))
					{
						if (strValueCode != null)
						{
							textValue = new NumericResultFormat(strValueCode, "", 1.0f);
							value = 0.0f;
						}
						else
						{
							value *= resMultiplicity;
							value *= 1000.0f; // Convert [A] to [mA]

							// Takes bits 8-13: current code in bits 8-10 and mode in bits 11-13.
							// Bit 11 does not change the table, so 0x01 and 0x09 both use the 30
							// mA sine table. Modes 2-5 use pulse tables and 6-7 use DC tables. A
							// code of 4 (500 mA) outside the sine modes reaches default.
							switch ((writingBlockMask >> 8) & 0x3F)
							{
								case 0x00:
								case 0x08:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaSin10mARanges, value);
									break;
								case 0x01:
								case 0x09:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaSin30mARanges, value);
									break;
								case 0x02:
								case 0x0A:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaSin100mARanges, value);
									break;
								case 0x03:
								case 0x0B:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaSin300mARanges, value);
									break;
								case 0x04:
								case 0x0C:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaSin500mARanges, value);
									break;

								case 0x10:
								case 0x18:
								case 0x20:
								case 0x28:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaPuls10mARanges, value);
									break;
								case 0x11:
								case 0x19:
								case 0x21:
								case 0x29:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaPuls30mARanges, value);
									break;
								case 0x12:
								case 0x1A:
								case 0x22:
								case 0x2A:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaPuls100mARanges, value);
									break;
								case 0x13:
								case 0x1B:
								case 0x23:
								case 0x2B:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaPuls300mARanges, value);
									break;

								case 0x30:
								case 0x38:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC10mARanges, value);
									break;
								case 0x31:
								case 0x39:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC30mARanges, value);
									break;
								case 0x32:
								case 0x3A:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC100mARanges, value);
									break;
								case 0x33:
								case 0x3B:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDIaDC300mARanges, value);
									break;
								default:
									textValue = new NumericResultFormat("error", "unknown", 0.0f);
									break;
							}
						}

						// Bits 11-13 give the waveform and polarity. All eight values have a case,
						// so paramSuffix and paramId are always set before the entry is added.
						switch ((writingBlockMask >> 11) & 0x07)
						{
							case 0x00:
								paramSuffix = "(Sin+)";
								paramId = 10031;
								break;
							case 0x01:
								paramSuffix = "(Sin-)";
								paramId = 10032;
								break;
							case 0x02:
								paramSuffix = "(Puls+)";
								paramId = 10033;
								break;
							case 0x03:
								paramSuffix = "(Puls-)";
								paramId = 10034;
								break;
							case 0x04:
								paramSuffix = "(PulsDC+)";
								paramId = 10035;
								break;
							case 0x05:
								paramSuffix = "(PulsDC-)";
								paramId = 10036;
								break;
							case 0x06:
								paramSuffix = "(DC+)";
								paramId = 10037;
								break;
							case 0x07:
								paramSuffix = "(DC-)";
								paramId = 10038;
								break;
						}
						xmlDocument.AddNumericResult(new TextWithSubscripts("I", "A", paramSuffix), value, "mA", textValue.Value, textValue.Unit, textValue.Multiplicity, paramId);
					}

					// Word at offset 2 is R_E. It is scaled by curMultiplicity, and its table is
					// chosen by the rated current decoded into intValue.
					if (MakeMRPXX0Result(Fetcher.LsbBytesToUshort(data, 2), out strValueCode, out value, MeterModel.MRP200))
					{
						if (strValueCode != null)
						{
							textValue = new NumericResultFormat(strValueCode, "", 1.0f);
							value = 0.0f;
						}
						else
						{
							value *= curMultiplicity;
							switch (intValue)
							{
								case 10:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDRe10mARanges, value);
									break;
								case 30:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDRe30mARanges, value);
									break;
								case 100:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDRe100mARanges, value);
									break;
								case 300:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDRe300mARanges, value);
									break;
								case 500:
									textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDRe500mARanges, value);
									break;
								default:
									// Reached when the rated current code was 5-7, which left
									// intValue at 0.
									textValue = new NumericResultFormat("error", "unknown", 0.0f);
									break;
							}
						}
						xmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), value, "Ω", textValue.Value, textValue.Unit, textValue.Multiplicity, 10005);
					}
					#endregion
					break;
				// Low bits 4, 5 and 6 are trip-time tests, labelled below as 1x, 2x and 5x the
				// rated current; each also carries U_B in word 2.
				case 0x04:
				case 0x05:
				case 0x06:
					#region Ta, Ub
					if (MakeMRPXX0Result(Fetcher.LsbBytesToUshort(data, 0), out strValueCode, out value, MeterModel.MRP200))
					{
						if (strValueCode != null)
						{
							textValue = new NumericResultFormat(strValueCode, "", 1.0f);
							value = 0.0f;
						}
						else
						{
							value *= resMultiplicity;
							// The raw value is in seconds here, so the unit passed below is "s"
							// and the table's 0.001 factor turns it into ms for display.
							textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDtaRanges, value);
						}

						// Puts the test multiple (bits 0-2) in the low three bits and the mode
						// (bits 11-13, moved down to bits 3-5) above it. Header 0x1805 gives 0x05
						// | 0x18 = 0x1D, the 2x "Puls-" label with id 10016. The current bits 8-10
						// are masked out.
						switch ((writingBlockMask & 0x07) | ((writingBlockMask >> 8) & 0x38))
						{
							case 0x04:
								paramName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin+)");
								paramId = 10007;
								break;
							case 0x0C:
								paramName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin-)");
								paramId = 10008;
								break;
							case 0x05:
								paramName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin+)");
								paramId = 10009;
								break;
							case 0x0D:
								paramName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin-)");
								paramId = 10010;
								break;
							case 0x06:
								paramName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin+)");
								paramId = 10011;
								break;
							case 0x0E:
								paramName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin-)");
								paramId = 10012;
								break;

							case 0x14:
								paramName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Puls+)");
								paramId = 10013;
								break;
							case 0x1C:
								paramName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Puls-)");
								paramId = 10014;
								break;
							case 0x15:
								paramName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Puls+)");
								paramId = 10015;
								break;
							case 0x1D:
								paramName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Puls-)");
								paramId = 10016;
								break;
							case 0x16:
								paramName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Puls+)");
								paramId = 10017;
								break;
							case 0x1E:
								paramName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Puls-)");
								paramId = 10018;
								break;

							case 0x24:
								paramName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PulsDC+)");
								paramId = 10019;
								break;
							case 0x2C:
								paramName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PulsDC-)");
								paramId = 10020;
								break;
							case 0x25:
								paramName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PulsDC+)");
								paramId = 10021;
								break;
							case 0x2D:
								paramName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PulsDC-)");
								paramId = 10022;
								break;
							case 0x26:
								paramName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PulsDC+)");
								paramId = 10023;
								break;
							case 0x2E:
								paramName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PulsDC-)");
								paramId = 10024;
								break;

							case 0x34:
								paramName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "DC+)");
								paramId = 10025;
								break;
							case 0x3C:
								paramName = new TextWithSubscripts("t", "A", "(1xI", "Δn", "DC-)");
								paramId = 10026;
								break;
							case 0x35:
								paramName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "DC+)");
								paramId = 10027;
								break;
							case 0x3D:
								paramName = new TextWithSubscripts("t", "A", "(2xI", "Δn", "DC-)");
								paramId = 10028;
								break;
							case 0x36:
								paramName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "DC+)");
								paramId = 10029;
								break;
							case 0x3E:
								paramName = new TextWithSubscripts("t", "A", "(5xI", "Δn", "DC-)");
								paramId = 10030;
								break;
							default:
								paramName = new TextWithSubscripts("unknown");
								paramId = 0;
								break;
						}
						xmlDocument.AddNumericResult(paramName, value, "s", textValue.Value, textValue.Unit, textValue.Multiplicity, paramId);
					}

					// Word at offset 2 is the voltage U_B, scaled by curMultiplicity.
					if (MakeMRPXX0Result(Fetcher.LsbBytesToUshort(data, 2), out strValueCode, out value, MeterModel.MRP200))
					{
						if (strValueCode != null)
						{
							textValue = new NumericResultFormat(strValueCode, "", 1.0f);
							value = 0.0f;
						}
						else
						{
							value *= curMultiplicity;
							textValue = ResultFormater.Format(MRPXX0Ranges.MRP200RCDUbRanges, value);
						}
						xmlDocument.AddNumericResult(new TextWithSubscripts("U", "B"), value, "V", textValue.Value, textValue.Unit, textValue.Multiplicity, 10003);
					}
					#endregion
					break;
				default:
					// Low bits 0, 3 or 7. The RCD set was already opened above, so this warning is
					// attached to it.
					xmlDocument.AddResultSetComment(string.Format("Warning: Unexpected meter's response!"));
					break;
			}
		}
		#endregion

		#region Service method
		// Данная реализация лишь для того чтобы была возможность унаследоваться
		protected static bool MakeMRPXX0Result(ushort data, out string textValue, out float floatValue, MeterModel model)
		{
			// Returns false only for 0xFFFF, meaning no value is stored. The three status words
			// return true with their text and value 0. Any other word returns true with null text
			// and a number taken from bits 0-11. On MRP120 that number is multiplied by 1000 when
			// bit 12 is set, and it is then divided by 100 if bit 13 is set or by 10 if only bit
			// 14 is set. Example: 0x2096 gives 150 / 100 = 1.5; on MRP120, 0x3096 gives 150000 /
			// 100 = 1500.
			bool retVal = false;

			switch (data)
			{
				case 0xC232:
					textValue = "RCD";
					break;
				case 0x828D:
					textValue = "OFL";
					break;
				case 0xB28D:
					textValue = "UFL";
					break;
				case 0xFFFF:
					textValue = null;
					floatValue = 0.0f;
					return false;
				default:
					retVal = true;
					textValue = null;
					break;
			}

			if (retVal)
			{
				// The top four bits are flags, so the magnitude before scaling is at most 4095.
				floatValue = (data & 0x0FFF);
				if (model == MeterModel.MRP120 && (data & 0x1000) != 0)
				{
					floatValue *= 1000.0f;
				}
				// Bit 13 takes precedence, so with bits 13 and 14 both set the value is divided by
				// 100 only.
				if ((data & 0x2000) != 0)
				{
					floatValue /= 100.0f;
				}
				else if ((data & 0x4000) != 0)
				{
					floatValue /= 10.0f;
				}
			}
			else
			{
				floatValue = 0.0f;
			}
			return true;
		}
		#endregion
	}
}
