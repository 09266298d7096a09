/*
 * Turns one stored MMR6X0 memory cell into XML resistance results. GenerateCellResults reads the
 * cell through the bank-and-cell fetcher, filters out empty or unreadable cells, and passes the
 * first slot's bytes and the meter model to GenerateCellResults_MMR6X0. That method decodes a flag
 * byte at offset 0, a test-current code in byte 1 and three floats at offsets 4, 8 and 12. It then
 * picks one MMR6X0Ranges table from the model and current and formats each resistance with it.
 */
using System;

namespace Telbetor.Memory.MMR6X0
{
	internal class ResultsGeneratorMMR6X0 : ICellResultsGenerator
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
			// The cast throws if the factory returns an object that is not an ICellDataFetcher.
			Telbetor.Memory.BankCell.ICellDataFetcher dataFetcher = (Telbetor.Memory.BankCell.ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);

			// Jezeli Meter odpowiedzial, ze komorka jest pusta
			if (dataFetcher.IsEmpty(bankNumber, cellNumber))
			{
				xmlDocument.AddCellComment("Empty cell");
			}
			else
			{
				// Pobierz dane z pamieci Metera
				Telbetor.Memory.BankCell.CellData cellData = dataFetcher.FetchCell(bankNumber, cellNumber);

				if (cellData == null)
				{
					// Nie udalo sie pobrac danych z pamieci Metera
					xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
				}
				else
				{
					if (cellData.IsEmpty())
					{
						xmlDocument.AddCellComment("Empty cell");
					}
					else
					{
						// deviceID.ID is cast to MeterModel so the decoder can choose the
						// per-model range tables.
						GenerateCellResults_MMR6X0((MeterModel)deviceID.ID, cellData.Slots[0].Data, xmlDocument);
					}
				}
			}

		}

		protected static void GenerateCellResults_MMR6X0(MeterModel model, byte[] data, FetcherXmlDocument xmlDocument)
		{
			// A one-byte record is only a status: 0xFF means an empty cell and any other value a
			// bad response.
			if ((data.Length == 1) && (data[0] == 0xFF))
			{
				xmlDocument.AddCellComment("Empty cell");
				return;
			}
			else if ((data.Length == 1) && (data[0] != 0xFF))
			{
				xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
				return;
			}

			/* 00 Flagi 1 bajt */
			float I;
			String I_t = String.Empty;
			float I_multi = 0.0f;
			String I_multi_t = String.Empty;
			// Bytes 2 and 3 are not read here.
			float Rl = Telbetor.Fetcher.MsbBytesToFloat(data, 4);
			float Rl2 = Telbetor.Fetcher.MsbBytesToFloat(data, 8);
			float Rr = Telbetor.Fetcher.MsbBytesToFloat(data, 12);
			// Two flags are active-low: bit 0 clear turns on the RR result, and bit 7 clear marks
			// the cable order as good. The other bits count as true when set.
			bool N = ((data[0] & 0x01) != 0) ? false : true;
			bool R = ((data[0] & 0x02) != 0) ? true : false;
			bool NOISE = ((data[0] & 0x04) != 0) ? true : false;
			bool ILIM = ((data[0] & 0x08) != 0) ? true : false;
			bool BAT = ((data[0] & 0x10) != 0) ? true : false;
			// RANGEFLAG is not written as a result; it is only passed to ResultFormater.Format
			// with each resistance.
			bool RANGEFLAG = ((data[0] & 0x20) != 0) ? true : false;
			bool RESTYPE = ((data[0] & 0x40) != 0) ? true : false;
			bool ORDER = ((data[0] & 0x80) != 0) ? false : true;

			NumericResultFormat resultFormat;
			NumericResultRangeFormat[] ranges = null;

			// The low three bits of byte 1 give the test current. Codes 0 and 1 are both 10 A, and
			// code 7 yields 'error', which leaves ranges null.
			int range = data[1] & 0x07;
			switch (range)
			{
				case 0:
					I = 10.0f;
					I_t = "10"; I_multi_t = "A"; I_multi = 1.0f;
					break;

				case 1:
					I = 10.0f;
					I_t = "10"; I_multi_t = "A"; I_multi = 1.0f;
					break;

				case 2:
					I = 1.0f;
					I_t = "1"; I_multi_t = "A"; I_multi = 1.0f;
					break;

				case 3:
					I = 0.1f;
					I_t = "0.1"; I_multi_t = "A"; I_multi = 1.0f;
					break;

				case 4:
					I = 0.01f;
					I_t = "10"; I_multi_t = "mA"; I_multi = 1e-3f;
					break;

				case 5:
					I = 1e-3f;
					I_t = "1"; I_multi_t = "mA"; I_multi = 1e-3f;
					break;

				case 6:
					I = 1e-4f;
					I_t = "0.1"; I_multi_t = "mA"; I_multi = 1e-3f;
					break;

				default:
					I = 0.0f;
					I_t = "error";
					I_multi_t = "unknown"; I_multi = 0.0f;
					ranges = null;
					break;
			}

			// The table is looked up only for a valid current code; otherwise each resistance
			// below is written as error/unknown.
			if (I_t != "error")
			{
				int meterVersionIndex;
				switch (model)
				{
					case MeterModel.MMR600:
						meterVersionIndex = 0;
						break;
					case MeterModel.MMR610:
						meterVersionIndex = 1;
						break;
					case MeterModel.MMR620:
						meterVersionIndex = 2;
						break;
					default:
						meterVersionIndex = 3;
						break;
				}

				// The MMR630 table set starts with an extra 10 A entry, so its codes index
				// directly; for other models the code is reduced by 1. For example, code 5 (1 mA)
				// on an MMR610 reads MMR610ResistanceRanges[4], the 1 mA table.
				int measureModeIndex = (model == MeterModel.MMR630) ? 0 : 1;
				
				ranges = MMR6X0Ranges.MMR6XXNumericResultRangeFormats[meterVersionIndex][range - measureModeIndex];
			}



			xmlDocument.AddResultSet(new TextWithSubscripts("R"));

			// Bit 1 chooses the object type: set gives L(F) or L(N) depending on bit 6, clear
			// gives R.
			if (R)
			{
				if (RESTYPE)
				{
					xmlDocument.AddLogicalResult(new TextWithSubscripts("Object type"), "L(F)", null, null, null, 4000);
				}
				else
				{
					xmlDocument.AddLogicalResult(new TextWithSubscripts("Object type"), "L(N)", null, null, null, 4000);
				}
			}
			else
			{
				xmlDocument.AddLogicalResult(new TextWithSubscripts("Object type"), "R", null, null, null, 4000);
			}

			xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), NOISE ? "YES" : "NO", "YES", "NO", null, 4001);

			xmlDocument.AddLogicalResult(new TextWithSubscripts("LIMIT I!"), ILIM ? "YES" : "NO", "YES", "NO", null, 4002);

			xmlDocument.AddLogicalResult(new TextWithSubscripts("BAT!"), BAT ? "BAT!" : "OK", "OK", "BAT!", null, 4003);

			xmlDocument.AddLogicalResult(new TextWithSubscripts("Cable order"), ORDER ? "GOOD" : "BAD", "GOOD", "BAD", null, 4004);

			if (ranges == null)
			{
				resultFormat = new NumericResultFormat("error", "unknown", 0.0f);
			}
			else
			{
				resultFormat = ResultFormater.Format(ranges, Rl, RANGEFLAG);
			}
			xmlDocument.AddNumericResult(new TextWithSubscripts("R"), Rl, "Ω", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, 4005);

			if (ranges == null)
			{
				resultFormat = new NumericResultFormat("error", "unknown", 0.0f);
			}
			else
			{
				resultFormat = ResultFormater.Format(ranges, Rl2, RANGEFLAG);
			}
			xmlDocument.AddNumericResult(new TextWithSubscripts("R", "F"), Rl2, "Ω", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, 4006);

			// RR is written only when flag bit 0 is clear, while R and RF are written for every
			// record that gets this far.
			if (N)
			{
				if (ranges == null)
				{
					resultFormat = new NumericResultFormat("error", "unknown", 0.0f);
				}
				else
				{
					resultFormat = ResultFormater.Format(ranges, Rr, RANGEFLAG);
				}
				xmlDocument.AddNumericResult(new TextWithSubscripts("R", "R"), Rr, "Ω", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, 4007);
			}

			// The current comes last, with its text and unit taken straight from the switch rather
			// than from a range table.
			xmlDocument.AddNumericResult(new TextWithSubscripts("I"), I, "A", I_t, I_multi_t, I_multi, 4008);
		}
	}
}
