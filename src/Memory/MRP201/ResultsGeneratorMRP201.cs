/*
 * Writes one MRP201 memory cell into the XML document. It checks that the cell is not empty,
 * fetches it into the static cellData and builds a CellResultSet from its slots. When an RCD
 * result is present, it adds header values, Idn, UL, Ub with a flag, and Re. It then hands each of
 * the four shape sets to GenerateRCDResults_MRP201, which formats every filled slot according to
 * its index, its state and the RCD type.
 */
using System;

using Telbetor.Device;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.Common;
using Telbetor.Memory.Common.RCD;
using Telbetor.Memory.MRP201.RCD;
using Telbetor.Memory.MPI502;

namespace Telbetor.Memory.MRP201
{
	class ResultsGeneratorMRP201
	{

		/// <summary>
		/// Static, so every call shares it; each fetch overwrites it, including with null.
		/// </summary>
		public static CellData cellData;

		public static void GenerateCellResults_MRP201(int bankNumber, int cellNumber, DeviceID device, FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory)
		{
		  ICellDataFetcher dataFetcher = deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS) as ICellDataFetcher;

		  // An empty cell gets only a comment, and nothing is fetched.
		  if (dataFetcher.IsEmpty(bankNumber, cellNumber))
		  {
			xmlDocument.AddCellComment("Empty cell");
			return;
		  }

		  cellData = dataFetcher.FetchCell(bankNumber, cellNumber);

		  // A fetch that returns null or an empty cell is reported as an unexpected response
		  // rather than parsed.
		  if (cellData == null || cellData.IsEmpty())
		  {
			xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
			return;
		  }


		  CellResultSet resultSet = new CellResultSet(cellData.Slots, device.SoftwareVersion);

		  if (resultSet.RCD != null)
		  {
			RCD.ResultSetMRP201RCD RCD = resultSet.RCD as RCD.ResultSetMRP201RCD;

			xmlDocument.AddResultSet(new TextWithSubscripts("RCD"));


			// MANUAL mode gives NOAUTO; otherwise a GOOD verdict gives GOOD and any other verdict
			// gives BAD.
			string auto = RCD.AutoMode == AutoMode.MANUAL ? "NOAUTO" : RCD.Verdict == Verdict.GOOD ? "GOOD" : "BAD";
			// GENERAL_PURPOSE gives "[ ]", SELECTIVE gives "[S]", and any other type gives "[G]".
			string type = RCD.RCDType == RCDType.GENERAL_PURPOSE ? "[ ]" : RCD.RCDType == RCDType.SELECTIVE ? "[S]" : "[G]";
			// UL12_5 gives 12.5 V, UL25V gives 25 V, and any other value gives 50 V; this ul also
			// drives the Ub > UL flag below.
			float ul = RCD.ULVoltage == ULVoltage.UL12_5 ? 12.5f : RCD.ULVoltage == ULVoltage.UL25V ? 25.0f : 50;
			xmlDocument.AddLogicalResult(new TextWithSubscripts("Auto"), auto, "GOOD", "BAD", "NOAUTO", 22000);
			xmlDocument.AddLogicalResult(new TextWithSubscripts("RCD type"), type, "[ ]", "[S]", "[G]", 22006);


			// RCD kind is added only in AUTO_FULL mode, as the enum name of RCDKind.
			if (RCD.AutoMode == AutoMode.AUTO_FULL)
			  xmlDocument.AddLogicalResult(new TextWithSubscripts("RCD kind"), RCD.RCDKind.ToString(), "A", "AC", " ", 22007);

			xmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), RCD.Idn, "mA", RCD.Idn.ToString("#0"), "mA", 1.0f, 22001);
			xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), ul, "V", ul.ToString("#0"), "V", 1.0f, 22002);


			NumericResultFormat nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDUbRanges, RCD.Ub);
			xmlDocument.AddNumericResult(new TextWithSubscripts("U", "B"), RCD.Ub, "V", nrf.Value, nrf.Unit, nrf.Multiplicity, 22003);
			xmlDocument.AddNumericResultFlag(new TextWithSubscripts("U", "B", " > U", "L"), RCD.Ub > ul ? "YES" : "NO", "YES", "NO", null, 22004);

			// Idn picks the Re range table. Any value other than 10, 30, 100, 300 or 500 gives the
			// text "error" with unit "unknown", but the raw Re is still written.
			switch ((int)RCD.Idn)
			{
			  case 10:
				nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDRe10mARanges, RCD.Re);
				break;
			  case 30:
				nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDRe30mARanges, RCD.Re);
				break;
			  case 100:
				nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDRe100mARanges, RCD.Re);
				break;
			  case 300:
				nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDRe300mARanges, RCD.Re);
				break;
			  case 500:
				nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDRe500mARanges, RCD.Re);
				break;
			  default:
				nrf = new NumericResultFormat("error", "unknown", 0);
				break;
			}

			xmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), RCD.Re, "Ω", nrf.Value, nrf.Unit, nrf.Multiplicity, 22005);

			// The four shape sets are written in this order, and a null set adds nothing.
			GenerateRCDResults_MRP201(RCD.SinusShape, RCD.Idn, RCD.RCDType, xmlDocument);
			GenerateRCDResults_MRP201(RCD.PulseShape, RCD.Idn, RCD.RCDType, xmlDocument);
			GenerateRCDResults_MRP201(RCD.PulseDCShape, RCD.Idn, RCD.RCDType, xmlDocument);
			GenerateRCDResults_MRP201(RCD.DCShape, RCD.Idn, RCD.RCDType, xmlDocument);
		  }
		}

		/// <summary>
		/// For each non-null slot, adds a result-set header and one numeric result. A slot not done
		/// gives "----". When done, a non-x05 slot where the RCD did not switch off gives "RCD!".
		/// Otherwise slots 0–7 are times, slots 8–9 are currents and later slots are times on one
		/// fixed table.
		/// </summary>
		private static void GenerateRCDResults_MRP201(RCDShapeSetMRP201 shapeSet, uint Idn, RCDType rCDType, FetcherXmlDocument xmlDocument)
		{
		  if (shapeSet != null)
		  {
			  for (int i = 0; i < shapeSet.ShapeResults.Length; i++)
			  {
				  if (shapeSet.ShapeResults[i] != null)
				  {
					  RCDShapeResultMRP201 shapeResult = shapeSet.ShapeResults[i];

					  xmlDocument.AddResultSet(shapeResult.Name);

					  NumericResultFormat nrf = null;
					  float result = shapeResult.Result;

					  if (shapeResult.Done)
					  {
						// Result is forced to 0 so the stored number matches the "RCD!" text.
						if (!shapeResult.RCDSwitchedOff && shapeResult.Multiplier != RCDCurrentMultiplier.x05)
						{
						  nrf = new NumericResultFormat("RCD!", "", 1.0f);
						  result = 0f;
						  xmlDocument.AddNumericResult(shapeResult.Name, result, "s", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)shapeResult.ID);
						}
						else if (i < 8)
						{
						  // In the deserializer, slot i gets multiplier (RCDCurrentMultiplier)(i /
						  // 2), so these eight slots cover four multipliers. Within each table
						  // choice, x05 and x1 share a table.
						  if (rCDType == RCDType.SELECTIVE)
						  {
							switch (shapeResult.Multiplier)
							{
							  case RCDCurrentMultiplier.x05:
							  case RCDCurrentMultiplier.x1:
								nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaSelective_x05_x1_Ranges, result);
								break;
							  case RCDCurrentMultiplier.x2:
								nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaSelective_x2_Ranges, result);
								break;
							  case RCDCurrentMultiplier.x5:
								nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaSelective_x5_Ranges, result);
								break;
							}
						  }
						  else
						  {
							switch (shapeResult.Multiplier)
							{
							  case RCDCurrentMultiplier.x05:
							  case RCDCurrentMultiplier.x1:
								nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaGeneralShort_x05_x1_Ranges, result);
								break;
							  case RCDCurrentMultiplier.x2:
								nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaGeneralShort_x2_Ranges, result);
								break;
							  case RCDCurrentMultiplier.x5:
								nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaGeneralShort_x5_Ranges, result);
								break;
							}
						  }

						  // A switched-off result at x05 gets '!' appended to its value text.
						  if (shapeResult.Multiplier == RCDCurrentMultiplier.x05 && shapeResult.RCDSwitchedOff)
							xmlDocument.AddNumericResult(shapeResult.Name, result, "s", nrf.Value + '!', nrf.Unit, nrf.Multiplicity, (int)shapeResult.ID);
						  else
							xmlDocument.AddNumericResult(shapeResult.Name, result, "s", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)shapeResult.ID);
						}
						else if (i < 10)
						{
						  // The current table depends on the shape and on Idn. PULSE and PULSE_DC
						  // share the MPI502 pulse tables, DC uses the MRP201 tables, and only
						  // SINUS has a 500 mA case.
						  NumericResultRangeFormat[] ranges = null;

						  switch (shapeSet.Shape)
						  {
							case RCDShapeType.SINUS:
							  switch (Idn)
							  {
								case 10:
								  ranges = MPI502Ranges.MPI502RCDIaSin10mARanges;
								  break;
								case 30:
								  ranges = MPI502Ranges.MPI502RCDIaSin30mARanges;
								  break;
								case 100:
								  ranges = MPI502Ranges.MPI502RCDIaSin100mARanges;
								  break;
								case 300:
								  ranges = MPI502Ranges.MPI502RCDIaSin300mARanges;
								  break;
								case 500:
								  ranges = MPI502Ranges.MPI502RCDIaSin500mARanges;
								  break;
							  }
							  break;
							case RCDShapeType.PULSE:
							case RCDShapeType.PULSE_DC:
							  switch (Idn)
							  {
								case 10:
								  ranges = MPI502Ranges.MPI502RCDIaPuls10mARanges;
								  break;
								case 30:
								  ranges = MPI502Ranges.MPI502RCDIaPuls30mARanges;
								  break;
								case 100:
								  ranges = MPI502Ranges.MPI502RCDIaPuls100mARanges;
								  break;
								case 300:
								  ranges = MPI502Ranges.MPI502RCDIaPuls300mARanges;
								  break;
							  }
							  break;
							case RCDShapeType.DC:
							  switch (Idn)
							  {
								case 10:
								  ranges = Ranges.MRP201RCDIaDC10mARanges;
								  break;
								case 30:
								  ranges = Ranges.MRP201RCDIaDC30mARanges;
								  break;
								case 100:
								  ranges = Ranges.MRP201RCDIaDC100mARanges;
								  break;
								case 300:
								  ranges = Ranges.MRP201RCDIaDC300mARanges;
								  break;
							  }
							  break;
						  }

						  nrf = ResultFormater.Format(ranges, result);
						  xmlDocument.AddNumericResult(shapeResult.Name, result, "A", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)shapeResult.ID);
						}
						else
						{
						  // Only non-DC sets have these slots, since DC sets hold 10; they always
						  // use the selective x05/x1 time table.
						  nrf = ResultFormater.Format(MPI502Ranges.MPI502RCDtaSelective_x05_x1_Ranges, result);
						  xmlDocument.AddNumericResult(shapeResult.Name, result, "s", nrf.Value, nrf.Unit, nrf.Multiplicity, (int)shapeResult.ID);
						}
					  }
					  else
					  {
						// A slot that is not done is written with value 0, no unit and "----" as
						// its text.
						xmlDocument.AddNumericResult(shapeResult.Name, 0f, "", "----", "", 0f, (int)shapeResult.ID);
					  }
				  }
			  }
			}
		}
	}
}
