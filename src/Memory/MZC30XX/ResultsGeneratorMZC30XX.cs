/*
 * Turns one stored cell of a loop-impedance meter into result entries in a FetcherXmlDocument.
 * GenerateCellResults gets the bank-and-cell fetcher from the device factory, writes a comment and
 * stops for an empty cell or a null reply, and then decodes the first slot in
 * GenerateCellResults_MZC30XX. That method reads the impedance, derives the Ik currents at 220 V
 * and 230 V, and chooses RCD or normal output from bytes 4 to 7. The normal path also decodes a
 * phase angle and splits the impedance into resistance and reactance.
 */
using System;
using Telbetor.Device;
using Telbetor.Enums;

namespace Telbetor.Memory.MZC30XX
{
    internal class ResultsGeneratorMZC30XX : Telbetor.Memory.BankCell.ICellResultsGenerator
    {
      public void GenerateCellResults(int bankNumber, int cellNumber, int totalCellsToFetchCount, DeviceID deviceID, FetcherXmlDocument xmlDocument, Telbetor.Device.IDeviceFactory deviceFactory)
      {
				Telbetor.Memory.BankCell.ICellDataFetcher cellDataFetcher = (Telbetor.Memory.BankCell.ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);

				if (cellDataFetcher.IsEmpty(bankNumber, cellNumber))
        {
          xmlDocument.AddCellComment("Empty cell");
          return;
        }

				Telbetor.Memory.BankCell.CellData cellData = cellDataFetcher.FetchCell(bankNumber, cellNumber);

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

				// The decoder uses the MZC305 result IDs whatever the model.
				GenerateCellResults_MZC30XX(cellData.Slots[0].Data, xmlDocument);
      }

      #region ICellResultsGenerator Internals

      /// <summary>
      /// Needs at least eight bytes: a float at offset 0 and, in normal mode, a second float at
      /// offset 4.
      /// </summary>
      protected static void GenerateCellResults_MZC30XX(byte[] data, FetcherXmlDocument xmlDocument)
      {
        if (data[0] == 255 && data[1] == 255 && data[2] == 255 && data[3] == 255)
        {
          xmlDocument.AddCellComment("Empty cell");
          return;
        }

        NumericResultFormat resultFormat;
        NumericResultFormat resultErrorFormat = null;

        bool RCD = false;
        bool isResultCorrect = true;

        float Zs = Fetcher.MSP430ToFloat(data, 0);
        float zs = 0;
        float xs = 0;
        float rs = 0;
        float Ik220 = 0;
        float Ik230 = 0;

        // A zero impedance leaves both currents at 0 and the result marked correct. An impedance
        // of 2 Ω gives 110 A and 115 A.
        if (Zs > 0)
        {
          Ik220 = (float)(220.0F / Zs);
          Ik230 = (float)(230.0F / Zs);
        }
        else if (Zs < 0)
        {
          // A negative impedance makes every value except the phase angle show the shared error
          // format.
          isResultCorrect = false;
          resultErrorFormat = new NumericResultFormat("error", "unknown", 0F);
        }

        // Four 0xFF bytes in the place where the normal path reads its angle mark a result taken
        // in RCD mode.
        if (data[4] == 0xff && data[5] == 0xff && data[6] == 0xff && data[7] == 0xff)
        {
          RCD = true;
        }

        xmlDocument.AddResultSet(new TextWithSubscripts("Z", "S"));

        if (RCD)
        {
          xmlDocument.AddLogicalResult(new TextWithSubscripts("Method"), "RCD", null, null, null, (int)ResultID.MZC305_ZS_METHOD);

          // RCD results use their own tables, whose current rows reach down to 0.115 A.
          resultFormat = isResultCorrect ? ResultFormater.Format(MZC30XXRanges.MZC30XZsRCDRanges, Zs) : resultErrorFormat;
          xmlDocument.AddNumericResult(new TextWithSubscripts("Z", "S"), Zs, "Ω", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)ResultID.MZC305_ZS_ZS);

          resultFormat = isResultCorrect ? ResultFormater.Format(MZC30XXRanges.MZC30XIkRCDRanges, Ik220) : resultErrorFormat;
          xmlDocument.AddNumericResult(new TextWithSubscripts(new string[] {"I", "K", "(220V)"}), Ik220, "A", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)ResultID.MZC305_ZS_IK_220);

          resultFormat = isResultCorrect ? ResultFormater.Format(MZC30XXRanges.MZC30XIkRCDRanges, Ik230) : resultErrorFormat;
          xmlDocument.AddNumericResult(new TextWithSubscripts(new string[] {"I", "K", "(230V)"}), Ik230, "A", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)ResultID.MZC305_ZS_IK_230);
        }
        else
        {
          // The angle is treated as radians for Sin and Cos and only then converted to degrees.
          // For example, 0.5236 rad with an impedance of 1 Ω gives Xs of 0.5 Ω, Rs of about 0.866
          // Ω and an angle of 30°.
          float phi = Fetcher.MSP430ToFloat(data, 4);

          xs = (float)(Zs * Math.Sin(phi));
          rs = (float)(Zs * Math.Cos(phi));
          phi = (float)(phi * 180 / Math.PI);

          xmlDocument.AddLogicalResult(new TextWithSubscripts("Method"), "NORMAL", null, null, null, (int)ResultID.MZC305_ZS_METHOD);

          resultFormat = isResultCorrect ? ResultFormater.Format(MZC30XXRanges.MZC30XZsRsXsRanges, Zs) : resultErrorFormat;
          xmlDocument.AddNumericResult(new TextWithSubscripts("Z", "S"), Zs, "Ω", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)ResultID.MZC305_ZS_ZS);

          resultFormat = isResultCorrect ? ResultFormater.Format(MZC30XXRanges.MZC30XIkRanges, Ik220) : resultErrorFormat;
          xmlDocument.AddNumericResult(new TextWithSubscripts(new string[] {"I", "K", "(220V)"}), Ik220, "A", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)ResultID.MZC305_ZS_IK_220);

          resultFormat = isResultCorrect ? ResultFormater.Format(MZC30XXRanges.MZC30XIkRanges, Ik230) : resultErrorFormat;
          xmlDocument.AddNumericResult(new TextWithSubscripts(new string[] {"I", "K", "(230V)"}), Ik230, "A", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)ResultID.MZC305_ZS_IK_230);

          // The phase angle is formatted even when isResultCorrect is false.
          resultFormat = ResultFormater.Format(MZC30XXRanges.MZC30XPhaseAngleRanges, phi);
          xmlDocument.AddNumericResult(new TextWithSubscripts("Phase angle"), phi, "°", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)ResultID.MZC305_ZS_PHI);

          resultFormat = isResultCorrect ? ResultFormater.Format(MZC30XXRanges.MZC30XZsRsXsRanges, rs) : resultErrorFormat;
          xmlDocument.AddNumericResult(new TextWithSubscripts("R", "S"), rs, "Ω", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)ResultID.MZC305_ZS_RS);

          // The range table starts at 0, so a negative reactance is formatted by its magnitude and
          // the minus sign is then put back on the text.
          if (xs < 0)
          {
            resultFormat = ResultFormater.Format(MZC30XXRanges.MZC30XZsRsXsRanges, -xs);
            resultFormat.Value = "-" + resultFormat.Value;
          }
          else
          {
            resultFormat = ResultFormater.Format(MZC30XXRanges.MZC30XZsRsXsRanges, xs);
          }
          // The error format replaces the sign-adjusted format only after that format has been
          // built.
          resultFormat = isResultCorrect ? resultFormat : resultErrorFormat;
          xmlDocument.AddNumericResult(new TextWithSubscripts("X", "S"), xs, "Ω", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)ResultID.MZC305_ZS_XS);
        }
      }

      #endregion
    }
}
