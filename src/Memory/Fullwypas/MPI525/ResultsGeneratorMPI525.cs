/*
 * Turns one stored bank cell into entries of a FetcherXmlDocument. GenerateCellResults_MPI525 gets
 * the cell fetcher from the device factory. It stops with a cell comment when the cell is empty or
 * the reply is unusable; otherwise it parses the slots into a ResultSetMPI525. It then writes each
 * group the set contains in a fixed order: R(cont), R_E, R_ISO, RCD and three impedance groups.
 * Values are formatted through ResultFormater, using range tables chosen from the measurement's
 * settings. Insulation results go through GenerateRISOResults_MPI_525 once per wire pair, while
 * RCD shapes and impedances go to the shared MPI52X generator.
 */
using System;

using Telbetor;
using Telbetor.Device;
using Telbetor.Memory;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.Common.RCD;
using Telbetor.Memory.Fullwypas.MPI525.Riso;
using Telbetor.Memory.Fullwypas.MPI52X;
using Telbetor.Memory.Fullwypas.MPI52X.Rcont;
using Telbetor.Memory.Fullwypas.MPI52X.RE;
using Telbetor.Memory.Fullwypas.MPI52X.RCD;
using Telbetor.Memory.Fullwypas.MPI520;

namespace Telbetor.Memory.Fullwypas.MPI525
{
    /// <summary>
    /// Klasa przygotowuje model xml pomiarów uzyskanych z dwupętlowego miernika MPI-525
    /// </summary>
    class ResultsGeneratorMPI525
    {
        public static CellData cellData;

        /// <param name="device">urządzenie</param>
        public static void GenerateCellResults_MPI525(int bankNumber, int cellNumber, int cellsToFetchCount, DeviceID device, FetcherXmlDocument xmlDocument, IDeviceFactory deviceFactory)
        {
            // This cast throws InvalidCastException if the factory returns another fetcher type.
            CellFetcherFullwypas fetcher = (CellFetcherFullwypas)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);
            // Whole-file mode turns on only when more than 100 cells are requested: 101 sets it,
            // 100 does not.
            fetcher.IsGettingWholeFile = cellsToFetchCount > 100;

            // An empty cell gets only a comment and no result sets.
            if (fetcher.IsEmpty(bankNumber, cellNumber))
            {
                xmlDocument.AddCellComment("Empty cell");
                return;
            }

            CellData cellData = fetcher.FetchCell(bankNumber, cellNumber);

            // Null or empty cell data is reported as an unexpected response instead of being
            // parsed.
            if(cellData == null || cellData.IsEmpty())
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            NumericResultFormat numericResultFormat;

            // The parser gets the raw slots and the device's software version. Each group below is
            // written only when its property is non-null.
            ResultSetMPI525 resultSet = new ResultSetMPI525(cellData.Slots, device.SoftwareVersion);

            if (resultSet.RCONT != null)
            {
                ResultSetMPI52XRCONT rcont = resultSet.RCONT;

                // The R(cont) set gets a NOISE flag, then R, R_F and R_R, then an optional time
                // stamp.
                xmlDocument.AddResultSet(new TextWithSubscripts("R(cont) ±200mA"));
                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), (rcont.Noise == NoiseMPI52X.DETECTED ? "YES" : "NO"), "YES", "NO", null, 15162);

                // A negative R is formatted by its magnitude and then given a minus sign, unless
                // the text is "OFL" or "0.00". So R = -2 is formatted as 2 and then prefixed, and
                // a value that formats to "0.00" stays unsigned.
                if (rcont.R < 0)
                {
                    numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, -(float)rcont.R);

                    if (numericResultFormat.Value != "OFL" && numericResultFormat.Value != "0.00")
                    {
                        numericResultFormat.Value = "-" + numericResultFormat.Value;
                    }

                }
                else
                {
                    numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, rcont.R);

                    // A positive overflow is shown as "> 400Ω", while a negative overflow keeps
                    // "OFL".
                    if (numericResultFormat.Value == "OFL")
                    {
                        numericResultFormat.Value = "> 400Ω";
                    }
                }

                // Multiplicity is fixed at 1.0f here rather than taken from the formatter; R_F and
                // R_R below do the same.
                xmlDocument.AddNumericResult(new TextWithSubscripts("R"), rcont.R, "Ω", numericResultFormat.Value, numericResultFormat.Unit, 1.0f, 15159);


                // R_F and R_R use the same sign and overflow handling as R.
                if (rcont.RF < 0)
                {
                    numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, -rcont.RF);

                    if (numericResultFormat.Value != "OFL" && numericResultFormat.Value != "0.00")
                    {
                        numericResultFormat.Value = "-" + numericResultFormat.Value;
                    }

                }
                else
                {
                    numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, rcont.RF);

                    if (numericResultFormat.Value == "OFL")
                    {
                        numericResultFormat.Value = "> 400Ω";
                    }
                }

                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "F"), rcont.RF, "Ω", numericResultFormat.Value, numericResultFormat.Unit, 1.0f, 15160);

                if (rcont.RR < 0)
                {
                    numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, -rcont.RR);

                    if (numericResultFormat.Value != "OFL" && numericResultFormat.Value != "0.00")
                    {
                        numericResultFormat.Value = "-" + numericResultFormat.Value;
                    }

                }
                else
                {
                    numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, rcont.RR);

                    if (numericResultFormat.Value == "OFL")
                    {
                        numericResultFormat.Value = "> 400Ω";
                    }
                }

                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "R"), rcont.RR, "Ω", numericResultFormat.Value, numericResultFormat.Unit, 1.0f, 15161);

                // The time stamp is written only when positive; zero or a negative value adds no
                // entry. The other groups follow the same rule.
                if (rcont.TimeStamp > 0)
                {
                    xmlDocument.AddTimeResult(new TextWithSubscripts("time stamp"), rcont.TimeStamp.ToString(), "s", 15169);
                }
            }

            if (resultSet.RE != null)
            {
                ResultSetMPI52XRE re = resultSet.RE;

                xmlDocument.AddResultSet(new TextWithSubscripts("R", "E"));

                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), (re.Noise == NoiseMPI52X.DETECTED ? "YES" : "NO"), "YES", "NO", null, 15029);
                xmlDocument.AddLogicalResult(new TextWithSubscripts("LIMIT!"), (re.Limit == LimitMPI52X.DETECTED ? "YES" : "NO"), "YES", "NO", null, 15030);

                // A negative R_E is clamped to 0 on the result object itself, so both the raw and
                // the formatted value show 0.
                if (re.Re < 0)
                {
                    re.Re = 0;
                }

                numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520Re3pRanges, re.Re);
                xmlDocument.AddNumericResult(new TextWithSubscripts("RE"), re.Re, "Ω", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, 15025);


                // R_H and R_S share one range table, separate from R_E's.
                numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RHRSRanges, re.Rh);
                xmlDocument.AddNumericResult(new TextWithSubscripts("RH"), re.Rh, "Ω", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, 15026);

                numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RHRSRanges, re.Rs);
                xmlDocument.AddNumericResult(new TextWithSubscripts("RS"), re.Rs, "Ω", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, 15027);

                // δ is written with "#0", which rounds to a whole percent: 3.6 becomes "4".
                xmlDocument.AddNumericResult(new TextWithSubscripts("δ"), re.Delta, "%", re.Delta.ToString("#0"), "%", 1.0f, 15028);

                // U_P is a setting, not a measurement: UP25 gives 25 V and any other setting gives
                // 50 V. It is then formatted with the same table as U_N.
                float Up = (re.UP == UpMPI52X.UP25) ? 25 : 50;
                numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520NoiseVoltage, Up);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "P"), Up, "V", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, 15033);

                numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520NoiseVoltage, re.UN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "N"), re.UN, "V", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, 15031);

                numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520Frequency, re.FN);
                xmlDocument.AddNumericResult(new TextWithSubscripts("f", "N"), re.FN, "Hz", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, 15032);

                if (re.TimeStamp > 0)
                {
                    xmlDocument.AddTimeResult(new TextWithSubscripts("time stamp"), re.TimeStamp.ToString(), "s", 15166);
                }
            }

            if (resultSet.RISO != null)
            {                
                ResultSetMPI525Riso riso = resultSet.RISO;
                NumericResultRangeFormat[] ranges = null;

                // The range table is picked by exact equality with the test voltage. Any voltage
                // other than 50, 100, 250, 500, 1000 or 2500 leaves ranges null, and that null is
                // still passed on to the pair writer.
                if (riso.Up == 50.0)
                {
                    ranges = MPI520Ranges.MPI520Riso50VRanges;
                }
                else if (riso.Up == 100.0)
                {
                    ranges = MPI520Ranges.MPI520Riso100VRanges;
                }
                else if (riso.Up == 250.0)
                {
                    ranges = MPI520Ranges.MPI520Riso250VRanges;
                }
                else if (riso.Up == 500)
                {
                    ranges = MPI520Ranges.MPI520Riso500VRanges;
                }
                else if (riso.Up == 1000.0)
                {
                    ranges = MPI520Ranges.MPI520Riso1000VRanges;
                }
                else if (riso.Up == 2500.0)
                {
                    ranges = MPI525Ranges.MPI525Riso2500VRanges;
                }
                else
                {
                    ranges = null;
                }

                // The cable type decides which pairs are written and in what order. 2-wire has 1
                // pair; the 3-, 4- and 5-wire types have 3, 6 and 10; the grounded types have 3, 4
                // and 5. A cable value with no case writes nothing for this group.
                switch (riso.Cable)
                {
                    case RisoWiresMPI525.WIRE_2WIRE:
                        GenerateRISOResults_MPI_525(new RisoWiresPairMPI525[] { riso.Cable2Wires.Pair }, riso.Cable, ranges, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                    case RisoWiresMPI525.ISO2500_3WIRE:
                        GenerateRISOResults_MPI_525((new RisoWiresPairMPI525[] { 
                            riso.Cable3Wires.L1_N, riso.Cable3Wires.L1_PE, riso.Cable3Wires.N_PE 
                        }),
                        riso.Cable, ranges, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                    case RisoWiresMPI525.ISO2500_4WIRE:
                        GenerateRISOResults_MPI_525((new RisoWiresPairMPI525[] { 
                            riso.Cable4Wires.L1_L2, riso.Cable4Wires.L1_L3, riso.Cable4Wires.L1_N,
                            riso.Cable4Wires.L2_L3, riso.Cable4Wires.L2_N, riso.Cable4Wires.L3_N
                        }),
                        riso.Cable, ranges, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                    case RisoWiresMPI525.ISO2500_5WIRE:
                        GenerateRISOResults_MPI_525((new RisoWiresPairMPI525[] { 
                            riso.Cable5Wires.L1_L2, riso.Cable5Wires.L1_L3, riso.Cable5Wires.L1_N,
                            riso.Cable5Wires.L1_PE, riso.Cable5Wires.L2_L3, riso.Cable5Wires.L2_N,
                            riso.Cable5Wires.L2_PE, riso.Cable5Wires.L3_N, riso.Cable5Wires.L3_PE,
                            riso.Cable5Wires.N_PE
                        }),
                        riso.Cable, ranges, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                    case RisoWiresMPI525.GROUNDED_ISO2500_3WIRE:
                        GenerateRISOResults_MPI_525((new RisoWiresPairMPI525[] { 
                            riso.GroundedCable3Wires.L1_G, riso.GroundedCable3Wires.L2_G, riso.GroundedCable3Wires.L3_G
                        }),
                        riso.Cable, ranges, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                    case RisoWiresMPI525.GROUNDED_ISO2500_4WIRE:
                        GenerateRISOResults_MPI_525((new RisoWiresPairMPI525[] { 
                            riso.GroundedCable4Wires.L1_G, riso.GroundedCable4Wires.L2_G, riso.GroundedCable4Wires.L3_G,
                            riso.GroundedCable4Wires.N_G
                        }),
                        riso.Cable, ranges, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                    case RisoWiresMPI525.GROUNDED_ISO2500_5WIRE:
                        GenerateRISOResults_MPI_525((new RisoWiresPairMPI525[] { 
                            riso.GroundedCable5Wires.L1_G, riso.GroundedCable5Wires.L2_G, riso.GroundedCable5Wires.L3_G,
                            riso.GroundedCable5Wires.N_G, riso.GroundedCable5Wires.PE_G
                        }),
                        riso.Cable, ranges, riso.Up, riso.TimeStamp, xmlDocument);
                        break;
                }
            }

            if (resultSet.RCD != null)
            {
                ResultSetMPI52XRCD rcd = resultSet.RCD;
                xmlDocument.AddResultSet(new TextWithSubscripts("RCD"));

                if (rcd.TimeStamp > 0)
                {
                    xmlDocument.AddTimeResult(new TextWithSubscripts("time stamp"), rcd.TimeStamp.ToString(), "s", 15167);
                }

                // Without auto mode the verdict is ignored and "NOAUTO" is written. With auto
                // mode, GOOD gives "GOOD" and any other verdict gives "BAD".
                string autoResult = rcd.Auto ? (rcd.Verdict.Value == Telbetor.Memory.Fullwypas.MPI52X.RCD.VerdictMPI52X.GOOD ? "GOOD" : "BAD") : "NOAUTO";
                // GENERAL_PURPOSE gives "[ ]", SELECTIVE gives "[S]", and any other type gives
                // "[G]".
                string rcdTypeLabel = (rcd.RCDType == RCDTypeMPI52X.GENERAL_PURPOSE) ? "[ ]" : (rcd.RCDType == RCDTypeMPI52X.SELECTIVE ? "[S]" : "[G]");
                // UL12_5 gives 12.5 V, UL25V gives 25 V, and any other setting gives 50 V. This
                // value is also the limit for the U_B flag below.
                float ulVoltage = rcd.ULVoltage == ULVoltageMPI52X.UL12_5 ? 12.5f : rcd.ULVoltage == ULVoltageMPI52X.UL25V ? 25.0f : 50.0f;

                xmlDocument.AddLogicalResult(new TextWithSubscripts("Auto"), autoResult, "GOOD", "BAD", "NOAUTO", 15034);
                xmlDocument.AddLogicalResult(new TextWithSubscripts("RCD type"), rcdTypeLabel, "[ ]", "[S]", "[G]", 15041);
                // I_Δn and U_L are written without decimals, with multiplicity fixed at 1.
                xmlDocument.AddNumericResult(new TextWithSubscripts("I", "Δn"), (float)rcd.Idn, "mA", ((double)rcd.Idn).ToString("#0"), "mA", 1.0f, 15035);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L"), ulVoltage, "V", ulVoltage.ToString("#0"), "V", 1.0f, 15036);

                // A negative U_B is clamped to 0 on the object before both formatting and the flag
                // comparison.
                if (rcd.Ub < 0)
                {
                    rcd.Ub = 0;
                }

                numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RCDUbRanges, rcd.Ub);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "B"), rcd.Ub, "V", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, 15037);


                // The flag compares the clamped U_B with U_L. U_B = 30 with U_L = 25 gives "YES";
                // 25 with 25 gives "NO".
                xmlDocument.AddNumericResultFlag(new TextWithSubscripts("U", "B", " > U", "L"), (rcd.Ub > ulVoltage ? "YES" : "NO"), "YES", "NO", null, 15038);

                // The R_E range table depends on the rated current. Any current other than 10, 30,
                // 100, 300, 500 or 1000 mA writes R_E as "error" with unit "unknown" and
                // multiplicity 0.
                switch (rcd.Idn)
                {
                    case 10:
                        numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RCDRe10mARanges, rcd.Re);
                        break;
                    case 30:
                        numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RCDRe30mARanges, rcd.Re);
                        break;
                    case 100:
                        numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RCDRe100mARanges, rcd.Re);
                        break;
                    case 300:
                        numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RCDRe300mARanges, rcd.Re);
                        break;
                    case 500:
                        numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RCDRe500mARanges, rcd.Re);
                        break;
                    case 1000:
                        numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520RCDRe1000mARanges, rcd.Re);
                        break;
                    default:
                        numericResultFormat = new NumericResultFormat("error", "unknown", 0.0f);
                        break;
                }
                xmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), rcd.Re, "Ω", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, 15039);
                numericResultFormat = ResultFormater.Format(MPI520Ranges.MPI520VoltageRanges, rcd.Ulpe);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "L-PE"), rcd.Ulpe, "V", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, 15040);

                // Generowanie wyników dla każdego kształtu RCD osobno
                Telbetor.Memory.Fullwypas.MPI52X.ResultsGeneratorMPI52X.GenerateRCDResults_MPI_52X(rcd.SinusShape, Telbetor.Memory.Common.RCD.RCDShapeType.SINUS, rcd.Idn, rcd.RCDType, xmlDocument);
                // The pulse, pulse-DC and DC shapes follow the sinus shape through the same
                // generator, each with the same rated current and RCD type.
                Telbetor.Memory.Fullwypas.MPI52X.ResultsGeneratorMPI52X.GenerateRCDResults_MPI_52X(rcd.PulseShape, Telbetor.Memory.Common.RCD.RCDShapeType.PULSE, rcd.Idn, rcd.RCDType, xmlDocument);
                Telbetor.Memory.Fullwypas.MPI52X.ResultsGeneratorMPI52X.GenerateRCDResults_MPI_52X(rcd.PulseDCShape, Telbetor.Memory.Common.RCD.RCDShapeType.PULSE_DC, rcd.Idn, rcd.RCDType, xmlDocument);
                Telbetor.Memory.Fullwypas.MPI52X.ResultsGeneratorMPI52X.GenerateRCDResults_MPI_52X(rcd.DCShape, Telbetor.Memory.Common.RCD.RCDShapeType.DC, rcd.Idn, rcd.RCDType, xmlDocument);
            }

            // The three impedance groups are independent. Each one present is written through the
            // shared generator, in this order.
            if (resultSet.ZLN_LL != null)
            {
                Telbetor.Memory.Fullwypas.MPI52X.ResultsGeneratorMPI52X.GenerateZResults_MPI_52X(resultSet.ZLN_LL, xmlDocument);
            }

            if (resultSet.ZL_PE != null)
            {
                Telbetor.Memory.Fullwypas.MPI52X.ResultsGeneratorMPI52X.GenerateZResults_MPI_52X(resultSet.ZL_PE, xmlDocument);
            }

            if (resultSet.ZL_PE_RCD != null)
            {
                Telbetor.Memory.Fullwypas.MPI52X.ResultsGeneratorMPI52X.GenerateZResults_MPI_52X(resultSet.ZL_PE_RCD, xmlDocument);
            }
        }

        /// <summary>
        /// Generowanie wyników dla par przewodów
        /// </summary>
        /// <param name="pairs">pary przewodów</param>
        private static void GenerateRISOResults_MPI_525(RisoWiresPairMPI525[] pairs, RisoWiresMPI525 cable, NumericResultRangeFormat[] ranges, float Up, long timeStamp, FetcherXmlDocument xmlDocument)
        {
            // Text label per cable type. Only non-2-wire cables write it, as the "Cable" entry.
            string labelCable = "";

            switch (cable)
            {
                case RisoWiresMPI525.WIRE_2WIRE:
                    labelCable = "2-wire";
                    break;
                case RisoWiresMPI525.ISO2500_3WIRE:
                    labelCable = "3-wire AUTO-ISO®";
                    break;
                case RisoWiresMPI525.ISO2500_4WIRE:
                    labelCable = "4-wire AUTO-ISO®";
                    break;
                case RisoWiresMPI525.ISO2500_5WIRE:
                    labelCable = "5-wire AUTO-ISO®";
                    break;
                case RisoWiresMPI525.GROUNDED_ISO2500_3WIRE:
                    labelCable = "Cable 3-wire AUTO-ISO®";
                    break;
                case RisoWiresMPI525.GROUNDED_ISO2500_4WIRE:
                    labelCable = "Cable 4-wire AUTO-ISO®";
                    break;
                case RisoWiresMPI525.GROUNDED_ISO2500_5WIRE:
                    labelCable = "Cable 5-wire AUTO-ISO®";
                    break;
            }

            // Each pair gets its own result set, and its entry numbers are offsets from the pair's
            // BaseID. A BaseID of 100 would give R_ISO 100, U_ISO 101, R_t1..R_t3 102..104, LIMIT
            // 106, NOISE 107, AC/DC 108, Cable 109, AB1 110 and AB2 111.
            foreach (RisoWiresPairMPI525 pair in pairs)
            {
                ResultID baseID = pair.BaseID;

                NumericResultFormat numericResultFormat;
                int imageNumber = 0;

                // The set header uses the pair's full name, while the R_ISO entry below uses its
                // short PairName.
                xmlDocument.AddResultSet(pair.PairFullName);

                xmlDocument.AddLogicalResult(new TextWithSubscripts("LIMIT I!"), (pair.Limit == LimitMPI52X.DETECTED ? "YES" : "NO"), "YES", "NO", null, (int)baseID + 6);
                xmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), (pair.Noise == NoiseMPI52X.DETECTED ? "YES" : "NO"), "YES", "NO", null, (int)baseID + 7);

                // The AC/DC entry is written only when a noise type is present: DC gives "DC" and
                // any other type gives "AC".
                if (pair.NoiseType != null)
                {
                    xmlDocument.AddLogicalResult(new TextWithSubscripts("AC/DC"), (pair.NoiseType.Value == NoiseVoltageTypeMPI52X.DC ? "DC" : "AC"), null, null, null, (int)baseID + 8);
                }
				
				// A 2-wire cable writes a fixed "Last wire" = "NO" entry with its own fixed number
				// instead of the cable label.
				if(cable != RisoWiresMPI525.WIRE_2WIRE) {
					xmlDocument.AddLogicalResult(new TextWithSubscripts("Cable"), labelCable, null, null, null, (int)baseID + 9);
				}
				else if(cable == RisoWiresMPI525.WIRE_2WIRE) {
					xmlDocument.AddLogicalResult(new TextWithSubscripts("Last wire"), "NO", "YES", "NO", null, 17009);
				}

                // R_ISO and R_t1..R_t3 use the voltage-based table chosen by the caller, which may
                // be null.
                numericResultFormat = ResultFormater.Format(ranges, pair.Riso);
                xmlDocument.AddNumericResult(pair.PairName, pair.Riso, "Ω", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, (int)baseID);

                // A missing R_t value is still written, as value 0, text "---", an empty unit and
                // multiplicity 0. So every pair carries the same entries; R_t2, R_t3, AB1 and AB2
                // do the same.
                if (pair.Rt1 != null)
                {
                    numericResultFormat = ResultFormater.Format(ranges, pair.Rt1.Value);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "t1"), pair.Rt1.Value, "Ω", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, (int)baseID + 2);
                }
                else
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "t1"), 0.0f, "Ω", "---", "", 0.0f, (int)baseID + 2);
                }

                if (pair.Rt2 != null)
                {
                    numericResultFormat = ResultFormater.Format(ranges, pair.Rt2.Value);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "t2"), pair.Rt2.Value, "Ω", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, (int)baseID + 3);
                }
                else
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "t2"), 0.0f, "Ω", "---", "", 0.0f, (int)baseID + 3);
                }

                if (pair.Rt3 != null)
                {
                    numericResultFormat = ResultFormater.Format(ranges, pair.Rt3.Value);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "t3"), pair.Rt3.Value, "Ω", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, (int)baseID + 4);
                }
                else
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", "t3"), 0.0f, "Ω", "---", "", 0.0f, (int)baseID + 4);
                }

                if (pair.AB1 != null)
                {
                    // AB1 and AB2 use their own range table rather than the voltage-based one.
                    numericResultFormat = ResultFormater.Format(MPI525Ranges.MPI525RisoAB1AB2DARPIRanges, pair.AB1.Value);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("AB1"), pair.AB1.Value, "", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, (int)baseID + 10);
                }
                else
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("AB1"), 0.0f, "", "---", "", 0.0f, (int)baseID + 10);
                }

                if (pair.AB2 != null)
                {
                    numericResultFormat = ResultFormater.Format(MPI525Ranges.MPI525RisoAB1AB2DARPIRanges, pair.AB2.Value);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("AB2"), pair.AB2.Value, "", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, (int)baseID + 11);
                }
                else
                {
                    xmlDocument.AddNumericResult(new TextWithSubscripts("AB2"), 0.0f, "", "---", "", 0.0f, (int)baseID + 11);
                }


                numericResultFormat = ResultFormater.Format(MPI525Ranges.MPI525RisoUisoRanges, pair.Uiso);
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), pair.Uiso, "V", numericResultFormat.Value, numericResultFormat.Unit, numericResultFormat.Multiplicity, (int)baseID + 1);
                // U_P and the time stamp are repeated in every pair's set under fixed numbers, not
                // BaseID offsets. The time-stamp number is 17224 for 2-wire and 17225 for every
                // other cable.
                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "P"), Up, "V", Up.ToString("#0"), "V", 1.0f, 17005);

                if (timeStamp > 0)
                {
                    imageNumber = (cable == RisoWiresMPI525.WIRE_2WIRE) ? 17224 : 17225;
                    xmlDocument.AddTimeResult(new TextWithSubscripts("time stamp"), timeStamp.ToString(), "s", imageNumber);
                }
            }
        }
    }
}
