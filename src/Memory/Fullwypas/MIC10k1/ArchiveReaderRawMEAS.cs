/*
 * Parses one fixed-layout binary measurement record into ResultsSet objects for the results XML
 * model. GetResultsSetsXmlModel walks the record block by block, skips any block whose first four
 * bytes are all 0xFF, and hands each remaining block to a parser. The continuity block goes to
 * ConvertRCONTResults; every other block goes to ConvertRISOResults. That method decodes a header,
 * a 256-bit flag field and ten per-pair value groups, picks the pair layout from three flag bits,
 * and calls GenerateRISOResults to build one set per pair. The instance keeps the last fetched
 * registration between calls, and repeated registration numbers reuse that fetch and its
 * waveforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Memory.Fullwypas.MIC10k1.Riso;
using Telbetor.Memory.Fullwypas.MIC10k1.Burn;
using Telbetor.Memory.Fullwypas.MIC10k1.DD;
using Telbetor.Memory.ResultsXmlModel;
using Telbetor.Logging.Fullwypas.ArchiveBagel;
using Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory;
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Memory.Fullwypas.MIC10k1
{
    /// <summary>
    /// The only state kept across calls is the cached registration, so what one call shows as
    /// waveforms can depend on what an earlier call fetched for the same registration number.
    /// </summary>
    class ArchiveReaderRawMEAS : IArchiveReaderRawResultsSetGetter
    {
        /// <summary>
        /// Each member is a distinct power of two, so combinations such as RISO | DD (value 5) keep
        /// both bits.
        /// </summary>
        [Flags]
        public enum ResultFlag
        {
            RISO = 1,       //0b0001
            RCONT = 2,      //0b0010
            DD = 4,         //0b0100
            SV = 8,         //0b1000
            BURN = 16       //0b10000
        }

        /// <summary>
        /// Byte length of each block, in read order. 484 = 44 header bytes + ten pairs × 11 floats
        /// × 4 bytes. DD adds ten 4-byte coefficients (524), Burning adds one ushort of burn flags
        /// (486), and RCONT's 25 = 4-byte timestamp + 1 flag byte + five floats. Changing any size
        /// shifts every block read after it.
        /// </summary>
        protected enum DataSize
        {
            /// <summary>
            /// 32 bytes, the sixteen ushort fields of RegistrationId.
            /// </summary>
            LOGGID = 32,
            RISO = 484,
            RCONT = 25,
            DD = 524,
            SV1 = 484,
            SV2 = 484,
            SV3 = 484,
            SV4 = 484,
            SV5 = 484,
            Burning = 486
        }

        /// <summary>
        /// Kind of block handed to ConvertRISOResults. It selects the extra trailing data (DD
        /// coefficients or burn flags), the ResultIDs and the test-name postfix. RCONT has a value
        /// here, but its block is parsed by ConvertRCONTResults instead.
        /// </summary>
        protected enum MeasurementType
        {
            RISO = 0,
            RCONT = 1,
            DD = 2,
            SV1 = 3,
            SV2 = 4,
            SV3 = 5,
            SV4 = 6,
            SV5 = 7,
            BURN = 8
        }

        /// <summary>
        /// Value of flag bits 0–2 of a block, weighted bit0 ×1, bit1 ×2, bit2 ×4. The three bits
        /// can also give 7, which has no member; then no case of ConvertRISOResults' layout switch
        /// matches and that method returns null.
        /// </summary>
        protected enum RisoWiresMIC10k1
        {
            ISO5000_3WIRE = 0,
            ISO5000_4WIRE = 1,
            ISO5000_5WIRE = 2,
            ISO5000_3CABLE = 3,
            ISO5000_4CABLE = 4,
            ISO5000_5CABLE = 5,
            WIRE_2WIRE = 6
        }

        /// <summary>
        /// Flag bit 4. With 0 the two ratios are labelled AB1/AB2, with 1 they are labelled DAR/PI;
        /// the ratios are computed the same way in both cases.
        /// </summary>
        protected enum AbsorptionCoefficient
        {
            Ab1Ab2 = 0,
            DARPI = 1
        }

        /// <summary>
        /// Flag bit 3, shown as the GT logical result, either "Current" or "Voltage".
        /// </summary>
        protected enum ValueType
        {
            Current,
            Voltage
        }

        private enum WireIndex2Wires
        {
            RISO = 0
        }

        private enum WireIndexAutoISO
        {
            RNPE_RL1G = 0,
            RL1N_RL2G,
            RL1PE_RL3G,
            RL1L2_RNG,
            RL2N_RPEG,
            RL2PE,
            RL1L3,
            RL2L3,
            RL3N,
            RL3PE
        }

        private enum DDIndexAutoISOWires
        {
            DD_NPE = 0,
            DD_L1PE,
            DD_L1N,
            DD_L2N,
            DD_L3N,
            DD_L1L2,
            DD_L1L3,
            DD_L2L3,
            DD_L2PE,
            DD_L3PE
        }

        private enum DDIndexAutoISOCables
        {
            DD_L1G = 0,
            DD_L2G,
            DD_L3G,
            DD_NG,
            DD_PEG
        }

        /// <summary>
        /// Decoded from two flag bits, low bit ×1 and high bit ×2. Both bits set gives 3, which
        /// matches no member and is shown as "---" by both display paths.
        /// </summary>
        public enum Verdict
        {
            NO_VERDICT = 0,
            GOOD,
            BAD
        }

        /// <summary>
        /// Mirrors the 32-byte header block as sixteen ushorts. The four Id fields give the
        /// registration number for RISO, DD, all five SV blocks and Burning. Field order is byte
        /// order, so inserting or reordering fields moves every value after it.
        /// </summary>
        struct RegistrationId
        {
            public ushort IdRiso;
            public ushort IdDD;
            public ushort IdSV;
            public ushort IdBurn;
            ushort Reserved1;
            ushort Reserved2;
            ushort Reserved3;
            ushort Reserved4;
            ushort Reserved5;
            ushort Reserved6;
            ushort Reserved7;
            ushort Reserved8;
            ushort Reserved9;
            ushort Reserved10;
            ushort Reserved11;
            public ushort CRC;
        }

        /// <summary>
        /// Supplies registrations, with their waveform records, by number. GenerateRISOResults
        /// calls it only when the cached m_Registration does not match.
        /// </summary>
        private Telbetor.Logging.Fullwypas.ArchiveBagel.RegistrationFetcher m_RegistrationFetcher;
        /// <summary>
        /// Last fetched registration, reused while successive pair groups carry the same
        /// registration number. It starts null, which forces the first fetch.
        /// </summary>
        ResultsRegistration m_Registration = null;

        public ArchiveReaderRawMEAS(RegistrationFetcher registrationFetcher)
        {
            m_RegistrationFetcher = registrationFetcher;
        }

        /// <summary>
        /// Reads the blocks strictly in the order LOGGID, RISO, RCONT, DD, SV1–SV5, Burning, at
        /// byte offsets 0, 32, 516, 541, 1065, 1549, 2033, 2517, 3001 and 3485, for 3971 bytes in
        /// all. Results are appended in that same order, and every block except RCONT can add
        /// several sets. If measurementData is shorter, ReadBytes returns a short array;
        /// IsResultEmpty throws when it gets fewer than four bytes, and a parser fails if a block
        /// is cut short.
        /// </summary>
        public ResultsSet[] GetResultsSetsXmlModel(byte[] measurementData, string discPath, IRaw raw)
        {
            List<ResultsSet> resultSets = new List<ResultsSet>(); ;
            MemoryStream memStream = new MemoryStream(measurementData);
            BinaryReader binReader = new BinaryReader(memStream);

            //loggerID 32B
            RegistrationId regsId = StructConverter.BytesToStruct<RegistrationId>(binReader.ReadBytes((int)DataSize.LOGGID));
            // Each block is read before it is tested for emptiness, so the stream position always
            // advances by the full block size and the next block stays aligned. The header parsed
            // above supplies the registration numbers used below.
            byte[] resultData = null;
            //RISO 484B
            resultData = binReader.ReadBytes((int)DataSize.RISO);
            // A block whose first uint is 0xFFFFFFFF holds no measurement and adds nothing to the
            // result.
            if (!IsResultEmpty(resultData))
            {
                resultSets.AddRange(ConvertRISOResults(resultData, MeasurementType.RISO, regsId.IdRiso));
            }

            //RCONT 25B
            resultData = binReader.ReadBytes((int)DataSize.RCONT);
            if (!IsResultEmpty(resultData))
            {
                // RCONT yields exactly one set and takes no registration number, so no waveforms
                // are attached to it.
                resultSets.Add(ConvertRCONTResults(resultData));
            }

            //DD 524B
            resultData = binReader.ReadBytes((int)DataSize.DD);
            if (!IsResultEmpty(resultData))
            {
                // DD is parsed by the same routine as RISO; MeasurementType.DD makes it also read
                // the ten trailing DD coefficients.
                resultSets.AddRange(ConvertRISOResults(resultData, MeasurementType.DD, regsId.IdDD));
            }

            //SV1 484B
            resultData = binReader.ReadBytes((int)DataSize.SV1);
            if (!IsResultEmpty(resultData))
            {
                // All five SV blocks pass the same IdSV. With the registration cache in
                // GenerateRISOResults, consecutive blocks with that number share a single fetched
                // registration.
                resultSets.AddRange(ConvertRISOResults(resultData, MeasurementType.SV1, regsId.IdSV));
            }

            //SV2 484B
            resultData = binReader.ReadBytes((int)DataSize.SV2);
            if (!IsResultEmpty(resultData))
            {
                resultSets.AddRange(ConvertRISOResults(resultData, MeasurementType.SV2, regsId.IdSV));
            }
 
            //SV3 484B
            resultData = binReader.ReadBytes((int)DataSize.SV3);
            if (!IsResultEmpty(resultData))
            {
                resultSets.AddRange(ConvertRISOResults(resultData, MeasurementType.SV3, regsId.IdSV));
            }

            //SV4 484B
            resultData = binReader.ReadBytes((int)DataSize.SV4);
            if (!IsResultEmpty(resultData))
            {
                resultSets.AddRange(ConvertRISOResults(resultData, MeasurementType.SV4, regsId.IdSV));
            }

            //SV5 484B
            resultData = binReader.ReadBytes((int)DataSize.SV5);
            if (!IsResultEmpty(resultData))
            {
                resultSets.AddRange(ConvertRISOResults(resultData, MeasurementType.SV5, regsId.IdSV));
            }

            //Burning 486B
            resultData = binReader.ReadBytes((int)DataSize.Burning);
            if (!IsResultEmpty(resultData))
            {
                // Burning also goes through the RISO routine, which reads the two extra burn-flag
                // bytes after the pair values.
                resultSets.AddRange(ConvertRISOResults(resultData, MeasurementType.BURN, regsId.IdBurn));
            }

            // Closing the BinaryReader also closes the MemoryStream it wraps.
            binReader.Close();
            return resultSets.ToArray();
        }



        /// <summary>
        /// Looks only at the first four bytes. Because all four must be 0xFF, byte order does not
        /// matter for this test. A block with a real timestamp of 0xFFFFFFFF would also count as
        /// empty. At least four bytes are required, otherwise BitConverter throws.
        /// </summary>
        protected static bool IsResultEmpty(byte[] resultData)
        {
            return (BitConverter.ToUInt32(resultData, 0) == uint.MaxValue);
        }

        /// <summary>
        /// Decodes one block laid out as: uint timestamp, ushort voltage, ushort capacity, float
        /// resistance, 32 flag bytes, ten groups of eleven floats, and then ten DD floats or one
        /// burn ushort depending on measurementType. It returns one ResultsSet per pair of the
        /// layout named by flag bits 0–2.
        /// </summary>
        protected ResultsSet[] ConvertRISOResults(byte[] data, MeasurementType measurementType, ushort registrationID)
        {
            MemoryStream memStream = new MemoryStream(data);
            BinaryReader binReader = new BinaryReader(memStream);

            // Header fields must be read in this order. They go on to GenerateRISOResults as
            // timeStamp, Un (voltage), capacity and RA (resistance).
            uint timeStamp = binReader.ReadUInt32();
            ushort voltage = binReader.ReadUInt16();
            ushort capacity = binReader.ReadUInt16();
            float resistance = binReader.ReadSingle();

            //Flags  32B
            byte[] flagsBytes = binReader.ReadBytes(32);
            // BitArray maps bit 0 of byte 0 to index 0 and bit 0 of byte 1 to index 8, so flag
            // positions below count from the least significant bit of the first flag byte.
            BitArray flags = new BitArray(flagsBytes);
            // Bits 0–2 form the layout code; for example, bits 0 and 2 set give 1 + 4 = 5,
            // ISO5000_5CABLE. Bit 3 is the value type, bit 4 the ratio naming, and bit 5 becomes
            // temperatureFlag, which GenerateRISOResults receives as limitSet.
            RisoWiresMIC10k1 riso_wire_type = (RisoWiresMIC10k1)(((flags[0]) ? 1 : 0) + ((flags[1]) ? 2 : 0) + ((flags[2]) ? 4 : 0));
            ValueType value_type = (ValueType)((flags[3]) ? 1 : 0);
            AbsorptionCoefficient abs_coeff = (AbsorptionCoefficient)((flags[4]) ? 1 : 0);
            bool temperatureFlag = flags[5];

            //zinterpretowana zawartość flag z tablicy bitów
            ushort[] resistanceRanges = new ushort[10];
            // Ten slots per flag kind, one for each possible pair. All ten are filled even when
            // the layout uses fewer pairs.
            Verdict[] verdict = new Verdict[10];
            NoiseMIC10k1[] noise = new NoiseMIC10k1[10];
            LimitMIC10k1[] limit = new LimitMIC10k1[10];
            Temperature[] temperature = new Temperature[10];
            OverflowMIC10k1[] overflow = new OverflowMIC10k1[10];
            NoiseVoltageTypeMIC10k1[] noise_voltage_type = new NoiseVoltageTypeMIC10k1[10];

            // Flag bits for slot i, with i from 0 to 9: range bits 6+16i to 21+16i (6..165
            // overall), verdict bits 166+2i and 167+2i, noise 186+i, limit 196+i, temperature
            // 206+i, overflow 216+i, noise voltage type 226+i. For i = 3 that is range bits
            // 54..69, verdict bits 172/173 and noise bit 189. Bits 236..255 are not read.
            for (int i = 0; i < 10; i++)
            {
                resistanceRanges[i] = BitArrayConverterToUInt16(flags, 6 + (i * 2 * 8));
                // The cast applies to the low-bit term, and adding the high bit's 2 to a Verdict
                // keeps the Verdict type, so the value is still low + 2 × high.
                verdict[i] = (Verdict)((flags[166 + (2 * i)]) ? 1 : 0) + ((flags[166 + (2 * i) + 1]) ? 2 : 0);
                noise[i] = (NoiseMIC10k1)(flags[186 + i] ? 1 : 0);
                limit[i] = (LimitMIC10k1)(flags[196 + i] ? 1 : 0);
                temperature[i] = (Temperature)(flags[206 + i] ? 1 : 0);
                overflow[i] = (OverflowMIC10k1)(flags[216 + i] ? 1 : 0);
                noise_voltage_type[i] = (NoiseVoltageTypeMIC10k1)(flags[226 + i] ? 1 : 0);
            }

            RisoWiresPairMIC10k1[] pairs = new RisoWiresPairMIC10k1[10];
            // For the 3-, 4- and 5-wire layouts, value group i takes its flags from slot
            // flagsIndexMap[i]; for example, group 0 uses slot 2 and group 1 uses slot 0. Cable
            // and two-wire layouts use slot i for group i.
            int[] flagsIndexMap = new int[] { 2, 0, 1, 5, 3, 8, 6, 7, 4, 9 };
            int flagsIndex = 0;
            for (int i = 0; i < pairs.Length; i++)
            {
                // Eleven floats per group (44 bytes), read in the order the RisoWiresPairMIC10k1
                // constructor takes them. All ten groups are read whatever the layout, so the
                // trailing DD or burn data is read at the correct offset.
                float Riso = binReader.ReadSingle();
                float Re = binReader.ReadSingle();
                float Rt1iso = binReader.ReadSingle();
                float Rt2iso = binReader.ReadSingle();
                float Rt3iso = binReader.ReadSingle();
                float Iiso = binReader.ReadSingle();
                float Ciso = binReader.ReadSingle();
                float VTiso = binReader.ReadSingle();
                float Tpiso = binReader.ReadSingle();
                float UNiso = binReader.ReadSingle();
                float TimeMeasure = binReader.ReadSingle();
                if (riso_wire_type == RisoWiresMIC10k1.ISO5000_3WIRE || riso_wire_type == RisoWiresMIC10k1.ISO5000_4WIRE || riso_wire_type == RisoWiresMIC10k1.ISO5000_5WIRE)
                {
                    flagsIndex = flagsIndexMap[i];
                }
                else
                {
                    flagsIndex = i;
                }
                pairs[i] = new RisoWiresPairMIC10k1(Riso, Re, Rt1iso, Rt2iso, Rt3iso, Iiso, Ciso, VTiso, Tpiso, UNiso, TimeMeasure, noise[flagsIndex], limit[flagsIndex], noise_voltage_type[flagsIndex], verdict[flagsIndex], temperature[flagsIndex], overflow[flagsIndex], resistanceRanges[flagsIndex]);
            }
            // ddvalue stays all zero except for DD blocks, where ten more floats follow the pair
            // groups.
            float[] ddvalue = new float[pairs.Length];
            
            if (measurementType == MeasurementType.DD)
            {
                for (int i = 0; i < ddvalue.Length; i++)
                {
                    ddvalue[i] = binReader.ReadSingle();
                }
            }
            
            bool[] burnFlags = new bool[pairs.Length];
            // Burn blocks end with one ushort whose bit i is the burn flag of slot i; for example,
            // 0x0005 sets slots 0 and 2. Only bits 0–9 are read.
            if (measurementType == MeasurementType.BURN)
            {
                ushort burnFlagsU16 = binReader.ReadUInt16();
                for (short i = 0; i < burnFlags.Length; i++)
                {
                    burnFlags[i] = (burnFlagsU16 & (1 << i)) > 0;
                }
            }

            //# results

            Riso2WiresMIC10k1 riso_2wires = null;
            RisoAutoIso3WiresMIC10k1 riso_3wires = null;
            RisoAutoIso4WiresMIC10k1 riso_4wires = null;
            RisoAutoIso5WiresMIC10k1 riso_5wires = null;
            RisoAutoIso3CablesMIC10k1 riso_3cables = null;
            RisoAutoIso4CablesMIC10k1 riso_4cables = null;
            RisoAutoIso5CablesMIC10k1 riso_5cables = null;

            // Both stay null unless the block is DD or BURN. GenerateRISOResults checks for null
            // before indexing them.
            DDmeasurement[] DDmeasurements = null;
            BurnFlags[] burnFlagsAsBool = null;

            string ROverflowMsg;
            // The Riso display ranges and the text shown on overflow depend on the header's test
            // voltage (see GetRisoRanges).
            NumericResultRangeFormat[] riso_ranges = GetRisoRanges(voltage, out ROverflowMsg);
            ResultsSet[] resultsSets = null;

            // Plain RISO blocks keep the empty postfix; every other block type sets its own
            // postfix below.
            ResultID resultID = ResultID.EMPTY;
            string testNamePostfix = string.Empty;
            

            // Outer switch on the pair layout, inner switch on the block type. Each branch passes
            // the pairs to GenerateRISOResults in a fixed order and builds the DD or burn array in
            // that same order, because GenerateRISOResults matches them by index. A layout code of
            // 7 matches no case and leaves resultsSets null.
            switch (riso_wire_type)
            {
                case RisoWiresMIC10k1.WIRE_2WIRE:
                    switch (measurementType)
                    {
                        case MeasurementType.RISO:
                            resultID = ResultID.MIC10k1_RISO_RISO;
                            break;

                        case MeasurementType.DD:
                            resultID = ResultID.MIC10k1_DDRISO_RISO;
                            testNamePostfix = "DD";
                            DDmeasurements = new DDmeasurement[] { new DD2WiresMIC10k1(ddvalue).L_N };
                            break;

                        case MeasurementType.SV1:
                            resultID = ResultID.MIC10k1_SV1RISO_RISO;
                            testNamePostfix = "SV1";
                            break;

                        case MeasurementType.SV2:
                            resultID = ResultID.MIC10k1_SV2RISO_RISO;
                            testNamePostfix = "SV2";
                            break;

                        case MeasurementType.SV3:
                            resultID = ResultID.MIC10k1_SV3RISO_RISO;
                            testNamePostfix = "SV3";
                            break;

                        case MeasurementType.SV4:
                            resultID = ResultID.MIC10k1_SV4RISO_RISO;
                            testNamePostfix = "SV4";
                            break;

                        case MeasurementType.SV5:
                            resultID = ResultID.MIC10k1_SV5RISO_RISO;
                            testNamePostfix = "SV5";
                            break;

                        case MeasurementType.BURN:
                            resultID = ResultID.MIC10k1_BURNRISO_RISO;
                            testNamePostfix = "BURN";
                            burnFlagsAsBool = new BurnFlags[] { new Burn2WiresMIC10k1(burnFlags).L_N };
                            break;
                    }
                    // Two-wire uses only value group 0. The other nine groups were read only to
                    // move the stream past them.
                    riso_2wires = new Riso2WiresMIC10k1(new RisoWiresPairMIC10k1[] { pairs[0] }, resultID, testNamePostfix);
                    resultsSets = GenerateRISOResults(new RisoWiresPairMIC10k1[] { riso_2wires.Pair }, riso_wire_type, measurementType, riso_ranges, ROverflowMsg, voltage, resistance, abs_coeff, value_type, registrationID, timeStamp, capacity, DDmeasurements, burnFlagsAsBool, temperatureFlag);
                    break;

                case RisoWiresMIC10k1.ISO5000_3WIRE:
                    switch (measurementType)
                    {
                        case MeasurementType.RISO:
                            resultID = ResultID.MIC10k1_AUTOISO_RNPE_RISO;
                            break;

                        case MeasurementType.DD:
                            resultID = ResultID.MIC10k1_DDAUTOISO_RNPE_RISO;
                            testNamePostfix = "DD";
                            DDWiresMIC10k1 DDWires = new DDWiresMIC10k1(ddvalue);
                            DDmeasurements = new DDmeasurement[] { DDWires.N_PE, DDWires.L1_PE, DDWires.L1_N };
                            break;

                        case MeasurementType.SV1:
                            resultID = ResultID.MIC10k1_SV1AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV1";
                            break;

                        case MeasurementType.SV2:
                            resultID = ResultID.MIC10k1_SV2AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV2";
                            break;

                        case MeasurementType.SV3:
                            resultID = ResultID.MIC10k1_SV3AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV3";
                            break;

                        case MeasurementType.SV4:
                            resultID = ResultID.MIC10k1_SV4AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV4";
                            break;

                        case MeasurementType.SV5:
                            resultID = ResultID.MIC10k1_SV5AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV5";
                            break;

                        case MeasurementType.BURN:
                            resultID = ResultID.MIC10k1_BURNAUTOISO_RNPE_RISO;
                            testNamePostfix = "BURN";
                            Burn.BurnWiresMIC10k1 BurnWires = new BurnWiresMIC10k1(burnFlags);
                            burnFlagsAsBool = new BurnFlags[] { BurnWires.N_PE, BurnWires.L1_PE, BurnWires.L1_N };
                            break;
                    }
                    // The 3-wire layout takes groups 0–2 and emits them as N-PE, L1-PE, L1-N, the
                    // same order as its DD and burn arrays above.
                    riso_3wires = new RisoAutoIso3WiresMIC10k1(new RisoWiresPairMIC10k1[] { pairs[0], pairs[1], pairs[2] }, resultID, testNamePostfix);
                    resultsSets = GenerateRISOResults(new RisoWiresPairMIC10k1[] { riso_3wires.N_PE, riso_3wires.L1_PE, riso_3wires.L1_N }, riso_wire_type, measurementType, riso_ranges, ROverflowMsg, voltage, resistance, abs_coeff, value_type, registrationID, timeStamp, capacity, DDmeasurements, burnFlagsAsBool, temperatureFlag);
                    break;

                case RisoWiresMIC10k1.ISO5000_4WIRE:
                    switch (measurementType)
                    {
                        case MeasurementType.RISO:
                            resultID = ResultID.MIC10k1_AUTOISO_RNPE_RISO;
                            break;

                        case MeasurementType.DD:
                            resultID = ResultID.MIC10k1_DDAUTOISO_RNPE_RISO;
                            testNamePostfix = "DD";
                            DDWiresMIC10k1 DDWires = new DDWiresMIC10k1(ddvalue);
                            DDmeasurements = new DDmeasurement[] { DDWires.L1_N, DDWires.L2_N, DDWires.L3_N, DDWires.L1_L2, DDWires.L1_L3, DDWires.L2_L3 };
                            break;

                        case MeasurementType.SV1:
                            resultID = ResultID.MIC10k1_SV1AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV1";
                            break;

                        case MeasurementType.SV2:
                            resultID = ResultID.MIC10k1_SV2AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV2";
                            break;

                        case MeasurementType.SV3:
                            resultID = ResultID.MIC10k1_SV3AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV3";
                            break;

                        case MeasurementType.SV4:
                            resultID = ResultID.MIC10k1_SV4AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV4";
                            break;

                        case MeasurementType.SV5:
                            resultID = ResultID.MIC10k1_SV5AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV5";
                            break;

                        case MeasurementType.BURN:
                            resultID = ResultID.MIC10k1_BURNAUTOISO_RNPE_RISO;
                            testNamePostfix = "BURN";
                            Burn.BurnWiresMIC10k1 BurnWires = new BurnWiresMIC10k1(burnFlags);
                            burnFlagsAsBool = new BurnFlags[] { BurnWires.L1_N, BurnWires.L2_N, BurnWires.L3_N, BurnWires.L1_L2, BurnWires.L1_L3, BurnWires.L2_L3 };
                            break;
                    }
                    // The 4-wire container takes groups 0–8, but only six pairs are emitted (L1-N,
                    // L2-N, L3-N, L1-L2, L1-L3, L2-L3), matching the six DD and burn entries
                    // above.
                    riso_4wires = new RisoAutoIso4WiresMIC10k1(new RisoWiresPairMIC10k1[] { pairs[0], pairs[1], pairs[2], pairs[3], pairs[4], pairs[5], pairs[6], pairs[7], pairs[8] }, resultID, testNamePostfix);
                    resultsSets = GenerateRISOResults(new RisoWiresPairMIC10k1[] { riso_4wires.L1_N, riso_4wires.L2_N, riso_4wires.L3_N, riso_4wires.L1_L2, riso_4wires.L1_L3, riso_4wires.L2_L3 }, riso_wire_type, measurementType, riso_ranges, ROverflowMsg, voltage, resistance, abs_coeff, value_type, registrationID, timeStamp, capacity, DDmeasurements, burnFlagsAsBool,temperatureFlag);
                    break;

                case RisoWiresMIC10k1.ISO5000_5WIRE:
                    switch (measurementType)
                    {
                        case MeasurementType.RISO:
                            resultID = ResultID.MIC10k1_AUTOISO_RNPE_RISO;
                            break;

                        case MeasurementType.DD:
                            resultID = ResultID.MIC10k1_DDAUTOISO_RNPE_RISO;
                            testNamePostfix = "DD";
                            DDWiresMIC10k1 DDWires = new DDWiresMIC10k1(ddvalue);
                            DDmeasurements = new DDmeasurement[] { DDWires.N_PE, DDWires.L1_PE, DDWires.L1_N, DDWires.L2_N, DDWires.L3_N, DDWires.L1_L2, DDWires.L1_L3, DDWires.L2_L3, DDWires.L2_PE, DDWires.L3_PE };
                            break;

                        case MeasurementType.SV1:
                            resultID = ResultID.MIC10k1_SV1AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV1";
                            break;

                        case MeasurementType.SV2:
                            resultID = ResultID.MIC10k1_SV2AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV2";
                            break;

                        case MeasurementType.SV3:
                            resultID = ResultID.MIC10k1_SV3AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV3";
                            break;

                        case MeasurementType.SV4:
                            resultID = ResultID.MIC10k1_SV4AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV4";
                            break;

                        case MeasurementType.SV5:
                            resultID = ResultID.MIC10k1_SV5AUTOISO_RNPE_RISO;
                            testNamePostfix = "SV5";
                            break;

                        case MeasurementType.BURN:
                            resultID = ResultID.MIC10k1_BURNAUTOISO_RNPE_RISO;
                            testNamePostfix = "BURN";
                            Burn.BurnWiresMIC10k1 BurnWires = new BurnWiresMIC10k1(burnFlags);
                            burnFlagsAsBool = new BurnFlags[] { BurnWires.N_PE, BurnWires.L1_PE, BurnWires.L1_N, BurnWires.L2_N, BurnWires.L3_N, BurnWires.L1_L2, BurnWires.L1_L3, BurnWires.L2_L3, BurnWires.L2_PE, BurnWires.L3_PE };
                            break;
                    }
                    // All ten groups are used. The order passed on must stay in step with the ten
                    // DD and burn entries, since entry k is shown with pair k.
                    riso_5wires = new RisoAutoIso5WiresMIC10k1(new RisoWiresPairMIC10k1[] { pairs[0], pairs[1], pairs[2], pairs[3], pairs[4], pairs[5], pairs[6], pairs[7], pairs[8], pairs[9] }, resultID, testNamePostfix);
                    resultsSets = GenerateRISOResults(new RisoWiresPairMIC10k1[] { riso_5wires.N_PE, riso_5wires.L1_PE, riso_5wires.L1_N, riso_5wires.L2_N, riso_5wires.L3_N, riso_5wires.L1_L2, riso_5wires.L1_L3, riso_5wires.L2_L3, riso_5wires.L2_PE, riso_5wires.L3_PE }, riso_wire_type, measurementType, riso_ranges, ROverflowMsg, voltage, resistance, abs_coeff, value_type, registrationID, timeStamp, capacity, DDmeasurements, burnFlagsAsBool,temperatureFlag);
                    break;

                case RisoWiresMIC10k1.ISO5000_3CABLE:
                    switch (measurementType)
                    {
                        case MeasurementType.RISO:
                            resultID = ResultID.MIC10k1_AUTOISO_RL1G_RISO;
                            break;

                        case MeasurementType.DD:
                            resultID = ResultID.MIC10k1_DDAUTOISO_RL1G_RISO;
                            testNamePostfix = "DD";
                            DDCablesMIC10k1 DDCables = new DDCablesMIC10k1(ddvalue);
                            DDmeasurements = new DDmeasurement[] { DDCables.L1_G, DDCables.L2_G, DDCables.L3_G };
                            break;

                        case MeasurementType.SV1:
                            resultID = ResultID.MIC10k1_SV1AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV1";
                            break;

                        case MeasurementType.SV2:
                            resultID = ResultID.MIC10k1_SV2AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV2";
                            break;

                        case MeasurementType.SV3:
                            resultID = ResultID.MIC10k1_SV3AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV3";
                            break;

                        case MeasurementType.SV4:
                            resultID = ResultID.MIC10k1_SV4AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV4";
                            break;

                        case MeasurementType.SV5:
                            resultID = ResultID.MIC10k1_SV5AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV5";
                            break;

                        case MeasurementType.BURN:
                            resultID = ResultID.MIC10k1_BURNAUTOISO_RL1G_RISO;
                            testNamePostfix = "BURN";
                            BurnCablesMIC10k1 BurnCables = new BurnCablesMIC10k1(burnFlags);
                            burnFlagsAsBool = new BurnFlags[] { BurnCables.L1_G, BurnCables.L2_G, BurnCables.L3_G };
                            break;
                    }
                    // Cable layouts use the first three, four or five groups, each with its own
                    // flag slot in order.
                    riso_3cables = new RisoAutoIso3CablesMIC10k1(new RisoWiresPairMIC10k1[] { pairs[0], pairs[1], pairs[2] }, resultID, testNamePostfix);
                    resultsSets = GenerateRISOResults(new RisoWiresPairMIC10k1[] { riso_3cables.L1_G, riso_3cables.L2_G, riso_3cables.L3_G }, riso_wire_type, measurementType, riso_ranges, ROverflowMsg, voltage, resistance, abs_coeff, value_type, registrationID, timeStamp, capacity, DDmeasurements, burnFlagsAsBool, temperatureFlag);
                    break;

                case RisoWiresMIC10k1.ISO5000_4CABLE:
                    switch (measurementType)
                    {
                        case MeasurementType.RISO:
                            resultID = ResultID.MIC10k1_AUTOISO_RL1G_RISO;
                            break;

                        case MeasurementType.DD:
                            resultID = ResultID.MIC10k1_DDAUTOISO_RL1G_RISO;
                            testNamePostfix = "DD";
                            DDCablesMIC10k1 DDCables = new DDCablesMIC10k1(ddvalue);
                            DDmeasurements = new DDmeasurement[] { DDCables.L1_G, DDCables.L2_G, DDCables.L3_G, DDCables.N_G };
                            break;

                        case MeasurementType.SV1:
                            resultID = ResultID.MIC10k1_SV1AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV1";
                            break;

                        case MeasurementType.SV2:
                            resultID = ResultID.MIC10k1_SV2AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV2";
                            break;

                        case MeasurementType.SV3:
                            resultID = ResultID.MIC10k1_SV3AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV3";
                            break;

                        case MeasurementType.SV4:
                            resultID = ResultID.MIC10k1_SV4AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV4";
                            break;

                        case MeasurementType.SV5:
                            resultID = ResultID.MIC10k1_SV5AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV5";
                            break;

                        case MeasurementType.BURN:
                            resultID = ResultID.MIC10k1_BURNAUTOISO_RL1G_RISO;
                            testNamePostfix = "BURN";
                            BurnCablesMIC10k1 BurnCables = new BurnCablesMIC10k1(burnFlags);
                            burnFlagsAsBool = new BurnFlags[] { BurnCables.L1_G, BurnCables.L2_G, BurnCables.L3_G, BurnCables.N_G };
                            break;
                    }
                    riso_4cables = new RisoAutoIso4CablesMIC10k1(new RisoWiresPairMIC10k1[] { pairs[0], pairs[1], pairs[2], pairs[3] }, resultID, testNamePostfix);
                    resultsSets = GenerateRISOResults(new RisoWiresPairMIC10k1[] { riso_4cables.L1_G, riso_4cables.L2_G, riso_4cables.L3_G, riso_4cables.N_G }, riso_wire_type, measurementType, riso_ranges, ROverflowMsg, voltage, resistance, abs_coeff, value_type, registrationID, timeStamp, capacity, DDmeasurements, burnFlagsAsBool, temperatureFlag);
                    break;

                case RisoWiresMIC10k1.ISO5000_5CABLE:
                    switch (measurementType)
                    {
                        case MeasurementType.RISO:
                            resultID = ResultID.MIC10k1_AUTOISO_RL1G_RISO;
                            break;

                        case MeasurementType.DD:
                            resultID = ResultID.MIC10k1_DDAUTOISO_RL1G_RISO;
                            testNamePostfix = "DD";
                            DDCablesMIC10k1 DDCables = new DDCablesMIC10k1(ddvalue);
                            DDmeasurements = new DDmeasurement[] { DDCables.L1_G, DDCables.L2_G, DDCables.L3_G, DDCables.N_G, DDCables.PE_G };
                            break;

                        case MeasurementType.SV1:
                            resultID = ResultID.MIC10k1_SV1AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV1";
                            break;

                        case MeasurementType.SV2:
                            resultID = ResultID.MIC10k1_SV2AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV2";
                            break;

                        case MeasurementType.SV3:
                            resultID = ResultID.MIC10k1_SV3AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV3";
                            break;

                        case MeasurementType.SV4:
                            resultID = ResultID.MIC10k1_SV4AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV4";
                            break;

                        case MeasurementType.SV5:
                            resultID = ResultID.MIC10k1_SV5AUTOISO_RL1G_RISO;
                            testNamePostfix = "SV5";
                            break;

                        case MeasurementType.BURN:
                            resultID = ResultID.MIC10k1_BURNAUTOISO_RL1G_RISO;
                            testNamePostfix = "BURN";
                            BurnCablesMIC10k1 BurnCables = new BurnCablesMIC10k1(burnFlags);
                            burnFlagsAsBool = new BurnFlags[] { BurnCables.L1_G, BurnCables.L2_G, BurnCables.L3_G, BurnCables.N_G, BurnCables.PE_G };
                            break;
                    }
                    riso_5cables = new RisoAutoIso5CablesMIC10k1(new RisoWiresPairMIC10k1[] { pairs[0], pairs[1], pairs[2], pairs[3], pairs[4] }, resultID, testNamePostfix);
                    resultsSets = GenerateRISOResults(new RisoWiresPairMIC10k1[] { riso_5cables.L1_G, riso_5cables.L2_G, riso_5cables.L3_G, riso_5cables.N_G, riso_5cables.PE_G }, riso_wire_type, measurementType, riso_ranges, ROverflowMsg, voltage, resistance, abs_coeff, value_type, registrationID, timeStamp, capacity, DDmeasurements, burnFlagsAsBool,temperatureFlag);
                    break;
            }
            // Sets returned per layout: 1 for 2-wire, 3, 6 or 10 for 3-, 4- or 5-wire, and 3, 4 or
            // 5 for 3-, 4- or 5-cable.
            return resultsSets;
        }

        /// <summary>
        /// Builds one ResultsSet per pair, in the order given; DDmeasurements and burnFlags, when
        /// present, are indexed the same way. Per-pair result IDs are pair.BaseID plus a fixed
        /// offset, from +0 (Riso) to +22 (cable text). Block-level values (Un, Cx, GT, LimitRA, RA,
        /// time stamp) use IDs chosen by block type and by whether the layout is two-wire. limitSet
        /// carries the block's flag bit 5.
        /// </summary>
        protected ResultsSet[] GenerateRISOResults(RisoWiresPairMIC10k1[] pairs, RisoWiresMIC10k1 cable, MeasurementType measurementType, NumericResultRangeFormat[] ranges, string ROverflowMsg, float Un, float RA, AbsorptionCoefficient apFlag, ValueType gtFlag, uint registrationId, uint timeStamp, uint capacity, DDmeasurement[] DDmeasurements, BurnFlags[] burnFlags, bool limitSet)
        {
            List<ResultsSet> resultsSet = new List<ResultsSet>();
            // The connection text is shown only for layouts other than two-wire, so two-wire never
            // displays this empty default.
            string connection = "";
            switch (cable)
            {
                case RisoWiresMIC10k1.WIRE_2WIRE:
                    connection = "2-wire";
                    break;
                case RisoWiresMIC10k1.ISO5000_5WIRE:
                    connection = "5-wire AUTO-ISO®";
                    break;
                case RisoWiresMIC10k1.ISO5000_4WIRE:
                    connection = "4-wire AUTO-ISO®";
                    break;
                case RisoWiresMIC10k1.ISO5000_3WIRE:
                    connection = "3-wire AUTO-ISO®";
                    break;
                case RisoWiresMIC10k1.ISO5000_5CABLE:
                    connection = "5-cable AUTO-ISO®";
                    break;
                case RisoWiresMIC10k1.ISO5000_4CABLE:
                    connection = "4-cable AUTO-ISO®";
                    break;
                case RisoWiresMIC10k1.ISO5000_3CABLE:
                    connection = "3-cable AUTO-ISO®";
                    break;
            }

            // Counts pairs with a positive measurement time. Only this count is passed to the
            // registration fetch, and only those pairs get waveforms below. For example, three
            // pairs with times 60, 0 and 60 give 2.
            int measurementCount = 0;
            foreach (RisoWiresPairMIC10k1 p in pairs)
            {
                if (p.TMeasurement > 0)
                {
                    measurementCount++;
                }
            }
            // Fetches again only when the registration number changes. A later call with the same
            // number reuses the earlier registration even if its count of measured pairs differs.
            if (m_Registration == null || m_Registration.Number != (long)registrationId)
            {
                m_Registration = m_RegistrationFetcher.FetchRegistration((int)registrationId, 0, measurementCount);
            }

            for (int pairIndex = 0; pairIndex < pairs.Length; pairIndex++)
            {
                RisoWiresPairMIC10k1 pair = pairs[pairIndex];
                ResultsSet resultsSet1 = new ResultsSet(pair.PairFullName);

                if (cable != RisoWiresMIC10k1.WIRE_2WIRE)
                {
                    // Offset +22 holds the connection text.
                    resultsSet1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Cable"), connection, null, null, null, (int)pair.BaseID + 22));
                }
                // Riso uses the voltage-dependent ranges. A formatter result of "OFL" is replaced
                // by the overflow text, for example "> 10TΩ" at 2500 V.
                NumericResultFormat formatedResult = ResultFormater.Format(ranges, pair.Riso);
                if (formatedResult.Value == "OFL")
                {
                    formatedResult.Value = ROverflowMsg;
                }
                resultsSet1.AddNumericResult(new NumericResult(pair.PairName, pair.Riso, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID));

                // UFL for the insulation voltage is shown as "---" with no unit.
                formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RisoUisoRanges, pair.Uiso);
                if (formatedResult.Value == "UFL")
                {
                    formatedResult.Value = "---";
                    formatedResult.Unit = "";
                }
                resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("U", "ISO"), pair.Uiso, "V", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 1));

                // SV blocks skip the three time-point resistances and both ratios; every other
                // block type shows them.
                if (
                    (int)measurementType != (int)MeasurementType.SV1
                    && (int)measurementType != (int)MeasurementType.SV2
                    && (int)measurementType != (int)MeasurementType.SV3
                    && (int)measurementType != (int)MeasurementType.SV4
                    && (int)measurementType != (int)MeasurementType.SV5)
                {
                    // Rt1–Rt3 stay NaN unless the displayed text parses as a number. "---" and
                    // overflow texts such as "> 20TΩ" therefore leave them NaN.
                    float Rt1 = float.NaN;
                    float Rt2 = float.NaN;
                    float Rt3 = float.NaN;

                    formatedResult = ResultFormater.Format(ranges, pair.Rt1iso);
                    if (formatedResult.Value == "OFL")
                    {
                        formatedResult.Value = ROverflowMsg;
                    }
                    if (float.IsNaN(pair.Rt1iso))
                    {
                        formatedResult.Value = "---";
                        formatedResult.Unit = "";
                    }
                    float tmp_val;
                    // Parses the displayed text back and scales it by Multiplicity, so the ratios
                    // below use the rounded values as shown, not the raw floats. For example, text
                    // "1.25" with Multiplicity 1000 gives 1250.
                    if (float.TryParse(formatedResult.Value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out tmp_val))
                    {
                        Rt1 = tmp_val * formatedResult.Multiplicity;
                    }
                    resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("Rt1", "ISO"), pair.Rt1iso, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 2));

                    formatedResult = ResultFormater.Format(ranges, pair.Rt2iso);
                    if (formatedResult.Value == "OFL")
                    {
                        formatedResult.Value = ROverflowMsg;
                    }
                    if (float.IsNaN(pair.Rt2iso))
                    {
                        formatedResult.Value = "---";
                        formatedResult.Unit = "";
                    }
                    if (float.TryParse(formatedResult.Value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out tmp_val))
                    {
                        Rt2 = tmp_val * formatedResult.Multiplicity;
                    }
                    resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("Rt2", "ISO"), pair.Rt2iso, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 3));

                    formatedResult = ResultFormater.Format(ranges, pair.Rt3iso);
                    if (formatedResult.Value == "OFL")
                    {
                        formatedResult.Value = ROverflowMsg;
                    }
                    if (float.IsNaN(pair.Rt3iso))
                    {
                        formatedResult.Value = "---";
                        formatedResult.Unit = "";
                    }
                    if (float.TryParse(formatedResult.Value, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out tmp_val))
                    {
                        Rt3 = tmp_val * formatedResult.Multiplicity;
                    }
                    resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("Rt3", "ISO"), pair.Rt3iso, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 4));

                    float compPI = float.NaN;
                    float compDAR = float.NaN;

                    // DAR/AB1 = Rt2 / Rt1; for example, Rt1 = 1.0e9 and Rt2 = 1.5e9 give 1.5. A
                    // NaN operand makes the quotient NaN, which leads to the "---" entry below.
                    // Rt1 of 0 with Rt2 above 0 gives float.MaxValue, and both at 0 leaves NaN.
                    if (Rt1 != float.NaN && Rt2 != float.NaN && Rt1 != 0)
                    {
                        compDAR = Rt2 / Rt1;
                    }
                    else if (Rt1 != float.NaN && Rt2 != float.NaN && Rt2 > 0 && Rt1 == 0)
                    {
                        compDAR = float.MaxValue;
                    }

                    // PI/AB2 = Rt3 / Rt2 under the same rules; for example, Rt2 = 2e9 and Rt3 =
                    // 5e9 give 2.5.
                    if (Rt2 != float.NaN && Rt3 != float.NaN && Rt2 != 0)
                    {
                        compPI = Rt3 / Rt2;
                    }
                    else if (Rt2 != float.NaN && Rt3 != float.NaN && Rt3 > 0 && Rt2 == 0)
                    {
                        compPI = float.MaxValue;
                    }

                    // Flag bit 4 picks the names and IDs: PI +20 and DAR +21, or AB2 +19 and AB1
                    // +18. A ratio that could not be computed is still added, as 0 with "---"
                    // text, so every pair carries both IDs.
                    if (!float.IsNaN(compPI))
                    {
                        formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1AbsorptionCoefRanges, compPI);

                        if ((int)apFlag == (int)AbsorptionCoefficient.DARPI)
                        {
                            resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("PI"), compPI, "", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 20));
                        }
                        else
                        {
                            resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("AB2"), compPI, "", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 19));
                        }
                    }
                    else
                    {
                        if ((int)apFlag == (int)AbsorptionCoefficient.DARPI)
                        {
                            resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("PI"), 0.0f, "", "---", "", 0, (int)pair.BaseID + 20));
                        }
                        else
                        {
                            resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("AB2"), 0.0f, "", "---", "", 0, (int)pair.BaseID + 19));
                        }
                    }
                    if (!float.IsNaN(compDAR))
                    {
                        formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1AbsorptionCoefRanges, compDAR);

                        if ((int)apFlag == (int)AbsorptionCoefficient.DARPI)
                        {
                            resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("DAR"), compDAR, "", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 21));
                        }
                        else
                        {
                            resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("AB1"), compDAR, "", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 18));
                        }

                    }
                    else
                    {
                        if ((int)apFlag == (int)AbsorptionCoefficient.DARPI)
                        {
                            resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("DAR"), 0.0f, "", "---", "", 0, (int)pair.BaseID + 21));
                        }
                        else
                        {
                            resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("AB1"), 0.0f, "", "---", "", 0, (int)pair.BaseID + 18));
                        }
                    }

                }

                // The remaining per-pair values use fixed device ranges, and a NaN value shows
                // "---" with no unit.
                formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1CurrentRanges, pair.Iiso);
                if (float.IsNaN(pair.Iiso))
                {
                    formatedResult.Value = "---";
                    formatedResult.Unit = "";
                }
                resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("I", "ISO"), pair.Iiso, "A", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 5));

                formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1CapRanges, pair.Ciso);
                if (float.IsNaN(pair.Ciso))
                {
                    formatedResult.Value = "---";
                    formatedResult.Unit = "";
                }
                // UFL capacitance is shown as "< 1 nF" rather than dashes; length below gets "< 1
                // m" the same way. The UFL check runs after the NaN check and overrides it.
                if (formatedResult.Value == "UFL")
                {
                    formatedResult.Value = "< 1";
                    formatedResult.Unit = "nF";
                }
                resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("C", "ISO"), pair.Ciso, "F", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 6));

                formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RisoWireLengthRanges, pair.Liso);
                if (float.IsNaN(pair.Liso))
                {
                    formatedResult.Value = "---";
                    formatedResult.Unit = "";
                }
                if (formatedResult.Value == "UFL")
                {
                    formatedResult.Value = "< 1";
                    formatedResult.Unit = "m";
                }
                resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("L", "ISO"), pair.Liso, "m", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 7));

                formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RisoTimeRanges, pair.Tiso);
                if (float.IsNaN(pair.Tiso))
                {
                    formatedResult.Value = "---";
                    formatedResult.Unit = "";
                }
                resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("TC", "ISO"), pair.Tiso, "s", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 8));

                formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1TemperatureCelsiusRanges, pair.Tpiso);
                // Temperature is dashed when NaN or when the pair's temperature flag is 0. The
                // unit comes from the formatter, so a dashed value also has an empty unit.
                if (float.IsNaN(pair.Tpiso) || (int)pair.Temperature == 0)
                {
                    formatedResult.Value = "---";
                    formatedResult.Unit = "";
                }
                resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("TP", "ISO"), pair.Tpiso, formatedResult.Unit, formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 9));

                formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RisoUnRanges, pair.UNiso);
                // The UN value is dashed both for NaN and for an underflow.
                if (float.IsNaN(pair.UNiso) || formatedResult.Value == "UFL")
                {
                    formatedResult.Value = "---";
                    formatedResult.Unit = "";
                }
                resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("UN", "ISO"), pair.UNiso, "V", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 10));

                formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RisoTimeRanges, pair.TMeasurement);
                if (float.IsNaN(pair.TMeasurement))
                {
                    formatedResult.Value = "---";
                    formatedResult.Unit = "";
                }
                resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("T", "meas"), pair.TMeasurement, "s", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)pair.BaseID + 11));

                // The pass/fail verdict is shown only for plain RISO blocks, and a verdict value
                // of 3 shows "---".
                if ((int)measurementType == (int)MeasurementType.RISO)
                {
                    resultsSet1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Verdict", ""), pair.Verdict == Verdict.GOOD ? "GOOD" : pair.Verdict == Verdict.BAD ? "BAD" : "---", "GOOD", "BAD", "---", (int)pair.BaseID + 12));
                }

                // Status flags at offsets +13 to +17 are added for every block type.
                resultsSet1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Noise"), (int)pair.Noise == (int)NoiseMIC10k1.DETECTED ? "YES" : "NO", "YES", "NO", null, (int)pair.BaseID + 13));
                resultsSet1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("LimitI!", ""), (int)pair.Limit == (int)LimitMIC10k1.DETECTED ? "YES" : "NO", "YES", "NO", "", (int)pair.BaseID + 14));
                resultsSet1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Temperature", ""), (int)pair.Temperature == (int)Temperature.MEASURED ? "YES" : "NO", "YES", "NO", "", (int)pair.BaseID + 15));
                resultsSet1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("HILE", ""), (int)pair.Overflow == (int)OverflowMIC10k1.DETECTED ? "YES" : "NO", "YES", "NO", "", (int)pair.BaseID + 16));
                resultsSet1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("AC/DC"), (int)pair.NoiseVoltageType == (int)NoiseVoltageTypeMIC10k1.DC ? "DC" : "AC", null, null, null, (int)pair.BaseID + 17));

                ResultID resultUn = ResultID.EMPTY;
                ResultID resultCapacity = ResultID.EMPTY;
                ResultID resultRA = ResultID.EMPTY;
                ResultID resultGT = ResultID.EMPTY;
                ResultID resultLimitRA = ResultID.EMPTY;
                ResultID resultTimeStamp = ResultID.EMPTY;

                // Only the RISO case sets RA and LimitRA IDs. Those results are added only for
                // RISO below, so the EMPTY defaults in the other cases are never used.
                switch (measurementType)
                {
                    case MeasurementType.RISO:

                        if (cable == RisoWiresMIC10k1.WIRE_2WIRE)
                        {
                            resultUn = ResultID.MIC10k1_RISO_UN;
                            resultCapacity = ResultID.MIC10k1_RISO_CAPACITY;
                            resultRA = ResultID.MIC10k1_RISO_RA;
                            resultGT = ResultID.MIC10k1_RISO_GT;
                            resultLimitRA = ResultID.MIC10k1_RISO_LIMITRA;
                            resultTimeStamp = ResultID.MIC10k1_RISO_MEASUREMENT_TIME_STAMP;
                        }
                        else
                        {
                            resultUn = ResultID.MIC10k1_AUTOISO_UN;
                            resultCapacity = ResultID.MIC10k1_AUTOISO_CAPACITY;
                            resultRA = ResultID.MIC10k1_AUTOISO_RA;
                            resultGT = ResultID.MIC10k1_AUTOISO_GT;
                            resultLimitRA = ResultID.MIC10k1_AUTOISO_LIMITRA;
                            resultTimeStamp = ResultID.MIC10k1_AUTOISO_MEASUREMENT_TIME_STAMP;
                        }
                        break;

                    case MeasurementType.DD:

                        if (cable == RisoWiresMIC10k1.WIRE_2WIRE)
                        {
                            resultUn = ResultID.MIC10k1_DDRISO_UN;
                            resultCapacity = ResultID.MIC10k1_DDRISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_DDRISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_DDRISO_MEASUREMENT_TIME_STAMP;
                        }
                        else
                        {
                            resultUn = ResultID.MIC10k1_DDAUTOISO_UN;
                            resultCapacity = ResultID.MIC10k1_DDAUTOISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_DDAUTOISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_DDAUTOISO_MEASUREMENT_TIME_STAMP;
                        }
                        break;

                    case MeasurementType.BURN:

                        if (cable == RisoWiresMIC10k1.WIRE_2WIRE)
                        {
                            resultUn = ResultID.MIC10k1_BURNRISO_UN;
                            resultCapacity = ResultID.MIC10k1_BURNRISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_BURNRISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_BURNRISO_MEASUREMENT_TIME_STAMP;
                        }
                        else
                        {
                            resultUn = ResultID.MIC10k1_BURNAUTOISO_UN;
                            resultCapacity = ResultID.MIC10k1_BURNAUTOISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_BURNAUTOISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_BURNAUTOISO_MEASUREMENT_TIME_STAMP;
                        }
                        break;

                    case MeasurementType.SV1:
                        if (cable == RisoWiresMIC10k1.WIRE_2WIRE)
                        {
                            resultUn = ResultID.MIC10k1_SV1RISO_UN;
                            resultCapacity = ResultID.MIC10k1_SV1RISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_SV1RISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_SV1RISO_MEASUREMENT_TIME_STAMP;
                        }
                        else
                        {
                            resultUn = ResultID.MIC10k1_SV1AUTOISO_UN;
                            resultCapacity = ResultID.MIC10k1_SV1AUTOISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_SV1AUTOISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_SV1AUTOISO_MEASUREMENT_TIME_STAMP;
                        }
                        break;

                    case MeasurementType.SV2:
                        if (cable == RisoWiresMIC10k1.WIRE_2WIRE)
                        {
                            resultUn = ResultID.MIC10k1_SV2RISO_UN;
                            resultCapacity = ResultID.MIC10k1_SV2RISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_SV2RISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_SV2RISO_MEASUREMENT_TIME_STAMP;
                        }
                        else
                        {
                            resultUn = ResultID.MIC10k1_SV2AUTOISO_UN;
                            resultCapacity = ResultID.MIC10k1_SV2AUTOISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_SV2AUTOISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_SV2AUTOISO_MEASUREMENT_TIME_STAMP;
                        } break;

                    case MeasurementType.SV3:
                        if (cable == RisoWiresMIC10k1.WIRE_2WIRE)
                        {
                            resultUn = ResultID.MIC10k1_SV3RISO_UN;
                            resultCapacity = ResultID.MIC10k1_SV3RISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_SV3RISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_SV3RISO_MEASUREMENT_TIME_STAMP;
                        }
                        else
                        {
                            resultUn = ResultID.MIC10k1_SV3AUTOISO_UN;
                            resultCapacity = ResultID.MIC10k1_SV3AUTOISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_SV3AUTOISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_SV3AUTOISO_MEASUREMENT_TIME_STAMP;
                        }
                        break;

                    case MeasurementType.SV4:
                        if (cable == RisoWiresMIC10k1.WIRE_2WIRE)
                        {
                            resultUn = ResultID.MIC10k1_SV4RISO_UN;
                            resultCapacity = ResultID.MIC10k1_SV4RISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_SV4RISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_SV4RISO_MEASUREMENT_TIME_STAMP;
                        }
                        else
                        {
                            resultUn = ResultID.MIC10k1_SV4AUTOISO_UN;
                            resultCapacity = ResultID.MIC10k1_SV4AUTOISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_SV4AUTOISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_SV4AUTOISO_MEASUREMENT_TIME_STAMP;
                        }
                        break;

                    case MeasurementType.SV5:
                        if (cable == RisoWiresMIC10k1.WIRE_2WIRE)
                        {
                            resultUn = ResultID.MIC10k1_SV5RISO_UN;
                            resultCapacity = ResultID.MIC10k1_SV5RISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_SV5RISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_SV5RISO_MEASUREMENT_TIME_STAMP;
                        }
                        else
                        {
                            resultUn = ResultID.MIC10k1_SV5AUTOISO_UN;
                            resultCapacity = ResultID.MIC10k1_SV5AUTOISO_CAPACITY;
                            resultGT = ResultID.MIC10k1_SV5AUTOISO_GT;
                            resultTimeStamp = ResultID.MIC10k1_SV5AUTOISO_MEASUREMENT_TIME_STAMP;
                        }
                        break;
                }

                // Un is shown as whole volts (2500 → "2500"), and capacity is the header ushort
                // formatted against the Cx ranges.
                resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("U", "n"), Un, "V", Un.ToString("#0"), "V", 1, (int)resultUn));
                formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1CxRanges, capacity);
                if (float.IsNaN(capacity) || formatedResult.Value == "UFL")
                {
                    formatedResult.Value = "---";
                    formatedResult.Unit = "";
                }
                resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("C", "x"), (float)capacity, "F", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)resultCapacity));

                resultsSet1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("GT", ""), (int)gtFlag == (int)ValueType.Current ? "Current" : "Voltage", "Current", "Voltage", "", (int)resultGT));

                if ((int)measurementType == (int)MeasurementType.RISO)
                {

                    // LimitRA and RA appear only for RISO blocks, and RA is dashed when limitSet
                    // (flag bit 5) is false.
                    resultsSet1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("LimitRA", ""), limitSet ? "YES" : "NO", "YES", "NO", "", (int)resultLimitRA));

                    formatedResult = ResultFormater.Format(ranges, RA);
                    if (!limitSet)
                    {
                        formatedResult.Value = "---";
                        formatedResult.Unit = "";
                    }
                    resultsSet1.AddNumericResult(new NumericResult(new TextWithSubscripts("R", "A"), RA, "Ω", formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)resultRA));
                }

                // A zero time stamp adds no time result.
                if (timeStamp > 0)
                {
                    resultsSet1.AddTimeResult(new TimeResult(new TextWithSubscripts("time stamp", null), timeStamp, resultTimeStamp));
                }

                if (measurementType == MeasurementType.DD && DDmeasurements != null)
                {
                    // The DD coefficient for this pair position: OFL becomes the voltage-dependent
                    // overflow text and UFL becomes "<0.001".
                    formatedResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1CoefficientDDRanges, DDmeasurements[pairIndex].PairValue);
                    if (formatedResult.Value.Equals("OFL"))
                    {
                        formatedResult.Value = ROverflowMsg;
                    }
                    if (formatedResult.Value.Equals("UFL"))
                    {
                        formatedResult.Value = "<0.001";
                    }
                    resultsSet1.AddNumericResult(new NumericResult(DDmeasurements[pairIndex].PairName, DDmeasurements[pairIndex].PairValue, formatedResult.Unit, formatedResult.Value, formatedResult.Unit, formatedResult.Multiplicity, (int)DDmeasurements[pairIndex].BaseID));
                }

                if (measurementType == MeasurementType.BURN && burnFlags != null)
                {
                    // The burn flag for this pair position is shown as YES/NO under the burn
                    // entry's own name and ID.
                    resultsSet1.AddLogicalResult(new LogicalResult(burnFlags[pairIndex].PairName, burnFlags[pairIndex].PairFlag ? "YES" : "NO", "YES", "NO", "", (int)burnFlags[pairIndex].BaseID));
                }

                // Waveforms come from the cached registration: record pairIndex, result set 0,
                // waveform 0 (voltage) and 1 (current). Records are looked up by pair position,
                // not by the count of measured pairs, so the registration needs a record at every
                // position whose time is positive. SV2–SV5 blocks get no waveforms.
                if (pairs[pairIndex].TMeasurement > 0)   //zrodlo opisu probki  
                {
                    switch (measurementType)
                    {
                        case MeasurementType.RISO:
                        case MeasurementType.DD:
                        case MeasurementType.SV1:
                        case MeasurementType.BURN:
                            resultsSet1.AddWaveformResult(m_Registration.Records[pairIndex].ResultsSets[0].WaveformResults[0]);         // U
                            resultsSet1.AddWaveformResult(m_Registration.Records[pairIndex].ResultsSets[0].WaveformResults[1]);         // I
                            break;
                    }
                }
                resultsSet.Add(resultsSet1);
            }

            return resultsSet.ToArray();
        }

        /// <summary>
        /// Checks from the top down: exactly 10000 V first, then thresholds from 9000 down to 50.
        /// The overflow limit grows by 4 TΩ per 1000 V. For example, Un = 2600 meets &gt;= 2500 and
        /// gives the 2500 V table with "&gt; 10TΩ", while Un = 10001 falls to the 9000 V table.
        /// Below 50 V it returns null with an empty message.
        /// </summary>
        protected static NumericResultRangeFormat[] GetRisoRanges(float Un, out string overFlowMessage)
        {
            NumericResultRangeFormat[] ranges = null;
            overFlowMessage = string.Empty;
            if (Un == 10000f)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso10000VRanges;
                overFlowMessage = "> 40TΩ";
            }
            else if (Un >= 9000f)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso9000VRanges;
                overFlowMessage = "> 36TΩ";
            }
            else if (Un >= 8000f)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso8000VRanges;
                overFlowMessage = "> 32TΩ";
            }
            else if (Un >= 7000)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso7000VRanges;
                overFlowMessage = "> 28TΩ";
            }
            else if (Un >= 6000)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso6000VRanges;
                overFlowMessage = "> 24TΩ";
            }
            else if (Un >= 5000)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso5000VRanges;
                overFlowMessage = "> 20TΩ";
            }
            else if (Un >= 4500)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso4500VRanges;
                overFlowMessage = "> 18TΩ";
            }
            else if (Un >= 4000)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso4000VRanges;
                overFlowMessage = "> 16TΩ";
            }
            else if(Un >= 3500)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso3500VRanges;
                overFlowMessage = "> 14TΩ";
            }
            else if (Un >= 3000)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso3000VRanges;
                overFlowMessage = "> 12TΩ";
            }
            else if (Un >= 2500)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso2500VRanges;
                overFlowMessage = "> 10TΩ";
            }
            else if (Un >= 2000)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso2000VRanges;
                overFlowMessage = ">8TΩ";
            }
            else if (Un >= 1500)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso1500VRanges;
                overFlowMessage = ">6TΩ";
            }
            else if (Un >= 1000)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso1000VRanges;
                overFlowMessage = ">4TΩ";
            }
            else if(Un >= 750)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso750VRanges;
                overFlowMessage = ">3TΩ";
            }
            else if (Un >= 500)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso500VRanges;
                overFlowMessage = ">2TΩ";
            }
            else if (Un >= 250)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso250VRanges;
                overFlowMessage = ">1TΩ";
            }
            else if(Un >= 100)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso100VRanges;
                overFlowMessage = ">400GΩ";
            }
            else if(Un >= 50)
            {
                ranges = MIC10k1Ranges.MIC10k1Riso50VRanges;
                overFlowMessage = ">200GΩ";
            }
            else
            {
                ranges = null;
            }
            return ranges;
        }

        /// <summary>
        /// Copies 16 consecutive bits from startIndex into two bytes, least significant first: bits
        /// startIndex..+7 fill byte 0 and the next eight fill byte 1. For example, with only bit
        /// startIndex+9 set the bytes are 0x00, 0x02, which a little-endian BitConverter reads as
        /// 512. startIndex + 15 must lie within the array.
        /// </summary>
        protected static ushort BitArrayConverterToUInt16(BitArray array, int startIndex)
        {
            byte[] conv = new byte[2];
            int dstBit = 0;
            int dstByte = 0;
            for (int srcBit = startIndex; srcBit < startIndex + 16; srcBit++)
            {
                if (array[srcBit])
                {
                    conv[dstByte] |= (byte)(1 << dstBit);
                }
                dstBit++;
                if (dstBit == 8)
                {
                    dstBit = 0;
                    dstByte++;
                }
            }
            // BitConverter reads the two bytes in the machine's byte order, so byte 0 is the low
            // byte only on little-endian hardware.
            return BitConverter.ToUInt16(conv, 0);
        }

        /// <summary>
        /// Decodes the 25-byte continuity block: uint time stamp, one flag byte, then five floats
        /// read in order as RA, R, RF, RR and temperature. Flag bits: 0x02 temperature measured,
        /// 0x04 limit set, 0x08 and 0x10 the verdict's low and high bits. Result IDs are fixed
        /// numbers from 28852 to 28861, not derived from a base.
        /// </summary>
        protected static ResultsSet ConvertRCONTResults(byte[] data)
        {
            ResultsSet resultsSet = new ResultsSet();
            resultsSet.Name = new TextWithSubscripts("R", "CONT");
            MemoryStream memStream = new MemoryStream(data);
            BinaryReader binReader = new BinaryReader(memStream);
            resultsSet.AddTimeResult(new TimeResult(binReader.ReadUInt32(), ResultID.MIC10k1_RCONT_MEASUREMENT_TIME_STAMP));     // TIMESTAMP
            byte flags = binReader.ReadByte();
            bool limitIsSet = (flags & 0x04) > 0;
            Verdict verdict = (Verdict)(((flags & 0x08) > 0 ? 1 : 0) + ((flags & 0x10) > 0 ? 2 : 0));
            bool temperatureIsSet = (flags & 0x02) > 0;
            string limitString = limitIsSet ? "YES" : "NO";
            // The verdict is shown only when the limit flag is set; otherwise it is "---".
            string verdictString = limitIsSet ? (verdict == Verdict.BAD ? "BAD" : verdict == Verdict.GOOD ? "GOOD" : "---") : "---";
            resultsSet.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Limit", ""), limitString, "YES", "NO", "", 28857));
            resultsSet.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Verdict", ""), verdictString, "GOOD", "BAD", "---", 28858));

            float rest = binReader.ReadSingle();

            // RA is formatted as read, with none of the sign or overflow rewriting applied to the
            // three resistances after it.
            NumericResultFormat numericResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RcontRanges, rest);
            resultsSet.AddNumericResult(new NumericResult(new TextWithSubscripts("R", "A"), rest, "Ω", numericResult.Value, numericResult.Unit, numericResult.Multiplicity, 28856));
            rest = binReader.ReadSingle();
            // A negative value is formatted by its magnitude and then given a minus sign, unless
            // the text is "OFL" or "0.00"; for example, -1.5 gives "-" plus the text for 1.5. A
            // positive overflow becomes "> 999Ω", while a negative overflow stays "OFL". RF and RR
            // below follow the same rules.
            if (rest < 0)
            {
                numericResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RcontRanges, -rest);
                if (numericResult.Value != "OFL" && numericResult.Value != "0.00")
                {
                    numericResult.Value = "-" + numericResult.Value;
                }
            }
            else
            {
                numericResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RcontRanges, rest);
                if (numericResult.Value == "OFL")
                {
                    numericResult.Value = "> 999Ω";
                }
            }
            resultsSet.AddNumericResult(new NumericResult(new TextWithSubscripts("R", null), rest, "Ω", numericResult.Value, numericResult.Unit, numericResult.Multiplicity, 28852));
            rest = binReader.ReadSingle();
            if (rest < 0)
            {
                numericResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RcontRanges, -rest);
                if (numericResult.Value != "OFL" && numericResult.Value != "0.00")
                {
                    numericResult.Value = "-" + numericResult.Value;
                }
            }
            else
            {
                numericResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RcontRanges, rest);
                if (numericResult.Value == "OFL")
                {
                    numericResult.Value = "> 999Ω";
                }
            }
            resultsSet.AddNumericResult(new NumericResult(new TextWithSubscripts("R", "F"), rest, "Ω", numericResult.Value, numericResult.Unit, numericResult.Multiplicity, 28853));
            rest = binReader.ReadSingle();
            if (rest < 0)
            {
                numericResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RcontRanges, -rest);
                if (numericResult.Value != "OFL" && numericResult.Value != "0.00")
                {
                    numericResult.Value = "-" + numericResult.Value;
                }
            }
            else
            {
                numericResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1RcontRanges, rest);
                if (numericResult.Value == "OFL")
                {
                    numericResult.Value = "> 999Ω";
                }
            }
            resultsSet.AddNumericResult(new NumericResult(new TextWithSubscripts("R", "R"), rest, "Ω", numericResult.Value, numericResult.Unit, numericResult.Multiplicity, 28854));
            // The fifth float is the temperature. It is dashed when NaN or when flag 0x02 is
            // clear.
            rest = binReader.ReadSingle();

            string temperatureString = temperatureIsSet ? "YES" : "NO";
            resultsSet.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Temperature", ""), temperatureString, "YES", "NO", "", 28860));

            numericResult = ResultFormater.Format(MIC10k1Ranges.MIC10k1TemperatureCelsiusRanges, rest);
            if (float.IsNaN(rest) || !temperatureIsSet)
            {
                numericResult.Value = "---";
                numericResult.Unit = "";
            }
            resultsSet.AddNumericResult(new NumericResult(new TextWithSubscripts("Temperature", null), rest, numericResult.Unit, numericResult.Value, numericResult.Unit, numericResult.Multiplicity, 28861));

            binReader.Close();

            return resultsSet;
        }
    }
}
