/*
 * Turns decoded RCD and loop-impedance records into result entries of a FetcherXmlDocument. The
 * RCD method walks the shape results and skips null entries. For each entry it opens a result set
 * and picks a range table from the index, RCD type, multiplier, waveform and rated current before
 * it formats the value. The Z method first picks labels and numeric result IDs from the concrete
 * record type. It then writes the impedance, short-circuit current, nominal and measured voltage,
 * R and X and an optional time stamp, in that order. Both methods are static and share no state,
 * and each call only appends to the document it is given.
 */
using System;
using Telbetor.Memory.Fullwypas.MPI52X.RCD;
using Telbetor.Memory.Common.RCD;
using Telbetor.Memory.Fullwypas.MPI52X.Z;
using Telbetor.Memory.Fullwypas.MPI520;

namespace Telbetor.Memory.Fullwypas.MPI52X
{
    abstract class ResultsGeneratorMPI52X
    {

        /// <summary>
        /// A null shapeSet writes nothing. Idn is matched against the rated-current values that
        /// appear in the range table names, and it only matters for entries from index 8 on.
        /// </summary>
        public static void GenerateRCDResults_MPI_52X(RCDShapeSetMPI52X shapeSet, RCDShapeType shape, uint Idn, RCDTypeMPI52X rCDType, FetcherXmlDocument xmlDocument)
        {
            if (shapeSet != null)
            {

                for (int i = 0; i < shapeSet.ShapeResults.Length; i++)
                {

                    if (shapeSet.ShapeResults[i] != null)
                    {
                        RCDShapeResult shapeResult = shapeSet.ShapeResults[i];
                        // The result set is opened before the value, so every entry, including the
                        // RCD! marker case, appears under its own heading.
                        xmlDocument.AddResultSet(shapeResult.Name);
                        NumericResultFormat format = null;
                        float value = shapeResult.Result;

                        // When the RCD is not reported as switched off and a multiplier is set,
                        // the measured value is dropped. The entry is written as 0 s with the
                        // display text "RCD!", and the loop moves on without using any range
                        // table.
                        if ((shapeResult.RCDSwitchedOff == false) && (shapeResult.Multiplier != 0))
                        {
                            format = new NumericResultFormat("RCD!", "", 1.0f);
                            value = 0.0f;

                            xmlDocument.AddNumericResult(shapeResult.Name, value, "s", format.Value, format.Unit, format.Multiplicity, (int)shapeResult.ID);
                            continue;
                        }

                        NumericResultRangeFormat[] ranges = null;
                        // Entries 0 to 7 are trip times written in seconds, and entries from index
                        // 8 on are currents written in amperes. The index alone decides the unit
                        // and the family of range tables.
                        if (i < 8)
                        {
                        	// Selective and general RCDs use separate time tables, and x0.5 and x1
                        	// share one table in both branches. For example, a general RCD at x2
                        	// is formatted with the GeneralShort_x2 table.
                        	if (rCDType == RCDTypeMPI52X.SELECTIVE)
                            {
                                switch (shapeResult.Multiplier)
                                {
                                    case RCDCurrentMultiplier.x05:
                                    case RCDCurrentMultiplier.x1:
                                        format = ResultFormater.Format(MPI520Ranges.MPI520RCDtaSelective_x05_x1_Ranges, value);
                                        break;
                                    case RCDCurrentMultiplier.x2:
                                        format = ResultFormater.Format(MPI520Ranges.MPI520RCDtaSelective_x2_Ranges, value);
                                        break;
                                    case RCDCurrentMultiplier.x5:
                                        format = ResultFormater.Format(MPI520Ranges.MPI520RCDtaSelective_x5_Ranges, value);
                                        break;
                                }
                            }
                            else
                            {
                                switch (shapeResult.Multiplier)
                                {
                                    case RCDCurrentMultiplier.x05:
                                    case RCDCurrentMultiplier.x1:
                                        format = ResultFormater.Format(MPI520Ranges.MPI520RCDtaGeneralShort_x05_x1_Ranges, value);
                                        break;
                                    case RCDCurrentMultiplier.x2:
                                        format = ResultFormater.Format(MPI520Ranges.MPI520RCDtaGeneralShort_x2_Ranges, value);
                                        break;
                                    case RCDCurrentMultiplier.x5:
                                        format = ResultFormater.Format(MPI520Ranges.MPI520RCDtaGeneralShort_x5_Ranges, value);
                                        break;
                                }
                            }
                            xmlDocument.AddNumericResult(shapeResult.Name, value, "s", format.Value, format.Unit, format.Multiplicity, (int)shapeResult.ID);
                        }
                        else
                        {
                            // Current tables depend on waveform and rated current. Sinus covers 10
                            // to 1000, pulse and pulse-DC share tables up to 500, and DC goes up
                            // to 300. An Idn or shape outside these cases leaves ranges null when
                            // it reaches Format.
                            switch (shape)
                            {
                                case RCDShapeType.SINUS:
                                    switch (Idn)
                                    {
                                        case 10: ranges = MPI520Ranges.MPI520RCDIaSin10mARanges; break;
                                        case 30: ranges = MPI520Ranges.MPI520RCDIaSin30mARanges; break;
                                        case 100: ranges = MPI520Ranges.MPI520RCDIaSin100mARanges; break;
                                        case 300: ranges = MPI520Ranges.MPI520RCDIaSin300mARanges; break;
                                        case 500: ranges = MPI520Ranges.MPI520RCDIaSin500mARanges; break;
                                        case 1000: ranges = MPI520Ranges.MPI520RCDIaSin1000mARanges; break;
                                    }
                                    break;
                                case RCDShapeType.PULSE:
                                case RCDShapeType.PULSE_DC:
                                    switch (Idn)
                                    {
                                        case 10: ranges = MPI520Ranges.MPI520RCDIaPuls10mARanges; break;
                                        case 30: ranges = MPI520Ranges.MPI520RCDIaPuls30mARanges; break;
                                        case 100: ranges = MPI520Ranges.MPI520RCDIaPuls100mARanges; break;
                                        case 300: ranges = MPI520Ranges.MPI520RCDIaPuls300mARanges; break;
                                        case 500: ranges = MPI520Ranges.MPI520RCDIaPuls500mARanges; break;
                                    }
                                    break;
                                case RCDShapeType.DC:
                                    switch (Idn)
                                    {
                                        case 10: ranges = MPI520Ranges.MPI520RCDIaDC10mARanges; break;
                                        case 30: ranges = MPI520Ranges.MPI520RCDIaDC30mARanges; break;
                                        case 100: ranges = MPI520Ranges.MPI520RCDIaDC100mARanges; break;
                                        case 300: ranges = MPI520Ranges.MPI520RCDIaDC300mARanges; break;
                                    }
                                    break;
                            }
                            format = ResultFormater.Format(ranges, value);

                            xmlDocument.AddNumericResult(shapeResult.Name, value, "A", format.Value, format.Unit, format.Multiplicity, (int)shapeResult.ID);
                        }

                    }

                }
            }
        }

        /// <summary>
        /// The type checks run one after another. If more than one of them matched, the labels, IDs
        /// and values of the last matching block would be used.
        /// </summary>
        public static void GenerateZResults_MPI_52X(ResultSetMPI52XZ resultSet, FetcherXmlDocument xmlDocument)
        {
            TextWithSubscripts titleZ = null;
            TextWithSubscripts nameZ = null;
            TextWithSubscripts nameU = null;
            NumericResultFormat format = null;
            float zResult = 0;
            float voltageResult = 0;
            int idZ = 0;
            int idIk = 0;
            int idRs = 0;
            int idXs = 0;
            int idUn = 0;
            int idU = 0;
            int idt = 0;
            // L-N records carry their mains type. An L-L setup swaps in L-L labels and a separate
            // block of result IDs, but the values are read from the same properties either way.
            if (resultSet is ResultSetMPI52XZL_N)
            {
                ResultSetMPI52XZL_N res = (ResultSetMPI52XZL_N)resultSet;
                if (res.MainsType == MainsTypeMPI52X.LL)
                {
                    titleZ = new TextWithSubscripts("Z", "L-L");
                    nameZ = new TextWithSubscripts("Z", "L-L");
                    nameU = new TextWithSubscripts("U", "L-L");
                    idZ = 15006;
                    idIk = 15007;
                    idRs = 15010;
                    idXs = 15011;
                    idUn = 15008;
                    idU = 15009;
                }
                else
                {
                    titleZ = new TextWithSubscripts("Z", "L-N");
                    nameZ = new TextWithSubscripts("Z", "L-N");
                    nameU = new TextWithSubscripts("U", "L-N");
                    idZ = 15000;
                    idIk = 15001;
                    idRs = 15004;
                    idXs = 15005;
                    idUn = 15002;
                    idU = 15003;
                }
                zResult = res.ZL_NL_L;
                voltageResult = res.UL_N;
                idt = 15163;

            }

            if (resultSet is ResultSetMPI52XZL_PE)
            {
                ResultSetMPI52XZL_PE res = (ResultSetMPI52XZL_PE)resultSet;
                titleZ = new TextWithSubscripts("Z", "L-PE");
                nameZ = new TextWithSubscripts("Z", "L-PE");
                nameU = new TextWithSubscripts("U", "L-PE");
                idZ = 15012;
                idIk = 15013;
                idRs = 15016;
                idXs = 15017;
                idUn = 15014;
                idU = 15015;
                zResult = res.ZL_PE;
                voltageResult = res.UL_PE;
                idt = 15164;

            }
            if (resultSet is ResultSetMPI52XZL_PERCD)
            {
                ResultSetMPI52XZL_PERCD res = (ResultSetMPI52XZL_PERCD)resultSet;
                titleZ = new TextWithSubscripts("Z", "L-PE", "(RCD)");
                nameZ = new TextWithSubscripts("Z", "L-PE");
                nameU = new TextWithSubscripts("U", "L-PE");
                idZ = 15018;
                idIk = 15019;
                idRs = 15022;
                idXs = 15023;
                idUn = 15020;
                idU = 15021;
                zResult = res.ZL_PE;
                voltageResult = res.UL_PE;
                idt = 15165;

            }



            xmlDocument.AddResultSet(titleZ);
            if (resultSet is ResultSetMPI52XZL_PERCD)
            {
                // Only the RCD L-PE variant reports noise, as a YES/NO logical result written
                // before the numeric values.
                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), ((ResultSetMPI52XZL_PERCD)resultSet).Noise == NoiseMPI52X.DETECTED ? "YES" : "NO", "YES", "NO", null, 15024);
            }

            format = ResultFormater.Format(MPI520Ranges.MPI520ZsReRanges, zResult);
            xmlDocument.AddNumericResult(nameZ, zResult, "Ω", format.Value, format.Unit, format.Multiplicity, idZ);

            // A NaN short-circuit current is written as 0 A with "----" shown instead of a
            // formatted value. UN uses the same placeholder pattern below.
            if (!float.IsNaN(resultSet.Ik))
            {
                format = ResultFormater.Format(MPI520Ranges.MPI520IkRanges, resultSet.Ik);
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), resultSet.Ik, "A", format.Value, format.Unit, format.Multiplicity, idIk);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), 0, "A", "----", "", 1, idIk);
            }

            if (!float.IsNaN(resultSet.UN))
            {
                // UN bypasses the range tables. It is shown as its plain ToString text with unit V
                // and multiplicity 1, so 230 shows as "230".
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), resultSet.UN, "V", resultSet.UN.ToString(), "V", 1, idUn);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), 0, "V", "----", "", 1, idUn);
            }

            format = ResultFormater.Format(MPI520Ranges.MPI520VoltageRanges, voltageResult);
            xmlDocument.AddNumericResult(nameU, voltageResult, "V", format.Value, format.Unit, format.Multiplicity, idU);

            // R and X are formatted only when the loop impedance is below 200 Ω. At 250 Ω, or when
            // zResult is NaN (the comparison is then false), both are written as "----"
            // placeholders instead.
            if (zResult < 200.0f)
            {
                format = ResultFormater.Format(MPI520Ranges.MPI520RsXsRanges, resultSet.R);
                xmlDocument.AddNumericResult(new TextWithSubscripts("R"), resultSet.R, "Ω", format.Value, format.Unit, format.Multiplicity, idRs);

                format = ResultFormater.Format(MPI520Ranges.MPI520RsXsRanges, resultSet.X);
                xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), resultSet.X, "Ω", format.Value, format.Unit, format.Multiplicity, idXs);
            }
            else
            {
                xmlDocument.AddNumericResult(new TextWithSubscripts("R"), 0, "Ω", "----", "", 1, idRs);
                xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), 0, "Ω", "----", "", 1, idXs);
            }
            // A time stamp of 0 or less means none was stored, so no time entry is written.
            if (resultSet.TimeStamp > 0)
            	xmlDocument.AddTimeResult(new TextWithSubscripts("time stamp"), resultSet.TimeStamp.ToString(), "s", idt);


        }



    }
}
