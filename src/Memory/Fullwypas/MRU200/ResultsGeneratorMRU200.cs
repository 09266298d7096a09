/*
 * Writes the results of one stored earth-resistance measurement cell into a FetcherXmlDocument. It
 * first picks a set of range tables for the meter model. It then fetches the cell through the
 * device factory's bank-and-cell fetcher, decodes slot 0 into a record, and writes a title plus
 * each field the record holds. Each optional field is guarded by HasValue, so the record's type
 * decides which entries appear. An unsupported model throws FetchException before any fetch, and
 * an empty cell yields only an "Empty cell" comment.
 */
using System;
using Telbetor.Device;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.Zalvadex.MRU200;

namespace Telbetor.Memory.Fullwypas.MRU200
{
  internal class ResultsGeneratorMRU200
  {
    /// <summary>
    /// bankNumber and cellNumber select the cell. The chosen formats set is indexed by
    /// NumericResultRangeFormats, so every table set must have an entry for each index used below.
    /// </summary>
    public static void GenerateCellResults_MRUXX0(int bankNumber, int cellNumber, int cellsToFetchCount,
      DeviceID device, FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory)
    {
      NumericResultRangeFormat[][] formats = null;

      switch (device.ID)
      {
        case (int)MeterModel.MRU120: 
        {
          formats = MRU200Ranges.MRU120ANumericResultsFormats;
          break;
        }
        case (int)MeterModel.MRU200:
        {
          // Starting from an empty string means that, when there is no serial number retriever,
          // the comparison below selects the A tables.
          string meterSerialNumber = string.Empty;
          ISerialNumberRetreiver serialNumberRetriever = deviceFactory.GetSerialNumberRetriever();
          if (serialNumberRetriever != null)
            meterSerialNumber = serialNumberRetriever.RetrieveSerialNumber();
          // This is string ordering, not numeric ordering. Serial numbers that sort before
          // "700289" use the A tables and all others use the B tables; an empty serial sorts first
          // and so counts as A.
          if (meterSerialNumber.CompareTo("700289") < 0)
          {//meter is MRU200_A
            formats = MRU200Ranges.MRU200ANumericResultsFormats;
          }
          else
          {//meter is MRU200_B
            formats = MRU200Ranges.MRU200BNumericResultsFormats;
          }
          break;
        }
        default:
        {
          throw new FetchException(ErrorID.INVALIDPARAMETERS);
        }
      }//switch(device.ID)

      ICellDataFetcher cellDataFetcher = deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS) as ICellDataFetcher;
      CellData cell = cellDataFetcher.FetchCell(bankNumber, cellNumber);
      // Only slot 0 is read. A missing cell or an empty first slot produces a comment instead of a
      // result set.
      if (cell == null || cell.Slots[0] == null)
      {
        xmlDocument.AddCellComment("Empty cell");
        return;
      }

      ResultsSetData rawResultSetData = cell.Slots[0];
      ResultSetMRU200 resultSet = new ResultSetMRU200(rawResultSetData.Data, rawResultSetData.TimeStamp, device.SoftwareVersion);
      ResultSetMRU200.ResultType? resultType = resultSet.Type;
      // A decoded type of EMPTY is handled like a missing cell, so no title or values are written.
      if ((resultType == ResultSetMRU200.ResultType.EMPTY) && resultType.HasValue)
      {
        xmlDocument.AddCellComment("Empty cell");
        return;
      }

      // The title follows the measurement type: continuity gets R, impact gets R_d, resistivity
      // gets ρ, and every other type falls under R_E.
      switch (resultSet.Type.Value)
      {
        case ResultSetMRU200.ResultType.RCONT:
          xmlDocument.AddResultSet(new TextWithSubscripts("R"));
          break;
        case ResultSetMRU200.ResultType.RE_IMPACT:
          xmlDocument.AddResultSet(new TextWithSubscripts("R", "d"));
          break;
        case ResultSetMRU200.ResultType.RESISTIVITY:
          xmlDocument.AddResultSet(new TextWithSubscripts("ρ"));
          break;
        default:
          xmlDocument.AddResultSet(new TextWithSubscripts("R", "E"));
          break;
      }

      //NOISE flags
      if (resultSet.Noise.HasValue)
      {
        xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), 
          resultSet.Noise.Value == ResultSetMRU200.ResultNoise.DETECTED ? "YES" : "NO", "YES", "NO", 
          null, (int)ResultID.MRU200_NOISE);
      }
      //LIMIT flags
      if (resultSet.Limit.HasValue)
      {
        xmlDocument.AddLogicalResult(new TextWithSubscripts("LIMIT!"),
          resultSet.Limit.Value == ResultSetMRU200.ResultLimit.DETECTED ? "YES" : "NO", "YES", "NO", 
          null, (int)ResultID.MRU200_LIMIT);
      }

      // formattedResultR is reused for every formatted value below, not only R, and each block
      // reassigns it before writing.
      NumericResultFormat formattedResultR = null;
      // Continuity resistance is written only together with its auto-zero state. The auto-zero
      // state is added as a flag on the R entry, not as a separate result.
      if (resultSet.R.HasValue && resultSet.AutoZero.HasValue)
      {
        formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.R_lo], resultSet.R.Value);
        xmlDocument.AddNumericResult(new TextWithSubscripts("R"), resultSet.R.Value,
          "Ω", formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity, 
          (int)ResultID.MRU200_RCONT_R);
        //AUTOZERO flag
        xmlDocument.AddNumericResultFlag(new TextWithSubscripts("AUTOZERO"), 
          resultSet.AutoZero.Value == ResultSetMRU200.ResultAutoZero.ON ? "YES" : "NO", "YES", "NO",
          null, (int)ResultID.MRU200_RCONT_AUTO_ZERO);
      }

      if(resultSet.Re.HasValue)
      {
        ResultID reID = ResultID.EMPTY;
        // Each earth-resistance mode picks its own range table and result ID, and 3-pole and
        // 4-pole share the R_lo table also used for continuity. A type not listed here leaves reID
        // as ResultID.EMPTY.
        switch (resultSet.Type.Value)
        {
          case ResultSetMRU200.ResultType.RE_3P_CLAMPS:
            formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.R_Clamps_lo], resultSet.Re.Value);
            reID = ResultID.MRU200_RE_3P_CLAMPS_RE;
            break;
          case ResultSetMRU200.ResultType.RE_DOUBLE_CLAMPS:
            formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.R_Clamps2_lo], resultSet.Re.Value);
            reID = ResultID.MRU200_RE_DOUBLE_CLAMPS_RE;
            break;
          case ResultSetMRU200.ResultType.RE_IMPACT:
            formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.Rd_lo], resultSet.Re.Value);
            reID = ResultID.MRU200_RE_IMPACT_RE;
            break;
          case ResultSetMRU200.ResultType.RE_3P:
            formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.R_lo], resultSet.Re.Value);
            reID = ResultID.MRU200_RE_3P_RE;
            break;
          case ResultSetMRU200.ResultType.RE_4P:
            formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.R_lo], resultSet.Re.Value);
            reID = ResultID.MRU200_RE_4P_RE;
            break;
        }
        xmlDocument.AddNumericResult(new TextWithSubscripts("RE"), resultSet.Re.Value, 
          "Ω", formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity, (int)reID);
      }

      // Resistivity needs the value and both unit selectors. The two units pick their tables
      // independently, so Ωm combined with a distance in feet is possible.
      if (resultSet.Ro.HasValue && resultSet.ResistivityUnit.HasValue && resultSet.ElectrodeDistanceUnit.HasValue)
      {
        string unitRo = null;
        string unitElectrodeDist = null;

        if (resultSet.ResistivityUnit.Value == ResultSetMRU200.ResultResistivityUnit.OHMOMETERS)
        {
          formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.Ro_am], resultSet.Ro.Value);
          unitRo = "Ωm";
        }
        else
        {
          formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.Ro_aft], resultSet.Ro.Value);
          unitRo = "Ωft";
        }
        xmlDocument.AddNumericResult(new TextWithSubscripts("ρ"), resultSet.Ro.Value,
          unitRo, formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity, 
          (int)ResultID.MRU200_RESISTIVITY_RO);

        if (resultSet.ElectrodeDistanceUnit.Value == ResultSetMRU200.ResultElectrodeDistanceUnit.METERS)
        {
          formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.Ro_m], resultSet.ElectrodeDistance.Value);
          unitElectrodeDist = "m";
        }
        else
        {
          formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.Ro_ft], resultSet.ElectrodeDistance.Value);
          unitElectrodeDist = "ft";
        }
        xmlDocument.AddNumericResult(new TextWithSubscripts("l"), resultSet.ElectrodeDistance.Value,
          unitElectrodeDist, formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity, 
          (int)ResultID.MRU200_RESISTIVITY_DISTANCE);
      }

      //Un
      if (resultSet.Un.HasValue)
      {
        // The stored test voltage is a selector, not a reading: U25V maps to 25 V and any other
        // value maps to 50 V.
        float un = (resultSet.Un.Value == ResultSetMRU200.ResultMeasurementVoltage.U25V) ? 25.0f : 50.0f;
        formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.Un], un);
        xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), un,
          "V", formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity, 
          (int)ResultID.MRU200_UP);
      }

      //fn
      if (resultSet.fn.HasValue)
      {
        // VALUE_NOT_USED suppresses the frequency entry. Any other selector without a case below
        // stays at 0 Hz.
        if (resultSet.fn != ResultSetMRU200.ResultMeasurementFrequency.VALUE_NOT_USED)
        {
          float fn = 0.0f;
          switch (resultSet.fn.Value)
          {
            case ResultSetMRU200.ResultMeasurementFrequency.F16_66HZ:
              fn = 16.66f;
              break;
            case ResultSetMRU200.ResultMeasurementFrequency.F50HZ:
              fn = 50.0f;
              break;
            case ResultSetMRU200.ResultMeasurementFrequency.F60HZ:
              fn = 60.0f;
              break;
            case ResultSetMRU200.ResultMeasurementFrequency.F400HZ:
              fn = 400.0f;
              break;
          }
          formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.fn], fn);
          xmlDocument.AddNumericResult(new TextWithSubscripts("f", "n"), fn,
            "Hz", formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity,
            (int)ResultID.MRU200_FP);
        }
      }

      //time parameter
      if (resultSet.ImpactPulseTime.HasValue)
      {
        // Pulse times are converted to seconds, so PULSE_8_US gives 0.000008 s. An unlisted
        // selector leaves tp at 0.
        float tp = 0.0f;
        switch (resultSet.ImpactPulseTime.Value)
        {
          case ResultSetMRU200.ResultImpactPulseTime.PULSE_4_US:
            tp = 0.000004f;
            break;
          case ResultSetMRU200.ResultImpactPulseTime.PULSE_8_US:
            tp = 0.000008f;
            break;
          case ResultSetMRU200.ResultImpactPulseTime.PULSE_10_US:
            tp = 0.00001f;
            break;
        }
        formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.t], tp);
        xmlDocument.AddNumericResult(new TextWithSubscripts("t", "p"), tp,
          "s", formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity, 
          (int)ResultID.MRU200_RE_IMPACT_PULSE_TIME);
      }

      if (resultSet.Delta.HasValue)
      {
        // Delta is written in percent as its plain ToString text with multiplicity 1, bypassing
        // the range tables.
        xmlDocument.AddNumericResult(new TextWithSubscripts("δ"), resultSet.Delta.Value,
          "%", resultSet.Delta.Value.ToString(), "%", 1.0f, (int)ResultID.MRU200_RE_DELTA);
      }

      //Rh - usable only in Rs+Rh+Re mode
      if (resultSet.Rh.HasValue)
      {
        // Rh and Rs share the Rhs range table.
        formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.Rhs], resultSet.Rh.Value);
        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "H"), resultSet.Rh.Value,
          "Ω", formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity, 
          (int)ResultID.MRU200_RE_RH);
      }
      //Rs - usable only in Rs+Rh+Re mode
      if (resultSet.Rs.HasValue)
      {
        formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.Rhs], resultSet.Rs.Value);
        xmlDocument.AddNumericResult(new TextWithSubscripts("R", "S"), resultSet.Rs.Value,
          "Ω", formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity,
          (int)ResultID.MRU200_RE_RS);
      }

      //UN - usable only in Rs+Rh+Re mode
      if (resultSet.UN.HasValue)
      {
        // The measured UN reuses the Un table of the selected test voltage, and FN below likewise
        // reuses the fn table.
        formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.Un], resultSet.UN.Value);
        xmlDocument.AddNumericResult(new TextWithSubscripts("U", "N"), resultSet.UN.Value,
          "V", formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity, 
          (int)ResultID.MRU200_UN);
      }
      //fN - usable only in Rs+Rh+Re mode
      if (resultSet.FN.HasValue)
      {
        formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.fn], resultSet.FN.Value);
        xmlDocument.AddNumericResult(new TextWithSubscripts("f", "N"), resultSet.FN.Value,
          "Hz", formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity,
          (int)ResultID.MRU200_FN);
      }

      if (resultSet.Il.HasValue)
      {
        formattedResultR = ResultFormater.Format(formats[(int)NumericResultRangeFormats.Il], resultSet.Il.Value);
        xmlDocument.AddNumericResult(new TextWithSubscripts("I", "L"), resultSet.Il.Value,
          "A", formattedResultR.Value, formattedResultR.Unit, formattedResultR.Multiplicity,
          (int)ResultID.MRU200_RE_IL);
      }

      // The time stamp is compared as a long. A value of 0 or less means none was stored, so no
      // time entry is written.
      if (resultSet.TimeStamp > 0L)
        xmlDocument.AddTimeResult(new TextWithSubscripts("time stamp"), resultSet.TimeStamp.ToString(), "s", (int)ResultID.MRU200_MEASUREMENT_TIME_STAMP);
    }
  }
}
