/*
 * Turns one stored MIE500 memory cell into XML results. GenerateCellResults gets the cell fetcher
 * from the device factory and filters out empty or unreadable cells. It then passes the first
 * slot's bytes and the meter's software version to GenerateCellResults_MIE500. That method reads a
 * 16-bit flag word at offset 0 and writes an RCD result set when the record is 54 bytes long. It
 * then may write a Zs result set from the record's last four bytes. Each 16-bit reading goes
 * through MakeMIE500Result, which separates status codes from scaled numbers before ResultFormater
 * picks a display range.
 */
using System;

namespace Telbetor.Memory.MIE500
{
	/// <summary>
	/// Holds no fields: each call works only on its arguments and the shared MIE500Ranges tables.
	/// </summary>
	internal class ResultsGeneratorMIE500 : ICellResultsGenerator
	{

		/// <summary>
		/// Generates the cell results.
		/// </summary>
		/// <param name="bankNumber">The bank number.</param>
		/// <param name="cellNumber">The cell number.</param>
		/// <param name="xmlDocument">The XML document.</param>
		/// <param name="deviceFactory">The device factory.</param>
		public void GenerateCellResults(int bankNumber, int cellNumber, int totalCellsToFetchCount, Telbetor.DeviceID deviceID, FetcherXmlDocument xmlDocument, Telbetor.Device.IDeviceFactory deviceFactory)
		{
			// To samo co dla bankow i komorek
			Telbetor.Memory.BankCell.ICellDataFetcher dataFetcher = (Telbetor.Memory.BankCell.ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.CELLS);

			// Jezeli Meter odpowiedzial, ze komorka jest pusta
			if (dataFetcher.IsEmpty(bankNumber, cellNumber))
			{
				// The fetcher's own emptiness check runs first, so an empty cell is reported
				// without reading its contents.
				xmlDocument.AddCellComment("Empty cell");
			}
			else
			{
				// Pobierz dane z pamieci Metera
				Telbetor.Memory.BankCell.CellData cellData = dataFetcher.FetchCell(bankNumber, cellNumber);

				// A null cell means the read did not succeed; it becomes a warning comment in the
				// document instead of an exception.
				if (cellData == null)
				{
					// Nie udalo sie pobrac danych z pamieci Metera
					xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
				}
				else
				{
					// A cell can still turn out empty after it has been read; it gets the same
					// comment as the fetcher's check.
					if (cellData.IsEmpty())
					{
						xmlDocument.AddCellComment("Empty cell");
					}
					else
					{
						// Only the first slot is decoded. The version string is needed later to
						// choose between 'unknown' and 'error' for the UL setting.
						GenerateCellResults_MIE500(cellData.Slots[0].Data, deviceID.SoftwareVersion, xmlDocument);
					}
				}
			}

		}

		protected static void GenerateCellResults_MIE500(byte[] data, String meterSoftwareVersion, FetcherXmlDocument xmlDocument)
		{
			// The flag word packs the RCD settings: bit 14 is selective mode, bits 8-10 the IΔn
			// code, and bits 11 and 15 the UL code. Bit 0 clear means a Zs/Ik pair is present.
			UInt16 flags = Telbetor.Fetcher.LsbBytesToUshort(data, 0);
			float floatResult;
			string textResult;

			NumericResultFormat frf = null;

			// An all-ones flag word is treated as an empty cell, whatever the record length.
			if (flags == 0xFFFF)
			{
				xmlDocument.AddCellComment("Empty cell");
				return;
			}
			else if ((data.Length == 2) && (flags != 0xFFFF))
			{
				// A 2-byte record holds nothing beyond the flag word, so any value other than
				// 0xFFFF is reported as a bad response.
				xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
				return;
			}
			else if ((data.Length == 54) && (data[1] != 0xFF))
			{
				// A 54-byte record whose second byte is not 0xFF carries RCD readings. After this
				// block the method still falls through to the Zs check on the last four bytes, at
				// offsets 50 and 52.
				xmlDocument.AddResultSet(new TextWithSubscripts("RCD"));

				//<!-- 06 2 bajty S RCD d AutoSIn, wartosci: RCD, YES, NO -->
				if (MakeMIE500Result(Telbetor.Fetcher.LsbBytesToUshort(data, 2), out textResult, out floatResult))
				{
					// A plain number is not a valid AutoSIN answer, so it becomes 'error'; only
					// the text codes RCD, OFL, UFL, YES and NO pass through.
					if (textResult == null)
					{
						textResult = "error";
					}
				}
				else
				{
					// MakeMIE500Result returns false for 0xA94A and 0xFFFF, and those are shown as
					// NOAUTO.
					textResult = "NOAUTO";
				}
				xmlDocument.AddLogicalResult(new TextWithSubscripts("AutoSIN"),
					textResult, "YES", "NO", "NOAUTO", 8002);

				// 	<!-- 30 2 bajty S RCD d AutoPuls, wartosci: RCD, YES, NO -->
				if (MakeMIE500Result(Telbetor.Fetcher.LsbBytesToUshort(data, 24), out textResult, out floatResult))
				{
					// Same mapping as AutoSIN, read from offset 24; the loop below skips that
					// offset so it is not written twice.
					if (textResult == null)
					{
						textResult = "error";
					}
				}
				else
				{
					textResult = "NOAUTO";
				}
				xmlDocument.AddLogicalResult(new TextWithSubscripts("AutoPULS"),
					textResult, "YES", "NO", "NOAUTO", 8003);

				// 	<!-- 01 bit W RCD d trybSelektywny wartosci YES NO -->
				xmlDocument.AddLogicalResult(new TextWithSubscripts("Selective"),
					((flags & 0x4000) == 0) ? "NO" : "YES", "YES", "NO", null, 8008);


				// 	<!-- 02 kolejne 3 bity W RCD d Id ACTUAL, wartosci: 10,30,100,300,500 -->
				UInt16 idSin = 0;
				string idSinText = String.Empty;
				// Codes 5 to 7 in bits 8-10 give 0 mA and 'error'. idSin 0 then sends every
				// idSin-dependent table choice below to its error case.
				switch ((flags >> 8) & 0x7)
				{
					case 0x00:
						idSin = 10;
						idSinText = idSin.ToString();
						break;
					case 0x01:
						idSin = 30;
						idSinText = idSin.ToString();
						break;
					case 0x02:
						idSin = 100;
						idSinText = idSin.ToString();
						break;
					case 0x03:
						idSin = 300;
						idSinText = idSin.ToString();
						break;
					case 0x04:
						idSin = 500;
						idSinText = idSin.ToString();
						break;
					default:
						idSin = 0;
						idSinText = "error";
						break;
				}
				xmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), idSin, "mA", idSinText, "mA", 1.0f, 8004);


				// 	<!-- 03 kolejne 3 bity W RCD d Ul ACTUAL, wartosci: 12.5V, 25V, 50V, night -->
				textResult = String.Empty;
				// The UL code takes bit 11 as its low bit and bit 15 as its high bit. For example,
				// flags 0x8800 gives 1 | 2 = 3, which lands in the default case.
				switch (((flags >> 11) & 1) | ((flags >> 14) & 2))
				{
					case 0x00:
						floatResult = 12.5f;
						textResult = "12.5";
						break;
					case 0x01:
						floatResult = 25.0f;
						textResult = "25";
						break;
					case 0x02:
						floatResult = 50.0f;
						textResult = "50";
						break;
					default:
						System.Globalization.NumberFormatInfo provider = new System.Globalization.NumberFormatInfo();
						provider.NumberDecimalSeparator = ".";
						provider.NumberGroupSeparator = "";
						float meterSwVersion;
						try
						{
							// The first four characters are parsed with '.' as the decimal
							// separator, so "1.05" gives 1.05. A null, shorter or non-numeric
							// string throws, and the catch treats it as 1.1.
							meterSwVersion = Convert.ToSingle(meterSoftwareVersion.Substring(0, 4), provider);
						}
						catch (Exception)
						{
							meterSwVersion = 1.1f;
						}

						// Versions below 1.1 show code 3 as 'unknown'; 1.1 and later, including an
						// unparsable version, show 'error'.
						if (meterSwVersion < 1.1f)
						{
							floatResult = 0;
							textResult = "unknown";
						}
						else
						{
							floatResult = 0;
							textResult = "error";
						}
						break;
				}
				xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), floatResult, "V", textResult, "V", 1f, 8005);

				// 	<!-- 24 2 bajty U RCD d UB, wartosci odczytu na wyswietlaczu -->
				if (MakeMIE500Result(Telbetor.Fetcher.LsbBytesToUshort(data, 46), out textResult, out floatResult))
				{
					// A status code such as OFL or UFL is shown as-is with value 0 and no unit;
					// only a number is scaled through the Ub range table. When MakeMIE500Result
					// returns false, the Ub result is left out entirely.
					if (textResult != null)
					{
						frf = new NumericResultFormat(textResult, "", 1.0f);
						floatResult = 0;
					}
					else
					{
						frf = ResultFormater.Format(MIE500Ranges.MIE500RCDUbRanges, floatResult);
					}
					xmlDocument.AddNumericResult(new TextWithSubscripts("U", "B"), floatResult, "V", frf.Value, frf.Unit, frf.Multiplicity, 8006);
				}

				// 	<!-- 25 2 bajty S RCD d Re, wartosci odczytu na wyswietlaczu -->
				if (MakeMIE500Result(Telbetor.Fetcher.LsbBytesToUshort(data, 48), out textResult, out floatResult))
				{
					if (textResult != null)
					{
						frf = new NumericResultFormat(textResult, "", 1.0f);
						floatResult = 0;
					}
					else
					{
						// The earth-resistance table depends on the rated current decoded above,
						// so Re can only be formatted after idSin is set.
						switch (idSin)
						{
							case 10:
								frf = ResultFormater.Format(MIE500Ranges.MIE500RCDRe10mARanges, floatResult);
								break;
							case 30:
								frf = ResultFormater.Format(MIE500Ranges.MIE500RCDRe30mARanges, floatResult);
								break;
							case 100:
								frf = ResultFormater.Format(MIE500Ranges.MIE500RCDRe100mARanges, floatResult);
								break;
							case 300:
								frf = ResultFormater.Format(MIE500Ranges.MIE500RCDRe300mARanges, floatResult);
								break;
							case 500:
								frf = ResultFormater.Format(MIE500Ranges.MIE500RCDRe500mARanges, floatResult);
								break;
							default:
								frf = new NumericResultFormat("error", "unknown", 0.0f);
								break;
						}
					}
					xmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), floatResult, "Ω", frf.Value, frf.Unit, frf.Multiplicity, 8007);
				}


				// Each pass of the switch below reassigns these, and the shared formatting step at
				// the end of the loop body consumes them.
				NumericResultRangeFormat[] rangeFormats = null;
				TextWithSubscripts title = null;
				int resultID = 0;
				string numericResultUnit = String.Empty;

				// 	<!-- 31 2 bajty U ts 0.5x SIN-, idx=4, float ms -->
				// 	<!-- 32 2 bajty U ts 0.5x SIN+, idx=6 -->
				// 	<!-- 33 2 bajty U ts 										idx=8 -->
				// 	<!-- 34 2 bjaty U ts 										idx=10 -->
				// 	<!-- 35 2 bajty U ts 										idx=12 -->
				// 	<!-- 36 2 bajty U ts 										idx=14 -->
				// 	<!-- 37 2 bajy U ts 										idx=16 -->
				// 	<!-- 38 2 bajty U ts 										idx=18 -->
				// 	<!-- 40 2 bajty U I, typp idx=20, idx=22 -->
				// 	<!-- 41 2 bajty U ts 0.5x 	PULS+, idx=26, idx=28 -->
				// 	<!-- 42 2 bajty U ts 0.5x 	PULS-, idx=30, idx=32 -->
				// 	<!-- 43 2 bajty U ts 										idx=34, idx=36 -->
				// 	<!-- 44 2 bajty U ts 										idx=38, idx=40 -->
				// 	<!-- 45 2 bajty U I SIN!= 0, idx=42, idx=44 -->

				for (int byteIndex = 4; byteIndex >= 4 && byteIndex <= 44; byteIndex += 2)
				{
					// Offsets 4 to 22 and 26 to 44 each hold one reading. Offset 24 is the
					// AutoPULS code already written, so it is skipped.
					if (byteIndex == 24)
					{
						continue;
					}
					switch (byteIndex)
					{
						case 4:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Sin+)");
							resultID = 8009;
							numericResultUnit = "ms";
							break;
						case 6:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "Sin-)");
							resultID = 8010;
							numericResultUnit = "ms";
							break;
						case 8:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin+)");
							resultID = 8011;
							numericResultUnit = "ms";
							break;
						case 10:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(1xI", "Δn", "Sin-)");
							resultID = 8012;
							numericResultUnit = "ms";
							break;
						case 12:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin+)");
							resultID = 8013;
							numericResultUnit = "ms";
							break;
						case 14:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(2xI", "Δn", "Sin-)");
							resultID = 8014;
							numericResultUnit = "ms";
							break;
						case 16:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin+)");
							resultID = 8015;
							numericResultUnit = "ms";
							break;
						case 18:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(5xI", "Δn", "Sin-)");
							resultID = 8016;
							numericResultUnit = "ms";
							break;
						case 20:
							// The sine trip-current table follows idSin. An unlisted idSin leaves
							// rangeFormats null, and the formatting step turns that into
							// error/unknown.
							switch (idSin)
							{
								case 10:
									rangeFormats = MIE500Ranges.MIE500RCDIaSin10mARanges;
									break;
								case 30:
									rangeFormats = MIE500Ranges.MIE500RCDIaSin30mARanges;
									break;
								case 100:
									rangeFormats = MIE500Ranges.MIE500RCDIaSin100mARanges;
									break;
								case 300:
									rangeFormats = MIE500Ranges.MIE500RCDIaSin300mARanges;
									break;
								case 500:
									rangeFormats = MIE500Ranges.MIE500RCDIaSin500mARanges;
									break;
								default:
									rangeFormats = null;
									break;
							}
							title = new TextWithSubscripts("I", "A", "(SIN+)");
							resultID = 8025;
							numericResultUnit = "mA";
							break;
						case 22:
							switch (idSin)
							{
								case 10:
									rangeFormats = MIE500Ranges.MIE500RCDIaSin10mARanges;
									break;
								case 30:
									rangeFormats = MIE500Ranges.MIE500RCDIaSin30mARanges;
									break;
								case 100:
									rangeFormats = MIE500Ranges.MIE500RCDIaSin100mARanges;
									break;
								case 300:
									rangeFormats = MIE500Ranges.MIE500RCDIaSin300mARanges;
									break;
								case 500:
									rangeFormats = MIE500Ranges.MIE500RCDIaSin500mARanges;
									break;
								default:
									rangeFormats = null;
									break;
							}
							title = new TextWithSubscripts("I", "A", "(SIN-)");
							resultID = 8026;
							numericResultUnit = "mA";
							break;
						case 26:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "PULS+)");
							resultID = 8017;
							numericResultUnit = "ms";
							break;
						case 28:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(0.5xI", "Δn", "PULS-)");
							resultID = 8018;
							numericResultUnit = "ms";
							break;
						case 30:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PULS+)");
							resultID = 8019;
							numericResultUnit = "ms";
							break;
						case 32:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(1xI", "Δn", "PULS-)");
							resultID = 8020;
							numericResultUnit = "ms";
							break;
						case 34:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PULS+)");
							resultID = 8021;
							numericResultUnit = "ms";
							break;
						case 36:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(2xI", "Δn", "PULS-)");
							resultID = 8022;
							numericResultUnit = "ms";
							break;
						case 38:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PULS+)");
							resultID = 8023;
							numericResultUnit = "ms";
							break;
						case 40:
							rangeFormats = MIE500Ranges.MIE500RCDtaRanges;
							title = new TextWithSubscripts("t", "A", "(5xI", "Δn", "PULS-)");
							resultID = 8024;
							numericResultUnit = "ms";
							break;

						case 42:
							// This switch lists tables for 10 to 300 mA only. At idSin 500 or 0,
							// rangeFormats stays null and a numeric reading is written as
							// error/unknown.
							switch (idSin)
							{
								case 10:
									rangeFormats = MIE500Ranges.MIE500RCDIaPuls10mARanges;
									break;
								case 30:
									rangeFormats = MIE500Ranges.MIE500RCDIaPuls30mARanges;
									break;
								case 100:
									rangeFormats = MIE500Ranges.MIE500RCDIaPuls100mARanges;
									break;
								case 300:
									rangeFormats = MIE500Ranges.MIE500RCDIaPuls300mARanges;
									break;
								default:
									rangeFormats = null;
									break;
							}
							title = new TextWithSubscripts("I", "A", "(PULS+)");
							resultID = 8027;
							numericResultUnit = "mA";
							break;
						case 44:
							switch (idSin)
							{
								case 10:
									rangeFormats = MIE500Ranges.MIE500RCDIaPuls10mARanges;
									break;
								case 30:
									rangeFormats = MIE500Ranges.MIE500RCDIaPuls30mARanges;
									break;
								case 100:
									rangeFormats = MIE500Ranges.MIE500RCDIaPuls100mARanges;
									break;
								case 300:
									rangeFormats = MIE500Ranges.MIE500RCDIaPuls300mARanges;
									break;
								default:
									rangeFormats = null;
									break;
							}
							title = new TextWithSubscripts("I", "A", "(PULS-)");
							resultID = 8028;
							numericResultUnit = "mA";
							break;
						default:
							break;
					}

					// Every loop reading follows the same rule: a text code is shown as-is with
					// value 0, and a number is formatted by the selected table. A false return
					// from MakeMIE500Result drops the result.
					if (MakeMIE500Result(Telbetor.Fetcher.LsbBytesToUshort(data, byteIndex), out textResult, out floatResult))
					{
						if (textResult != null)
						{
							frf = new NumericResultFormat(textResult, "", 1.0f);
							floatResult = 0;
						}
						else
						{
							if (rangeFormats == null)
							{
								frf = new NumericResultFormat("error", "unknown", 0.0f);
							}
							else
							{
								frf = ResultFormater.Format(rangeFormats, floatResult);
							}
						}
						xmlDocument.AddNumericResult(title, floatResult, numericResultUnit, frf.Value, frf.Unit, frf.Multiplicity, resultID);
					}
				}
			}
			else
			{
				if ((data.Length == 54) && (data[1] == 0xFF))
				{
					xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
					return;
				}

			}
			// The Zs/Ik pair is read from the last four bytes, so a 6-byte record uses offsets 2
			// and 4 and a 54-byte record uses offsets 50 and 52.
			if ((flags & 0x01) == 0)
			{
				xmlDocument.AddResultSet(new TextWithSubscripts("Z", "S"));

				// 27 2 bajty S Zs,  mieraPomiaru S wartosci odczytu na wyswietlaczu
				if (MakeMIE500Result(Telbetor.Fetcher.LsbBytesToUshort(data, data.Length - 4), out textResult, out floatResult))
				{
					if (textResult != null)
					{
						frf = new NumericResultFormat(textResult, "", 1.0f);
						floatResult = 0;
					}
					else
					{
						frf = ResultFormater.Format(MIE500Ranges.MIE500ZsRanges, floatResult);
					}
					xmlDocument.AddNumericResult(new TextWithSubscripts("Z", "S"), floatResult, "Ω", frf.Value, frf.Unit, frf.Multiplicity, 8000);
				}

				// 27 2 bajty S Ik,  wartosci odczytu na wyswietlaczu
				if (MakeMIE500Result(Telbetor.Fetcher.LsbBytesToUshort(data, data.Length - 2), out textResult, out floatResult))
				{
					if (textResult != null)
					{
						frf = new NumericResultFormat(textResult, "", 1.0f);
						floatResult = 0;
					}
					else
					{
						frf = ResultFormater.Format(MIE500Ranges.MIE500IkRanges, floatResult);
					}
					xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), floatResult, "A", frf.Value, frf.Unit, frf.Multiplicity, 8001);
				}
			}
			else
			{
				// With bit 0 set, a 6-byte record yields no results and is reported as a bad
				// response. For a 54-byte record, the RCD set already written stands.
				if (data.Length == 6)
				{
					xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
					return;
				}
			}
		}

		/// <summary>
		/// Decodes one 16-bit display word. Five codes map to text with value 0 and return true.
		/// 0xA94A and 0xFFFF return false with null text. Any other value is a number and returns
		/// true with null text.
		/// </summary>
		protected static bool MakeMIE500Result(UInt16 data, out String textValue, out float floatValue)
		{
			bool tmp = false;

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
				case 0xE5E5:
					textValue = "YES";
					break;
				case 0xAAF8:
					textValue = "NO";
					break;
				case 0xA94A:
				case 0xFFFF: // To tak naprawde nie powinno sie zdarzyc
					textValue = null;
					floatValue = 0;
					return false;
				default:
					tmp = true;
					textValue = null;
					break;
			}


			if (tmp)
			{
				// A number keeps its low 12 bits as digits. Bit 12 multiplies by 1000, bit 13
				// divides by 100, otherwise bit 14 divides by 10, and bit 15 is ignored. For
				// example, 0x2123 gives 0x123 = 291, then /100 = 2.91, while 0x1005 gives 5000.
				floatValue = data & 0x0fff;
				if ((data & 0x1000) != 0)
					floatValue = floatValue * 1000.0f;
				if ((data & 0x2000) != 0)
					floatValue = floatValue / 100.0f;
				else if ((data & 0x4000) != 0)
					floatValue = floatValue / 10.0f;
			}
			else
			{
				floatValue = 0.0f;
			}
			return true;
		}

	}
}
