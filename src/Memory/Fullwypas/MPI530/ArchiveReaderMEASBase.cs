/*
 * Turns the binary archive records of one instrument family into ResultsSet objects for display
 * and export. Each Convert method wraps its byte array in a BinaryReader and reads fields in a
 * fixed order: a 32-bit time stamp, packed flag bits, then integers and floats. It picks a range
 * table for each value, formats the value through ResultFormater, and adds it to a ResultsSet
 * under a numeric result ID. RCD and insulation records produce several sets, so ConvertRCDResults
 * hands its shape blocks to GenerateRCDResults. ConvertRISOResults first asks GetRisoRanges for a
 * table, then builds the sets in GenerateRISOResults. All members are static, and no state is kept
 * between calls.
 */
using System;
using System.IO;
using Telbetor.Memory.Common;
using Telbetor.Memory.Fullwypas.MPI520;
using Telbetor.Memory.Common.RCD;
using Telbetor.Memory.Fullwypas.MPI530.Riso;
using Telbetor.Memory.Fullwypas.MPI52X;
using Telbetor.Memory.Fullwypas.MPI52X.RCD;
using Telbetor.Memory.ResultsXmlModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Telbetor.Common;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    /// <summary>
    /// Holds the record layouts, bit-field enums and static decoders. Callers pick the decoder that
    /// matches the record kind they have already read. Every decoder works only on the byte array
    /// it is given and returns new result sets.
    /// </summary>
    class ArchiveReaderMEASBase
    {
        #region enums

        /// <summary>
        /// Byte length of each record kind. The values equal what the converters below consume. For
        /// example RE is 4+4+4+2+2+4+4+4+4 = 32 bytes, and RCONT is a 4-byte time stamp, one flag
        /// byte and four floats, so 4+1+16 = 21 bytes.
        /// </summary>
        protected enum DataSize
        {
            HEADER = 16,
            //--------------
            ZLN = 37,
            /// <summary>
            /// Both L-PE variants have the same size as ZLN because ConvertZResults reads all three
            /// the same way: 4+2+2+5 bytes of header fields, then six floats of 4 bytes each,
            /// giving 13+24 = 37.
            /// </summary>
            ZLPE = ZLN,
            ZLPERCD = ZLN,
            /// <summary>
            /// 23 bytes of time stamp, flags, Idn, Ul, Ub and R1 (4+2+5+2+2+4+4), followed by four
            /// 48-byte shape blocks: 23+192 = 215.
            /// </summary>
            RCD = 215,
            RE = 32,
            /// <summary>
            /// 4-byte time stamp, 2-byte wires/voltage word, 5 flag bytes and the 4-byte RA float
            /// give 15 bytes. The ten resistance/voltage float pairs add 80 more, for 95 in total.
            /// </summary>
            RISO = 95,
            RCONT = 21,
            /// <summary>
            /// 4-byte time stamp, one flag byte and two floats: 4+1+8 = 13.
            /// </summary>
            LX = 13
        }

        /// <summary>
        /// Values are cast straight from the fuse-type bit section of the impedance record.
        /// Reordering the members would change how stored records are decoded, and the member name
        /// is what appears in the "Fuse type" text result.
        /// </summary>
        [Flags]
        public enum FuseType
        {
            NV = 0,
            gG,
            B,
            C,
            K,
            D
        }

        /// <summary>
        /// Decoded from two-bit verdict fields. The string conversions in this class test only for
        /// GOOD, so NO_VERDICT and any value above BAD also appear as "BAD" once the limit flag is
        /// set.
        /// </summary>
        protected enum Verdict
        {
            NO_VERDICT = 0,
            GOOD,
            BAD
        }

        /// <summary>
        /// Position of the pair within the ten-element pairs array read by ConvertRISOResults.
        /// </summary>
        enum WireIndex2Wires
        {
            RISO = 0,
        }

        /// <summary>
        /// Indexes into the pairs array for the UNISHUKO L-PE-N and N-PE-L layouts. The first three
        /// stored pairs are N-PE, L-N and L-PE in that order.
        /// </summary>
        enum WireIndexUnishuko
        {
            RNPE = 0,
            RLN,
            RLPE
        }

        /// <summary>
        /// The UNISHUKO LN-PE layout stores its single measurement in the first pair.
        /// </summary>
        enum WireIndexUnishuko_LN_PE
        {
            RLN_PE = 0
        }

        /// <summary>
        /// Storage order of the ten pairs in AUTO-ISO records. The 3-, 4- and 5-wire cases pick
        /// their pairs from the array by these values, so the order must match the record layout.
        /// </summary>
        enum WireIndexAutoISO
        {
            RNPE = 0,
            RL1N,
            RL1PE,
            RL2N,
            RL3N,
            RL1L2,
            RL1L3,
            RL2L3,
            RL2PE,
            RL3PE
        }

        /// <summary>
        /// One bit per result kind. ConvertZResults acts only on ZLN, ZLPE and ZLPERCD; any other
        /// value leaves Ia and Un at zero, the result names null and every result ID 0.
        /// </summary>
        public enum ResultFlag
        {
            LX = 1,
            RCONT = 2,
            RISO = 4,
            RE = 8,
            RCD = 16,
            ZLPERCD = 32,
            ZLPE = 64,
            ZLN = 128
        }

        /// <summary>
        /// Decoded only for ZLN records. Only LL selects the L-L names and IDs; LN, STRANGE and any
        /// other value fall back to L-N.
        /// </summary>
        internal enum MainsType
        {
            LN,
            LL,
            STRANGE
        }

        /// <summary>
        /// Filled only for the three full automatic RCD modes; manual and standard automatic
        /// records leave it null, so no "RCD kind" result is added.
        /// </summary>
        internal enum RCDKind
        {
            AC,
            A,
            B,
            NOT_SET
        }

        /// <summary>
        /// Stored mode of an RCD record. Values 2 to 4 all mean a full automatic test and also pick
        /// the RCD kind, AC, A or B.
        /// </summary>
        internal enum RCDMode
        {
            MANUAL,
            AUTO_STANDARD,
            AUTO_FULL_AC,
            AUTO_FULL_A,
            AUTO_FULL_B
        }

        /// <summary>
        /// Its numeric values line up with RCDMode for MANUAL and AUTO_STANDARD, and AUTO_FULL
        /// equals RCDMode.AUTO_FULL_AC (2). This lets ConvertRCDResults convert by a plain cast.
        /// </summary>
        internal enum RCDAutoMode
        {
            MANUAL,
            AUTO_STANDARD,
            AUTO_FULL
        }

        internal enum RCDType
        {
            GENERAL_PURPOSE,
            SHORT_DELAY,
            SELECTIVE,
        }

        /// <summary>
        /// Converted to 12.5, 25 or 50 V by ConvertRCDResults; a field value outside the first two
        /// is shown as 50 V.
        /// </summary>
        internal enum ULVoltage
        {
            UL12_5,
            UL25V,
            UL50V
        }

        /// <summary>
        /// Chooses the header name and range tables in ConvertREResults. RESISTIVITY reports ρ and
        /// electrode distance instead of earth resistance.
        /// </summary>
        internal enum REMode
        {
            RE_3P_CLAMPS = 0,
            RE_3P,
            RE_4P,
            RE_DOUBLE_CLAMPS,
            RESISTIVITY
        }

        internal enum REMeasurementVoltage
        {
            U25V = 0,
            U50V
        }

        internal enum REMeasurementFrequency
        {
            F50HZ = 0,
            F60HZ
        }

        internal enum REDistanceUnit
        {
            METERS = 0,
            FEET
        }

        internal enum REResistivityUnit
        {
            OHMOMETERS = 0,
            OHMOFEET
        }

        #endregion

        #region ConvertZResults

        /// <summary>
        /// Decodes one 37-byte loop-impedance record of the kind given by resultType into a single
        /// ResultsSet. The kind decides the bit offsets of Ia and Un, the extra flag section, the
        /// subscripts and the block of result IDs. The method reads the stream strictly in record
        /// order, so the reads must not be reordered.
        /// </summary>
        protected static ResultsSet ConvertZResults(byte[] data, ResultFlag resultType)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);
            uint timeStamp = br.ReadUInt32();
            // The stored switch-off time is in thousandths, so a raw 400 becomes 0.4 s.
            float switchOffTime = (float) br.ReadUInt16() / 1000;
            // Rated current is stored in tenths: a raw 160 becomes 16.0 A.
            float idn = (float) br.ReadUInt16() / 10;
            // Five flag bytes follow. The BitVector32 is built only from the first four. Voltage
            // is read as a 32-bit value starting at byte 1, so that read also reaches the fifth
            // byte.
            byte[] byteWord = br.ReadBytes(5);
            BitVector32 wordValue = new BitVector32(BitConverter.ToInt32(byteWord, 0));
            // The sections are chained, each placed right after the previous one: fuse type first,
            // then verdict, then the mains-failure flag. Their sizes come from
            // Bits.BitsMaxShortValue.
            BitVector32.Section fuseTypeSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(4));
            BitVector32.Section resultVerdictSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(2), fuseTypeSection);
            BitVector32.Section mainsFailureFlagSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(1), resultVerdictSection);
            BitVector32.Section? mainTypeSection;
            BitVector32.Section? rcdFlagSection;
            mainTypeSection = null;
            rcdFlagSection = null;
            float ia = 0.0f;
            float u = 0.0f;
            uint ia_first = 0;
            uint voltage_first = 0;
            // Ia and Un sit after a variable number of flag bits. ZLPERCD adds an RCD-flag section
            // and ZLN adds a mains-type section after the mains-failure flag, so their shifts grow
            // from 7/19 (ZLPE) to 8/20 and 9/21.
            switch (resultType)
            {
                case ResultFlag.ZLPERCD:
                    rcdFlagSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(1), mainsFailureFlagSection);
                    ia_first = (Bits.BitsMaxUInt32Value(20) << 8);
                    // The 32-bit value of bytes 0–3 is masked, shifted down and divided by 10. A
                    // field value of 1234 after the shift gives Ia = 123.4 A.
                    ia = (float)((BitConverter.ToUInt32(byteWord, 0) & ia_first) >> 8)/10.0f;
                    voltage_first = (Bits.BitsMaxUInt32Value(10) << 20); 
                    // Un is taken from bytes 1–4 with its own mask and shift, and is kept as a
                    // whole number of volts.
                    u = (float)((BitConverter.ToUInt32(byteWord, 1) & voltage_first) >> 20);
                    break;
                case ResultFlag.ZLPE:
                    ia_first = (Bits.BitsMaxUInt32Value(20) << 7);
                    ia = (float)((BitConverter.ToUInt32(byteWord, 0) & ia_first) >> 7) / 10.0f;
                    voltage_first = (Bits.BitsMaxUInt32Value(10) << 19); 
                    u = (float)((BitConverter.ToUInt32(byteWord, 1) & voltage_first) >> 19);
                    break;
                case ResultFlag.ZLN:
                    mainTypeSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(2), mainsFailureFlagSection);
                    ia_first = (Bits.BitsMaxUInt32Value(20) << 9);
                    ia = (float)((BitConverter.ToUInt32(byteWord, 0) & ia_first) >> 9)/10.0f;
                    voltage_first = (Bits.BitsMaxUInt32Value(10) << 21);
                    u = (float)((BitConverter.ToUInt32(byteWord, 1) & voltage_first) >> 21);
                    break;
                default://------------------------------------------------------
                    break;
            }

            // These three fields sit at the same place in every impedance kind. They are read
            // after the switch only because the optional sections depend on the kind.
            FuseType fuseType = (FuseType) wordValue[fuseTypeSection];
            bool mainsFailure = (wordValue[mainsFailureFlagSection] > 0);
            Verdict verdict = (Verdict) (wordValue[resultVerdictSection]);

            string mainsFailureS = mainsFailure ? "YES" : "NO";
            // The verdict is only meaningful when the mains-failure flag is set; otherwise "---"
            // is stored. This same flag is reported below under the label "Limit".
            string verdictS = mainsFailure ? (verdict == Verdict.GOOD ? "GOOD" : "BAD") : "---";

            MainsType? mainsType = null;
            bool rcdFlag = false;


            if (mainTypeSection!=null)
            {
                mainsType = (MainsType) (wordValue[mainTypeSection.Value]);
            }
            if (rcdFlagSection!=null)
            {
                rcdFlag = (wordValue[rcdFlagSection.Value] > 0);   
            }

            // Six floats follow the flag bytes: impedance, mains voltage, short-circuit current,
            // one value read only to move the stream past it, and the resistive and reactive
            // parts.
            float switchToTime = br.ReadSingle();
            float voltage = br.ReadSingle();
            float xs = br.ReadSingle();
            br.ReadSingle();
            var rc = br.ReadSingle();
            var xc = br.ReadSingle();


            TextWithSubscripts resultName = null;
            TextWithSubscripts zName = null;
            TextWithSubscripts uName = null;

            int zId=0;
            int IkId=0;
            int InId=0;
            int IaId=0;
            int RsId=0;
            int XsId=0;
            int UnId=0;
            int UlId=0;
            int t1Id=0;
            int timeStampId=0;
            int fuseTypeId=0;
            int FlimitId=0;
            int verdictId=0;

            // Each impedance kind owns its own block of result IDs, so downstream code can tell
            // the variants apart even though the field names match.
            if (resultType == ResultFlag.ZLN)
            {
                // mainsType is non-null here because ZLN always creates its section. A record that
                // is not L-L still uses the L-N block 23000–23013.
                if(mainsType!=null && ((MainsType)mainsType)==MainsType.LL)
                {
                    resultName = new TextWithSubscripts("Z", "L-L");
                    zName = new TextWithSubscripts("Z", "L-L");
                    uName = new TextWithSubscripts("U", "L-L");
                    zId = 23014;
                    IkId = 23015;
                    InId = 23017;
                    IaId = 23016;
                    RsId = 23023;
                    XsId = 23024;
                    UnId = 23020;
                    UlId = 23021;
                    t1Id = 23018;
                    timeStampId = 23027;
                    fuseTypeId = 23019;
                    FlimitId = 23025;
                    verdictId = 23026;
                }
                else
                {
                    resultName = new TextWithSubscripts("Z", "L-N");
                    zName = new TextWithSubscripts("Z", "L-N");
                    uName = new TextWithSubscripts("U", "L-N");
                    zId = 23000;
                    IkId = 23001;
                    InId = 23003;
                    IaId = 23002;
                    RsId = 23009;
                    XsId = 23010;
                    UnId = 23006;
                    UlId = 23007;
                    t1Id = 23004;
                    timeStampId = 23013;
                    fuseTypeId = 23005;
                    FlimitId = 23011;
                    verdictId = 23012;
                }
            }

            if (resultType == ResultFlag.ZLPE)
            {
                resultName = new TextWithSubscripts("Z", "L-PE");
                zName = new TextWithSubscripts("Z", "L-PE");
                uName = new TextWithSubscripts("U", "L-PE");
                zId = 23028;
                IkId = 23029;
                InId = 23031;
                IaId = 23030;
                RsId = 23037;
                XsId = 23038;
                UnId = 23034;
                UlId = 23035;
                t1Id = 23032;
                timeStampId = 23041;
                fuseTypeId = 23033;
                FlimitId = 23039;
                verdictId = 23040;
            }

            if (resultType == ResultFlag.ZLPERCD)
            {
                resultName = new TextWithSubscripts("Z", "L-PE", "(RCD)");
                zName = new TextWithSubscripts("Z", "L-PE");
                uName = new TextWithSubscripts("U", "L-PE");
                zId = 23042;
                IkId = 23043;
                InId = 23045;
                IaId = 23044;
                RsId = 23051;
                XsId = 23052;
                UnId = 23048;
                UlId = 23049;
                t1Id = 23046;
                timeStampId = 23056;
                fuseTypeId = 23047;
                FlimitId = 23054;
                verdictId = 23055;
            }

            // Results are added in a fixed order: ta, In, Ia, fuse type, limit and verdict first,
            // then impedance, Ik, Un, U and the R/XL pair, and the time stamp last.
            var rs = new ResultsSet(resultName);
			
			NumericResultFormat rf;
            rf = ResultFormater.Format(MPI530Ranges.MPI530ZSwitchOffTimeRanges, switchOffTime);
            rs.AddNumericResult(new NumericResult(new TextWithSubscripts("t", "a"), switchOffTime, "s", rf, t1Id));
            rf = ResultFormater.Format(MPI520Ranges.MPI520IkRanges, idn);
            rs.AddNumericResult(new NumericResult(new TextWithSubscripts("I", "n"), idn, "A", rf, InId));
            rf = ResultFormater.Format(MPI520Ranges.MPI520IkRanges, ia);
            rs.AddNumericResult(new NumericResult(new TextWithSubscripts("I", "a"), ia, "A", rf, IaId));
            rs.AddTextResult(new TextResult(new TextWithSubscripts("Fuse type"), fuseType.ToString(), fuseTypeId));
            rs.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Limit"), mainsFailureS, "YES", "NO", null, FlimitId));
            rs.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Verdict", ""), verdictS, "GOOD", "BAD", "---", verdictId));


            // Only the RCD variant carries the noise flag (ID 23053), and it formats the impedance
            // with the MPI520 range table instead of the MPI530 one.
            if (resultType == ResultFlag.ZLPERCD)
            {
                rs.AddLogicalResult(new LogicalResult(new TextWithSubscripts("NOISE!"), rcdFlag ? "YES" : "NO", "YES", "NO", "", 23053));
                rf = ResultFormater.Format(MPI520Ranges.MPI520ZsReRanges, switchToTime);
                rs.AddNumericResult(new NumericResult(zName, switchToTime, "Ω", rf.Value, rf.Unit, rf.Multiplicity, zId));
            }
            else
            {
                rf = ResultFormater.Format(MPI530Ranges.MPI530ZsReRanges, switchToTime);
                rs.AddNumericResult(new NumericResult(zName, switchToTime, "Ω", rf.Value, rf.Unit, rf.Multiplicity, zId));    
            }

            // A NaN short-circuit current is stored as 0 with the display text "----", so the
            // result row is still present.
            if (!float.IsNaN(xs))
            {
                rf = ResultFormater.Format(MPI520Ranges.MPI520IkRanges, xs);
                rs.AddNumericResult(new NumericResult(new TextWithSubscripts("I","K"), xs, "A", rf.Value, rf.Unit, rf.Multiplicity, IkId));
            }
            else
            {
                rs.AddNumericResult(new NumericResult(new TextWithSubscripts("I", "K"), 0.0f, "A", "----", "", 1f, IkId));
            }


            // Un falls back to "----" when it is NaN; otherwise its whole-volt value is shown as
            // plain text with multiplicity 1.
            if (!float.IsNaN(u))
            {
                rs.AddNumericResult(new NumericResult(new TextWithSubscripts("U","n"), u, "V", u.ToString(), "V", 1.0f, UnId));
            }
            else
            {
                rs.AddNumericResult(new NumericResult(new TextWithSubscripts("U", "n"), 0.0f, "V", "----", "", 1f, UnId));                
            }

            rf = ResultFormater.Format(MPI520Ranges.MPI520VoltageRanges, voltage);
            rs.AddNumericResult(new NumericResult(uName, voltage, "V", rf.Value, rf.Unit, rf.Multiplicity, UlId));


            

            // R and XL are reported only when the impedance is below 200 Ω. At 200 or above, and
            // for NaN because the comparison is false, both rows get "----".
            if (switchToTime < 200.0f)
            {
                if (resultType == ResultFlag.ZLPERCD)
                {
                    rf = ResultFormater.Format(MPI520Ranges.MPI520RsXsRanges, rc);
                    rs.AddNumericResult(new NumericResult(new TextWithSubscripts("R"), rc, "Ω", rf.Value, rf.Unit, rf.Multiplicity, RsId));
                    rf = ResultFormater.Format(MPI520Ranges.MPI520RsXsRanges, xc);
                    rs.AddNumericResult(new NumericResult(new TextWithSubscripts("X", "L"), xc, "Ω", rf.Value, rf.Unit, rf.Multiplicity, XsId));
                }
                else
                {
                    rf = ResultFormater.Format(MPI530Ranges.MPI530RsXsRanges, rc);
                    rs.AddNumericResult(new NumericResult(new TextWithSubscripts("R"), rc, "Ω", rf.Value, rf.Unit, rf.Multiplicity, RsId));
                    rf = ResultFormater.Format(MPI530Ranges.MPI530RsXsRanges, xc);
                    rs.AddNumericResult(new NumericResult(new TextWithSubscripts("X", "L"), xc, "Ω", rf.Value, rf.Unit, rf.Multiplicity, XsId));
                }
            }
            else
            {
                rs.AddNumericResult(new NumericResult(new TextWithSubscripts("R"), 0.0f, "Ω", "----", "", 1f, RsId));
                rs.AddNumericResult(new NumericResult(new TextWithSubscripts("X", "L"), 0.0f, "Ω", "----", "", 1f, XsId));
            }

			// A zero time stamp is treated as absent, so no time result is added.
			if (timeStamp>0){
                rs.AddTimeResult(new TimeResult(new TextWithSubscripts("time stamp"), timeStamp, (ResultID)timeStampId));
			}

            // Closing the reader also closes the MemoryStream it wraps.
            br.Close();

            return rs;
        }

        #endregion

        #region ConvertRCDResults

        /// <summary>
        /// Decodes one 215-byte RCD record. The first ResultsSet holds the test settings, UB, RE,
        /// UL-PE and the time stamp. Every valid sub-result from the four waveform blocks (sinus,
        /// pulse, pulse with DC, DC) follows it, in that order.
        /// </summary>
        protected static ResultsSet[] ConvertRCDResults(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);

            uint timeStamp = br.ReadUInt32();
            // A two-byte settings word split into chained sections: mode, UL voltage, RCD type and
            // automatic-test verdict.
            BitVector32 wordValue = new BitVector32(BitConverter.ToInt16(br.ReadBytes(2), 0));
            BitVector32.Section rcdModeSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(3));
            BitVector32.Section uLVoltageSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(2), rcdModeSection);
            BitVector32.Section rcdTypeSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(2), uLVoltageSection);
            BitVector32.Section rcdAutoResultSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(2), rcdTypeSection);
            // Five flag bytes become a BitArray that is given to all four shape sets; each set
            // reads its own flags from it.
            var byteWord = br.ReadBytes(5);
            var bitWord = new BitArray(byteWord);

            RCDMode rcdMode = (RCDMode) (wordValue[rcdModeSection]);
            // Full modes collapse to one automatic mode. Mode 3 (AUTO_FULL_A) is greater than
            // AUTO_STANDARD, so it becomes AUTO_FULL_AC, whose value 2 casts to
            // RCDAutoMode.AUTO_FULL. Modes 0 and 1 pass through unchanged.
            RCDAutoMode autoMode = (RCDAutoMode) ((rcdMode>RCDMode.AUTO_STANDARD)?RCDMode.AUTO_FULL_AC:rcdMode);
            RCDKind? rcdKind=null;
            switch (rcdMode)
            {
                case RCDMode.AUTO_FULL_AC:
                    rcdKind = RCDKind.AC;
                    break;
                case RCDMode.AUTO_FULL_A:
                    rcdKind = RCDKind.A;
                    break;
                case RCDMode.AUTO_FULL_B:
                    rcdKind = RCDKind.B;
                    break;
            }
            ULVoltage uLVoltage = (ULVoltage) (wordValue[uLVoltageSection]);
            RCDType rcdType = (RCDType) (wordValue[rcdTypeSection]);
            Verdict? autoTestVerdict = null;
            // The verdict bits are read only in an automatic mode; in manual mode autoTestVerdict
            // stays null and the text shows "NOAUTO".
            if (autoMode != RCDAutoMode.MANUAL)
            {
                autoTestVerdict = (Verdict) (wordValue[rcdAutoResultSection]);
            }

            // Idn is in mA and Ul is in tenths of a volt; Ub and R1 follow as floats. These reads
            // must come before the four 48-byte shape blocks.
            ushort Idn = br.ReadUInt16();
            ushort Ul = br.ReadUInt16();
            Single Ub = br.ReadSingle();
            Single R1 = br.ReadSingle();

            // The four blocks are read back to back in record order: sinus, pulse, pulse with DC,
            // DC. The same order is used later when their results are generated.
            RCDShapeSetMPI52X rcdShapeSet1 = new RCDShapeSetMPI52X(
                                                ResultID.MPI530_RCD_TA05XIDNSINPLUS,
                                                ResultID.MPI530_RCD_TA05XIDNSINPLUS,
                                                br.ReadBytes(48),
                                                bitWord,
                                                (autoMode != RCDAutoMode.MANUAL));
            RCDShapeSetMPI52X shapeSA = new RCDShapeSetMPI52X(
                                                ResultID.MPI530_RCD_TA05XIDNSINPLUS,
                                                ResultID.MPI530_RCD_TA05XIDNPULSPLUS,
                                                br.ReadBytes(48),
                                                bitWord,
                                                (autoMode != RCDAutoMode.MANUAL));
            RCDShapeSetMPI52X shapeSB = new RCDShapeSetMPI52X(
                                                ResultID.MPI530_RCD_TA05XIDNSINPLUS,
                                                ResultID.MPI530_RCD_TA05XIDNPULSDCPLUS,
                                                br.ReadBytes(48),
                                                bitWord,
                                                (autoMode != RCDAutoMode.MANUAL));
            RCDShapeSetMPI52X shapeSAC = new RCDShapeSetMPI52X(
                                                ResultID.MPI530_RCD_TA05XIDNSINPLUS,
                                                ResultID.MPI530_RCD_TA05XIDNDCPLUS,
                                                br.ReadBytes(48),
                                                bitWord,
                                                (autoMode != RCDAutoMode.MANUAL));

            var resultSet = new ResultsSet(new TextWithSubscripts("RCD"));

            string testVerdictS = "NOAUTO";
            if (autoMode != RCDAutoMode.MANUAL)
            {
                 testVerdictS = autoTestVerdict == Verdict.GOOD ? "GOOD" : "BAD";
            }
            string rcdTypeS = "";
            // Only GENERAL_PURPOSE and SELECTIVE have their own marks; SHORT_DELAY and any
            // out-of-range value display as "[G]".
            switch (rcdType)
            {
                case RCDType.GENERAL_PURPOSE:
                    rcdTypeS = "[ ]";
                    break;
                case RCDType.SELECTIVE:
                    rcdTypeS = "[S]";
                    break;
                default:
                    rcdTypeS = "[G]";
                    break;
            }
            float Ulf;
            switch (uLVoltage)
            {
                case ULVoltage.UL12_5:
                    Ulf = 12.5f;
                    break;
                case ULVoltage.UL25V:
                    Ulf = 25f;
                    break;
                default:
                    Ulf= 50f;
                    break;
            }

            resultSet.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Auto"), testVerdictS, "GOOD", "BAD", "NOAUTO", 23077));
            resultSet.AddLogicalResult(new LogicalResult(new TextWithSubscripts("RCD type"), rcdTypeS, "[ ]", "[S]", "[G]", 23084));
            if (rcdKind != null)
            {
                resultSet.AddLogicalResult(new LogicalResult(new TextWithSubscripts("RCD kind"), rcdKind.ToString(), "AC", "A", "B", 23085));
            }
            resultSet.AddNumericResult(new NumericResult(new TextWithSubscripts("I","Δn"), Idn, "mA", Idn.ToString("#0"), "mA", 1.0f, 23078));
            resultSet.AddNumericResult(new NumericResult(new TextWithSubscripts("U","L"), Ulf, "V", Ulf.ToString("#0"), "V", 1.0f, 23079));
            // A negative touch voltage is clamped to 0 before it is formatted and compared with
            // UL.
            if (Ub < 0)
            {
                Ub = 0;
            }
            var ubRf = ResultFormater.Format(MPI520Ranges.MPI520RCDUbRanges, Ub);
            var ubResult = new NumericResult(new TextWithSubscripts("U","B"), Ub, "V", ubRf.Value, ubRf.Unit, ubRf.Multiplicity, 23080);
            // The UB > UL flag is attached to the UB result itself. With UL 50 V, a UB of 51.2 V
            // sets it to "YES".
            ubResult.AddFlag(new LogicalResult(new TextWithSubscripts("U","B"," > U","L"), (Ub > Ulf) ? "YES" : "NO", "YES", "NO", null, 23081));
            resultSet.AddNumericResult(ubResult);
            // The RE range table depends on the rated residual current. An Idn outside 10, 30,
            // 100, 300, 500 and 1000 mA gives an "error"/"unknown" format with multiplicity 0.
            switch (Idn) {
                case 10:
                    ubRf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe10mARanges, R1);
                    break;
                case 30:
                    ubRf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe30mARanges, R1);
                    break;
                case 100:
                    ubRf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe100mARanges, R1);
                    break;
                case 300:
                    ubRf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe300mARanges, R1);
                    break;
                case 500:
                    ubRf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe500mARanges, R1);
                    break;
                case 1000:
                    ubRf = ResultFormater.Format(MPI520Ranges.MPI520RCDRe1000mARanges, R1);
                    break;
                default:
                    ubRf = new NumericResultFormat("error", "unknown", 0f);
                break;
            }
            resultSet.AddNumericResult(new NumericResult(new TextWithSubscripts("R","E"), R1, "Ω", ubRf.Value, ubRf.Unit, ubRf.Multiplicity, 23082));
            // Ul is stored in tenths: a raw 2305 is reported as 230.5 V.
            ubRf = ResultFormater.Format(MPI520Ranges.MPI520VoltageRanges, Ul/10.0f);
            resultSet.AddNumericResult(new NumericResult(new TextWithSubscripts("U","L-PE"), Ul/10.0f, "V", ubRf, 23083));
			
			resultSet.AddTimeResult(new TimeResult(new TextWithSubscripts("time stamp"), timeStamp, ResultID.MPI530_RCD_MEASUREMENT_TIME_STAMP));

            // The settings set goes first. Each shape's sets are appended only when
            // GenerateRCDResults returns a non-null array.
            var results = new List<ResultsSet>();
            ResultsSet[] rcdShapeResult; 
            results.Add(resultSet);
            rcdShapeResult = GenerateRCDResults(rcdShapeSet1, RCDShapeType.SINUS, Idn, rcdType);

            if (rcdShapeResult != null)
            {
               results.AddRange(rcdShapeResult);
            }

            rcdShapeResult = GenerateRCDResults(shapeSA, RCDShapeType.PULSE, Idn, rcdType);

            if (rcdShapeResult != null)
            {
                results.AddRange(rcdShapeResult);
            }

            rcdShapeResult = GenerateRCDResults(shapeSB, RCDShapeType.PULSE_DC, Idn, rcdType);

            if(rcdShapeResult!=null)
            {
                results.AddRange(rcdShapeResult);
            }

            rcdShapeResult = GenerateRCDResults(shapeSAC, RCDShapeType.DC, Idn, rcdType);

            if (rcdShapeResult != null)
            {
                results.AddRange(rcdShapeResult);
            }

            return results.ToArray();
        }

        /// <summary>
        /// Turns each non-null entry of shapeSet.ShapeResults into its own ResultsSet. Entries with
        /// index below 8 are trip times in seconds, formatted by RCD type and current multiplier.
        /// Later entries are trip currents in amperes, formatted by waveform and Idn. A null
        /// shapeSet gives an empty array.
        /// </summary>
        protected static ResultsSet[] GenerateRCDResults(RCDShapeSetMPI52X shapeSet, RCDShapeType shape, uint Idn, RCDType rCDType)
        {
            var resultList = new List<ResultsSet>();

            if (shapeSet != null)
            {
                for (var i = 0; i < shapeSet.ShapeResults.Length; i++)
                {
                    if (shapeSet.ShapeResults[i] != null)
                    {
                        var shapeResult = shapeSet.ShapeResults[i];
                        var rcdResultSet = new ResultsSet(shapeResult.Name);


                        NumericResultFormat rf = null;

                        var result = shapeResult.Result;
                        
                        // A trip time or current counts as measured only when it is a finite
                        // number.
                        bool returnOk = !Single.IsNaN(result)
                                                && !Single.IsInfinity(result);
                        
                        // A missing result at any multiplier other than x0.5 is shown as "RCD!"
                        // with value 0.
                        if (!returnOk && shapeResult.Multiplier != RCDCurrentMultiplier.x05)
                        {
                            rf = new NumericResultFormat("RCD!", "", 1.0f);
                            result = 0;
                            rcdResultSet.AddNumericResult(new NumericResult(shapeResult.Name, result, "s", rf, (int)shapeResult.ID));
                        }
                        else
                        {
                            // The first eight entries are time results and the rest are current
                            // results.
                            if (i < 8)
                            {
                                // Selective RCDs use their own time ranges; general-purpose and
                                // short-delay types share the GeneralShort tables. At both x0.5
                                // and x1 the same table is used.
                                if (rCDType == RCDType.SELECTIVE)
                                {
                                    switch (shapeResult.Multiplier)
                                    {
                                        case RCDCurrentMultiplier.x1:
                                        case RCDCurrentMultiplier.x05:
                                            rf= ResultFormater.Format(MPI520Ranges.MPI520RCDtaSelective_x05_x1_Ranges, result);
                                            break;
                                        case RCDCurrentMultiplier.x2:
                                            rf = ResultFormater.Format(MPI520Ranges.MPI520RCDtaSelective_x2_Ranges, result);
                                            break;
                                        case RCDCurrentMultiplier.x5:
                                            rf = ResultFormater.Format(MPI520Ranges.MPI520RCDtaSelective_x5_Ranges, result);
                                            break;
                                    }
                                }
                                else
                                {
                                    
                                    switch (shapeResult.Multiplier)
                                    {
                                        case RCDCurrentMultiplier.x05:
                                        case RCDCurrentMultiplier.x1:
                                            rf = ResultFormater.Format(MPI520Ranges.MPI520RCDtaGeneralShort_x05_x1_Ranges, result);
                                            break;
                                        case RCDCurrentMultiplier.x2:
                                            rf = ResultFormater.Format(MPI520Ranges.MPI520RCDtaGeneralShort_x2_Ranges, result);
                                           break;
                                        case RCDCurrentMultiplier.x5:
                                           rf = ResultFormater.Format(MPI520Ranges.MPI520RCDtaGeneralShort_x5_Ranges, result);
                                           break;
                                    }

                                }

                                // At x0.5 a measured time gets "!" appended to its display text.
                                // An unmeasured x0.5 entry is still formatted from the table
                                // rather than replaced by "RCD!".
                                if (shapeResult.Multiplier == RCDCurrentMultiplier.x05) {
                                    if (returnOk) {
                                        rcdResultSet.AddNumericResult(new NumericResult(shapeResult.Name, result, "s", rf.Value+"!", rf.Unit, rf.Multiplicity, (int)shapeResult.ID));
                                    } else {
                                        rcdResultSet.AddNumericResult(new NumericResult(shapeResult.Name, result, "s", rf, (int)shapeResult.ID));
                                    }
                                } else {
                                    rcdResultSet.AddNumericResult(new NumericResult(shapeResult.Name, result, "s", rf, (int)shapeResult.ID));
                                }
                                
                               

                            }
                            else
                            {
                                // Current ranges depend on the waveform and rated current. The
                                // pulse tables stop at 500 mA and the DC tables at 300 mA, so
                                // higher Idn values leave rangeFormat null.
                                NumericResultRangeFormat[] rangeFormat = null;
                                switch (shape)
                                {
                                    case RCDShapeType.SINUS:
                                        switch (Idn)
                                        {
                                            case 10:
                                                rangeFormat = MPI520Ranges.MPI520RCDIaSin10mARanges;
                                                break;
                                            case 30:
                                                rangeFormat = MPI520Ranges.MPI520RCDIaSin30mARanges;
                                                break;
                                            case 100:
                                                rangeFormat = MPI520Ranges.MPI520RCDIaSin100mARanges;
                                                break;
                                            case 300:
                                                rangeFormat = MPI520Ranges.MPI520RCDIaSin300mARanges;
                                                break;
                                            case 500:
                                                rangeFormat = MPI520Ranges.MPI520RCDIaSin500mARanges;
                                                break;
                                            case 1000:
                                                rangeFormat = MPI520Ranges.MPI520RCDIaSin1000mARanges;
                                                break;
                                        }
                                        break;
                                    case RCDShapeType.PULSE:
                                    case RCDShapeType.PULSE_DC:
                                         switch (Idn)
                                         {
                                            case 10:
                                                 rangeFormat = MPI520Ranges.MPI520RCDIaPuls10mARanges;
                                                 break;
                                            case 30:
                                                 rangeFormat = MPI520Ranges.MPI520RCDIaPuls30mARanges;
                                                 break;
                                            case 100:
                                                 rangeFormat = MPI520Ranges.MPI520RCDIaPuls100mARanges;
                                                 break;
                                            case 300:
                                                 rangeFormat = MPI520Ranges.MPI520RCDIaPuls300mARanges;
                                                 break;
                                            case 500:
                                                 rangeFormat = MPI520Ranges.MPI520RCDIaPuls500mARanges;
                                                 break;
                                         }
                                        break;
                                    case RCDShapeType.DC:
                                        switch (Idn)
                                        {
                                            case 10:
                                                rangeFormat = MPI520Ranges.MPI520RCDIaDC10mARanges;
                                                break;
                                            case 30:
                                                rangeFormat = MPI520Ranges.MPI520RCDIaDC30mARanges;
                                                break;
                                            case 100:
                                                rangeFormat = MPI520Ranges.MPI520RCDIaDC100mARanges;
                                                break;
                                            case 300:
                                                rangeFormat = MPI520Ranges.MPI520RCDIaDC300mARanges;
                                                break;
                                        }
                                        break;
                                }
                                rf = ResultFormater.Format(rangeFormat, result);
                                rcdResultSet.AddNumericResult(new NumericResult(shapeResult.Name, result, "A", rf, (int)shapeResult.ID));
                            }
                        }
                        
                        // Each non-null shape entry yields exactly one ResultsSet holding one
                        // numeric result.
                        resultList.Add(rcdResultSet);
                    }
                }

            }

            return resultList.ToArray();
        }
        #endregion

        #region ConvertREResults

        /// <summary>
        /// Decodes one 32-byte earth-resistance or soil-resistivity record into a single
        /// ResultsSet. A 32-bit settings word holds the mode, units, test voltage and frequency,
        /// flags, two byte-sized probe values, and the limit and verdict. Seven measured values
        /// follow it.
        /// </summary>
        protected static ResultsSet ConvertREResults(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);

            uint timeStamp = br.ReadUInt32();
            // The sections are chained in stored order. Moving one would shift every section after
            // it.
            BitVector32 wordValue = new BitVector32(BitConverter.ToInt32(br.ReadBytes(4), 0));
            BitVector32.Section modeSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(3));
            BitVector32.Section distanceUnitSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(1), modeSection);
            BitVector32.Section resistivityUnitSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(1), distanceUnitSection);
            BitVector32.Section measurementVoltageSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(1), resistivityUnitSection);
            BitVector32.Section measurementFrequenceSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(3), measurementVoltageSection);
            BitVector32.Section noiseFlagSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(1), measurementFrequenceSection);
            BitVector32.Section fuseFlagSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(1), noiseFlagSection);
            BitVector32.Section probeFlagSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(8), fuseFlagSection);
            BitVector32.Section probeFlatFlagSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(8), probeFlagSection);
            BitVector32.Section limitFlagSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(1), probeFlatFlagSection);
            BitVector32.Section verdictFlagSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(2), limitFlagSection);
            REMode reMode = (REMode) (wordValue[modeSection]);
            REDistanceUnit reDistanceUnit = (REDistanceUnit) (wordValue[distanceUnitSection]);
            REResistivityUnit reResistivityUnit = (REResistivityUnit) (wordValue[resistivityUnitSection]);
            REMeasurementVoltage reMeasurementVoltage = (REMeasurementVoltage) (wordValue[measurementVoltageSection]);
            REMeasurementFrequency reMeasurementFrequency = (REMeasurementFrequency) (wordValue[measurementFrequenceSection]);
            bool noiseOrInterferenceDetectedFlag = (wordValue[noiseFlagSection] > 0);
            bool OverloadFlag = (wordValue[fuseFlagSection] > 0);
            byte probeIdentyfikatorValue = (byte) (wordValue[probeFlagSection]);
            byte probeIdentyfikatorFlat = (byte) (wordValue[probeFlatFlagSection]);
            bool limitFlag = (wordValue[limitFlagSection] > 0);
            Verdict verdictFlag = (Verdict) (wordValue[verdictFlagSection]);

            Single RE = br.ReadSingle();
            // The two auxiliary electrode resistances are stored as 16-bit integers and widened to
            // float.
            Single rh = br.ReadUInt16();
            Single rs = br.ReadUInt16();
            Single up = br.ReadSingle();
            Single un = br.ReadSingle();
            Single fn = br.ReadSingle();
            Single il = br.ReadSingle();

            ResultsSet rs1 = null;

            // All four earth-resistance modes share the "RE" header; RESISTIVITY uses "ρ".
            switch (reMode)
            {
                case REMode.RE_3P_CLAMPS:
                case REMode.RE_3P:
                case REMode.RE_4P:
                case REMode.RE_DOUBLE_CLAMPS:
                    rs1 = new ResultsSet(new TextWithSubscripts("R", "E"));
                    break;
                case REMode.RESISTIVITY:
                    rs1 = new ResultsSet(new TextWithSubscripts("ρ"));
                    break;
            }

            rs1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("NOISE!"), noiseOrInterferenceDetectedFlag ? "YES" : "NO", "YES", "NO", null, 23067));
            rs1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("LIMIT!"), OverloadFlag ? "YES" : "NO", "YES", "NO", null, 23068));


            ResultID resid=ResultID.EMPTY;
            NumericResultFormat rf1 = null;
            NumericResultFormat rf2 = null;

            // In resistivity mode "up" is the resistivity and RE is reported as RA, both in Ωm or
            // Ωft depending on the unit bit.
            if (reMode == REMode.RESISTIVITY)
            {
                string unit1 = null;
                string unit2 = null;

                if (reResistivityUnit == REResistivityUnit.OHMOMETERS)
                {
                    rf1 = ResultFormater.Format(MPI530Ranges.MPI530RoMetersRanges, up);
                    rf2 = ResultFormater.Format(MPI530Ranges.MPI530RoMetersRanges, RE);
                    unit1 = "Ωm";
                }
                else
                {
                    rf1 = ResultFormater.Format(MPI530Ranges.MPI530RoFeetRanges, up);
                    rf2 = ResultFormater.Format(MPI530Ranges.MPI530RoFeetRanges, RE);
                    unit1 = "Ωft";
                }

                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("ρ"), up, unit1, rf1, 23057));
                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("R","A"), RE, unit1, rf2.Value, rf2.Unit, rf2.Multiplicity, 23073));


                // The second byte-sized probe value is reported here as electrode distance "l", in
                // metres or feet by the distance-unit bit.
                if (reDistanceUnit == REDistanceUnit.METERS)
                {
                    rf1 = ResultFormater.Format(MPI530Ranges.MPI530ElectrodeDistanceMetersRanges, probeIdentyfikatorFlat);
                    unit2 = "m";
                }
                else
                {
                    rf1 = ResultFormater.Format(MPI530Ranges.MPI530ElectrodeDistanceFeetRanges, probeIdentyfikatorFlat);
                    unit2 = "ft";
                }

                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("l"), probeIdentyfikatorFlat, unit2, rf1, 23058));
            }
            else
            {
                // Each earth mode has its own result ID for the main value. The three- and
                // four-pole modes share one range table, and double clamps use another.
                switch (reMode)
                {
                    case REMode.RE_3P_CLAMPS:
                        rf1 = ResultFormater.Format(MPI530Ranges.MPI530Re3p3pClamps4pRanges, up);
                        rf2 = ResultFormater.Format(MPI530Ranges.MPI530Re3p3pClamps4pRanges, RE);
                        resid = ResultID.MPI530_RE_3P_CLAMPS_RE;
                    break;
                    case REMode.RE_3P:
                        rf1 = ResultFormater.Format(MPI530Ranges.MPI530Re3p3pClamps4pRanges, up);
                        rf2 = ResultFormater.Format(MPI530Ranges.MPI530Re3p3pClamps4pRanges,  RE);
                        resid = ResultID.MPI530_RE_3P_RE;
                        break;
                    case REMode.RE_4P:
                        rf1 = ResultFormater.Format(MPI530Ranges.MPI530Re3p3pClamps4pRanges, up);
                        rf2 = ResultFormater.Format(MPI530Ranges.MPI530Re3p3pClamps4pRanges, RE);
                        resid = ResultID.MPI530_RE_4P_RE;
                        break;
                    case REMode.RE_DOUBLE_CLAMPS:
                        rf1 = ResultFormater.Format(MPI530Ranges.MPI530DoubleClampsRanges, up);
                        rf2 = ResultFormater.Format(MPI530Ranges.MPI530DoubleClampsRanges,  RE);
                        resid = ResultID.MPI530_RE_DOUBLE_CLAMPS_RE;
                        break;
                }

                

                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("RE"), up, "Ω", rf1, (int)resid));
                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("R","A"), RE, "Ω", rf2.Value, rf2.Unit, rf2.Multiplicity, 23073));
            }

            //NUMERIC RESULTS

            float numericVoltageValue = (reMeasurementVoltage == REMeasurementVoltage.U25V) ? 25.0f : 50.0f;
            // The one-bit voltage setting becomes 25 V when clear and 50 V when set, and is
            // reported as UP.
            rf1 = ResultFormater.Format(MPI530Ranges.MPI530NoiseVoltageRanges, numericVoltageValue);
            rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("U","P"), numericVoltageValue, "V", rf1, 23071));

            // A frequency field holding anything other than the 50 Hz or 60 Hz codes is reported
            // as 0 Hz.
            float numericFrequencyValue = 0.0f;
            switch (reMeasurementFrequency)
            {
                case REMeasurementFrequency.F50HZ:
                    numericFrequencyValue = 50.0f;
                    break;
                case REMeasurementFrequency.F60HZ:
                    numericFrequencyValue = 60.0f;
                    break;
            }

            rf1 = ResultFormater.Format(MPI530Ranges.MPI530NoiseFrequencyRanges, numericFrequencyValue);

            rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("f", "P"), numericFrequencyValue, "Hz", rf1.Value, rf1.Unit, rf1.Multiplicity,
                                                   23072));

            // Double-clamp records omit δ, RH, RS, UN and fN. δ is the first probe byte shown as a
            // whole percentage.
            if (reMode != REMode.RE_DOUBLE_CLAMPS)
            {
                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("δ"), probeIdentyfikatorValue, "%", probeIdentyfikatorValue.ToString(), "%", 1.0f,
                                                       23066));


                rf1 = ResultFormater.Format(MPI530Ranges.MPI530RHRSRanges, rh);
                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("R","H"), rh, "Ω", rf1, 23064));


                rf1 = ResultFormater.Format(MPI530Ranges.MPI530RHRSRanges, rs);
                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("R","S"), rs, "Ω", rf1, 23065));

                rf1 = ResultFormater.Format(MPI530Ranges.MPI530NoiseVoltageRanges,un);
                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("U","N"), un, "V", rf1, 23069));


                rf1 = ResultFormater.Format(MPI530Ranges.MPI530NoiseFrequencyRanges,fn);
                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("f","N"), fn, "Hz",rf1, 23070));
                
            }


            // Only the two clamp modes report the clamp current IL.
            if (reMode == REMode.RE_DOUBLE_CLAMPS || reMode == REMode.RE_3P_CLAMPS)
            {
                rf1 = ResultFormater.Format(MPI530Ranges.MPI530IlRanges,il);
                rs1.AddNumericResult(new NumericResult(new TextWithSubscripts("I","L"), il, "A", rf1, 23063));
            }


            string limitFlagS = limitFlag ? "YES" : "NO";
            // The verdict is shown only when the limit flag is set; otherwise "---" is stored.
            string verdictFlagS = limitFlag ? (verdictFlag == Verdict.GOOD ? "GOOD" : "BAD") : "---";
            rs1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Limit",""), limitFlagS, "YES", "NO", "", 23074));
            rs1.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Verdict", ""), verdictFlagS, "GOOD", "BAD", "---", 23075));
			
			rs1.AddTimeResult(new TimeResult(new TextWithSubscripts("time stamp"), timeStamp, ResultID.MPI530_RE_MEASUREMENT_TIME_STAMP));

            return rs1;
        }

        #endregion

        #region ConvertRISOResults

        /// <summary>
        /// Decodes one 95-byte insulation record. The stored cable layout decides which of the ten
        /// measured pairs are reported. Each reported pair becomes a ResultsSet, built by
        /// GenerateRISOResults with a range table chosen from the test voltage.
        /// </summary>
        protected static ResultsSet[] ConvertRISOResults(byte[] data)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);

            var timeStamp = br.ReadUInt32();
            // The two-byte word holds the cable layout in its first section and the test voltage
            // in volts in the next.
            var word = new BitVector32(BitConverter.ToInt16(br.ReadBytes(2), 0));
            var wiresSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(3));
            var unSection = BitVector32.CreateSection(Bits.BitsMaxShortValue(13), wiresSection);

            var wires = (RisoWiresMPI530)word[wiresSection];
            // Un is used both to pick the range table and as the displayed test voltage.
            float Un = word[unSection];
            
            var byteWord = br.ReadBytes(5);
            var one = new BitArray(byteWord);

            // In the 40 flag bits, bits 0–29 belong to the pairs (three per pair), bit 30 is the
            // overload flag and bits 31–32 form the verdict.
            var isOverLoadDetected = one[30];
            // Bit 31 is the low verdict bit and bit 32 the high one. Only bit 31 set gives 1
            // (GOOD), and only bit 32 set gives 2 (BAD).
            var verdict = (Verdict)((one[31] ? 1 : 0) * 1 + (one[32] ? 1 : 0) * 2);//  2*X1 + X0 Tab.6
            
            var ra = br.ReadSingle();    
            
            var pairs = new RisoWiresPairMPI530[10];
            var index = 0;
            // Each pair is a resistance float and a voltage float plus its three flag bits. Pair 0
            // uses bits 0–2 and pair 9 uses bits 27–29.
            for (int i = 0;  i < pairs.Length; i++) {

                var risoMohm = br.ReadSingle();
                var uIso = br.ReadSingle();
                pairs[i] = new RisoWiresPairMPI530(risoMohm, uIso, one[index], one[index+1], one[index+2]);
                index += 3; //3*X3 + 3*X2 + 3*X1
            }

            RisoCable2WiresMPI530 cable2wires=null;
            RisoCableUnishukoMPI530 unishukoCable=null;
            RisoCableUnishuko_LN_PE_MPI530 unishuko_LN_PE = null;
            RisoCableISO3WiresMPI530  isoCable3Wires=null;
            RisoCableISO4WiresMPI530 isoCable4Wires=null;
            RisoCableISO5WiresMPI530 isoCable5Wires=null;

            string overFlowMessage;
            // The range table and overflow text depend only on Un, so they are computed once for
            // every pair.
            var ranges = GetRisoRanges(Un, out overFlowMessage);
            ResultsSet[] resultsSets = null;
            // A layout value outside these seven cases leaves resultsSets null, and that null is
            // returned.
            switch (wires)
            {
                case RisoWiresMPI530.WIRE_2WIRE:
                    cable2wires = new RisoCable2WiresMPI530(new[] { pairs[0] });

                    resultsSets =
                        GenerateRISOResults(new[] {cable2wires.Pair}, wires, ranges, overFlowMessage, Un, ra,
                                            isOverLoadDetected,
                                            verdict, timeStamp);
                    break;
                case RisoWiresMPI530.UNISHUKO_L_PE_N:
                    // Both UNISHUKO orders read the same three stored pairs and pass them as N-PE,
                    // L-PE, L-N. They differ only in the cable name added later.
                    unishukoCable = new RisoCableUnishukoMPI530(new[] { pairs[(int)WireIndexUnishuko.RNPE], pairs[(int)WireIndexUnishuko.RLPE], pairs[(int)WireIndexUnishuko.RLN] }, ResultID.MPI530_UNISHUKO_NPE_RISO);
                    resultsSets = GenerateRISOResults(new[] { unishukoCable.L_N, unishukoCable.L_PE,unishukoCable.N_PE}, wires, ranges, overFlowMessage, Un, ra,
                                            isOverLoadDetected,
                                            verdict, timeStamp);
                    break;
                
                case RisoWiresMPI530.UNISHUKO_N_PE_L:
                    unishukoCable = new RisoCableUnishukoMPI530(new[] { pairs[(int)WireIndexUnishuko.RNPE], pairs[(int)WireIndexUnishuko.RLPE], pairs[(int)WireIndexUnishuko.RLN] }, ResultID.MPI530_UNISHUKO_NPE_RISO);
                    resultsSets = GenerateRISOResults(new[] { unishukoCable.L_N, unishukoCable.L_PE,unishukoCable.N_PE}, wires, ranges, overFlowMessage, Un, ra,
                                            isOverLoadDetected,
                                            verdict, timeStamp);
                    break;
                
                case RisoWiresMPI530.UNISHUKO_LN_PE:
                    // The single LN-PE measurement is stored in the first pair.
                    unishuko_LN_PE = new RisoCableUnishuko_LN_PE_MPI530(pairs[(int)WireIndexUnishuko_LN_PE.RLN_PE]);
                    resultsSets = GenerateRISOResults(new RisoWiresPairMPI530[] {unishuko_LN_PE.LN_PE}, wires, ranges, overFlowMessage, Un, ra,
                                            isOverLoadDetected,
                                            verdict, timeStamp);
                    break;
                
                case RisoWiresMPI530.ISO1000_3WIRE:
                    // Three-wire AUTO-ISO uses the N-PE, L1-PE and L1-N pairs.
                    isoCable3Wires = new RisoCableISO3WiresMPI530(new[] { pairs[(int)WireIndexAutoISO.RNPE], pairs[(int)WireIndexAutoISO.RL1PE], pairs[(int)WireIndexAutoISO.RL1N] });
                    resultsSets = GenerateRISOResults(new[] { isoCable3Wires.L1_N, isoCable3Wires.L1_PE, isoCable3Wires.N_PE }, wires, ranges, overFlowMessage, Un, ra,
                                            isOverLoadDetected,
                                            verdict, timeStamp);
                    break;
                
                case RisoWiresMPI530.ISO1000_4WIRE:
                    // Four-wire AUTO-ISO uses the six pairs that do not involve PE.
                    isoCable4Wires = new RisoCableISO4WiresMPI530(new[] { pairs[(int)WireIndexAutoISO.RL1N], pairs[(int)WireIndexAutoISO.RL2N], pairs[(int)WireIndexAutoISO.RL3N], pairs[(int)WireIndexAutoISO.RL1L2], pairs[(int)WireIndexAutoISO.RL1L3], pairs[(int)WireIndexAutoISO.RL2L3] });
                    resultsSets = GenerateRISOResults(new[] { isoCable4Wires.L1_L2, isoCable4Wires.L1_L3, isoCable4Wires.L1_N, isoCable4Wires.L2_L3, isoCable4Wires.L2_N, isoCable4Wires.L3_N  }, wires, ranges, overFlowMessage, Un, ra,
                                            isOverLoadDetected,
                                            verdict, timeStamp);
                    break;
                
                case RisoWiresMPI530.ISO1000_5WIRE:
                    // Five-wire AUTO-ISO passes all ten stored pairs to the cable object and
                    // reports all ten pairs.
                    isoCable5Wires = new RisoCableISO5WiresMPI530(new[] { pairs[(int)WireIndexAutoISO.RNPE], pairs[(int)WireIndexAutoISO.RL1PE], pairs[(int)WireIndexAutoISO.RL1N], pairs[(int)WireIndexAutoISO.RL2N], pairs[(int)WireIndexAutoISO.RL3N], pairs[(int)WireIndexAutoISO.RL1L2], pairs[(int)WireIndexAutoISO.RL1L3], pairs[(int)WireIndexAutoISO.RL2L3], pairs[(int)WireIndexAutoISO.RL2PE], pairs[(int)WireIndexAutoISO.RL3PE] });
                    resultsSets = GenerateRISOResults(new[] { isoCable5Wires.L1_L2, isoCable5Wires.L1_L3, isoCable5Wires.L1_N, isoCable5Wires.L1_PE, isoCable5Wires.L2_L3, isoCable5Wires.L2_N, isoCable5Wires.L2_PE, isoCable5Wires.L3_N, isoCable5Wires.L3_PE, isoCable5Wires.N_PE}, wires, ranges, overFlowMessage, Un, ra,
                                            isOverLoadDetected,
                                            verdict, timeStamp);
                    break;
            }

            return resultsSets;
        }

        /// <summary>
        /// Selects the resistance range table and the text shown on overflow for a test voltage.
        /// Only exact values of 50, 100, 250, 500 and 1000 V match; any other voltage returns null
        /// with an empty message.
        /// </summary>
        protected static NumericResultRangeFormat[] GetRisoRanges(float Un, out string overFlowMessage)
        {
            NumericResultRangeFormat[] rts = null;
            overFlowMessage = string.Empty;
            if (Un == 50.0f)
            {
                rts = MPI520Ranges.MPI520Riso50VRanges;
                overFlowMessage = "> 250MΩ";
            }
            else if (Un == 100.0f)
            {
                rts = MPI520Ranges.MPI520Riso100VRanges;
                overFlowMessage = "> 500MΩ";
            }
            else if (Un == 250.0f)
            {
                rts = MPI520Ranges.MPI520Riso250VRanges;
                overFlowMessage = "> 1000MΩ";
            }
            else if (Un == 500.0f)
            {
                rts = MPI520Ranges.MPI520Riso500VRanges;
                overFlowMessage = "> 1999MΩ";
            }
            else if (Un == 1000.0f)
            {
                rts = MPI530Ranges.MPI530Riso1000VRanges;
                overFlowMessage = "> 10GΩ";
            }
            else
            {
                rts = null;
            }

            return rts;
        }

        /// <summary>
        /// Builds one ResultsSet per pair, in the order given. Each set holds the pair's flags,
        /// resistance, measured and nominal voltage, the record-wide limit, verdict and RA, and the
        /// time stamp when one is present. Per-pair IDs are offsets from pair.BaseID. Shared IDs
        /// come from the cable family.
        /// </summary>
        protected static ResultsSet[] GenerateRISOResults(RisoWiresPairMPI530[] pairs, RisoWiresMPI530 cable, NumericResultRangeFormat[] ranges, string ROverflowMsg, float Up, float RA, bool limitFlag, Verdict verdictFlag,
                                               uint timeStamp)
        {
            var result = new List<ResultsSet>();

            string cableName = "";
            // The cable name is text only; a layout outside these cases leaves it empty.
            switch (cable)
            {
                case RisoWiresMPI530.WIRE_2WIRE:
                    cableName = "2-wire";
                    break;
                case RisoWiresMPI530.UNISHUKO_L_PE_N:
                    cableName = "UNISHUKO L-PE-N";
                    break;
                case RisoWiresMPI530.UNISHUKO_N_PE_L:
                    cableName = "UNISHUKO N-PE-L";
                    break;
                case RisoWiresMPI530.UNISHUKO_LN_PE:
                    cableName = "UNISHUKO LN-PE";
                    break;
                case RisoWiresMPI530.ISO1000_3WIRE:
                    cableName = "3-wire AUTO-ISO®";
                    break;
                case RisoWiresMPI530.ISO1000_4WIRE:
                    cableName = "4-wire AUTO-ISO®";
                    break;
                case RisoWiresMPI530.ISO1000_5WIRE:
                    cableName = "5-wire AUTO-ISO®";
                    break;
            }

            foreach (var pair in pairs)
            {
                var resultPair = new ResultsSet(pair.PairFullName);
                // Per-pair IDs follow a fixed offset scheme from BaseID: +0 resistance, +1 UISO,
                // +2 Un, +3 current limit, +4 noise, +5 noise type, +6 cable name.
                resultPair.AddLogicalResult(new LogicalResult(new TextWithSubscripts("LIMIT I!"), pair.Limit == LimitMPI52X.DETECTED ? "YES" : "NO", "YES", "NO", null, (int)pair.BaseID + 3));
                resultPair.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Noise"), pair.Noise == NoiseMPI52X.DETECTED ? "YES" : "NO", "YES", "NO", null, (int)pair.BaseID + 4));

                if (pair.NoiseType != null)
                {
                    resultPair.AddLogicalResult(new LogicalResult(new TextWithSubscripts("AC/DC"), ((NoiseVoltageTypeMPI52X)pair.NoiseType == NoiseVoltageTypeMPI52X.DC) ? "DC" : "AC", null, null, null, (int)pair.BaseID + 5));
                }

                // Two-wire measurements carry no cable row.
                if (cable != RisoWiresMPI530.WIRE_2WIRE)
                {
                    resultPair.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Cable"), cableName, null, null, null, (int)pair.BaseID + 6));
                }

                // When the formatter reports "OFL" for the resistance, its text is replaced by the
                // voltage-specific overflow message. At 500 V this becomes "> 1999MΩ".
                var rf = ResultFormater.Format(ranges, pair.Riso);

                if (rf.Value == "OFL")
                { // overload
                    rf.Value = ROverflowMsg;
                }

                resultPair.AddNumericResult(new NumericResult(pair.PairName, pair.Riso, "Ω", rf.Value, rf.Unit, rf.Multiplicity, (int)pair.BaseID));

                rf = ResultFormater.Format(MPI520Ranges.MPI520RisoUisoRanges, pair.Uiso);
                resultPair.AddNumericResult(new NumericResult(new TextWithSubscripts("U", "ISO"), pair.Uiso, "V", rf.Value, rf.Unit, rf.Multiplicity, (int)pair.BaseID + 1));

                resultPair.AddNumericResult(new NumericResult(new TextWithSubscripts("U", "n"), Up, "V", Up.ToString("#0"), "V", 1.0f, (int)pair.BaseID + 2));

                var RARES = ResultID.EMPTY;
                var timeResultId = ResultID.EMPTY;
                var LIMITSID = ResultID.EMPTY;
                var VERDICTSID = ResultID.EMPTY;

                // The limit, verdict, RA and time-stamp IDs are the same for every pair of one
                // cable family, so each set repeats the record-wide values under those shared IDs.
                switch (cable)
                {
                    case RisoWiresMPI530.WIRE_2WIRE:
                        timeResultId = ResultID.MPI530_RISO_MEASUREMENT_TIME_STAMP;
                        RARES = ResultID.MPI530_RISO_RA;
                        LIMITSID = ResultID.MPI530_RISO_LIMIT;
                        VERDICTSID = ResultID.MPI530_RISO_VERDICT;
                        break;
                    case RisoWiresMPI530.UNISHUKO_L_PE_N:
                    case RisoWiresMPI530.UNISHUKO_N_PE_L:
                    case RisoWiresMPI530.UNISHUKO_LN_PE:
                        timeResultId = ResultID.MPI530_UNISHUKO_MEASUREMENT_TIME_STAMP;
                        RARES = ResultID.MPI530_UNISHUKO_RA;
                        LIMITSID = ResultID.MPI530_UNISHUKO_LIMIT;
                        VERDICTSID = ResultID.MPI530_UNISHUKO_VERDICT;
                        break;
                    case RisoWiresMPI530.ISO1000_3WIRE:
                    case RisoWiresMPI530.ISO1000_4WIRE:
                    case RisoWiresMPI530.ISO1000_5WIRE:
                        timeResultId = ResultID.MPI530_AUTOISO_MEASUREMENT_TIME_STAMP;
                        RARES = ResultID.MPI530_AUTOISO_RA;
                        LIMITSID = ResultID.MPI530_AUTOISO_LIMIT;
                        VERDICTSID = ResultID.MPI530_AUTOISO_VERDICT;
                        break;
                }

                
                string limitFlagS = limitFlag ? "YES" : "NO";
                // The verdict is shown only when the limit flag is set; otherwise "---" is stored.
                string verdictFlagS = limitFlag ? (verdictFlag == Verdict.GOOD ? "GOOD" : "BAD") : "---";

                resultPair.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Limit", ""), limitFlagS, "YES", "NO", "", (int)LIMITSID));
                resultPair.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Verdict", ""), verdictFlagS, "GOOD", "BAD", "---", (int)VERDICTSID));
                // RA is formatted with the same insulation range table as the pair resistance.
                rf = ResultFormater.Format(ranges, RA);
                resultPair.AddNumericResult(new NumericResult(new TextWithSubscripts("R", "A"), RA, "Ω", rf.Value, rf.Unit, rf.Multiplicity, (int)RARES));

                // A zero time stamp is treated as absent.
                if (timeStamp > 0)
                {
                    resultPair.AddTimeResult(new TimeResult(new TextWithSubscripts("time stamp"), timeStamp, timeResultId));
                }

                result.Add(resultPair);
            }
           
            return result.ToArray();
        }

        #endregion

        #region ConvertRCONTResults

        /// <summary>
        /// Decodes one 21-byte continuity record: time stamp, one flag byte and four resistances,
        /// RA, R, RF and RR in that order. Flag byte bit 0 is the noise flag, bit 1 the limit flag
        /// and bits 2–3 the verdict.
        /// </summary>
        protected static ResultsSet ConvertRCONTResults(byte[] data)
        {
            ResultsSet result = new ResultsSet();
            result.Name = new TextWithSubscripts("R","CONT");
            var ms = new MemoryStream(data);
            var br = new BinaryReader(ms);
            var timeStampSecs = br.ReadUInt32();
            result.AddTimeResult(new TimeResult(timeStampSecs, ResultID.MPI530_RCONT_MEASUREMENT_TIME_STAMP));

            var byteFlags = br.ReadByte();
            var voltageFlag = (byteFlags&1)>0;
            var limitFlag = (byteFlags & 2) > 0;
            // Masking with 12 and dividing by 4 moves bits 2–3 down. A flag byte of 6 gives 4/4 =
            // 1, GOOD, with the limit flag set.
            var verdict = (Verdict) ((byteFlags&12)/4);
            string voltageFlagS = voltageFlag ? "YES" : "NO";
            result.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Noise", ""), voltageFlagS, "YES", "NO", "", 23246));

            string limitFlagS = limitFlag ? "YES" : "NO";
            string verdictS = limitFlag ? (verdict == Verdict.GOOD ? "GOOD" : "BAD") : "---";
            result.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Limit", ""), limitFlagS, "YES", "NO", "", 23248));
            result.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Verdict",""), verdictS, "GOOD", "BAD", "---", 23249));

            // The four floats must be read in this order; each uses the same continuity range
            // table.
            var value = br.ReadSingle();
            var rf = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, value);
            result.AddNumericResult(new NumericResult(new TextWithSubscripts("R","A"), value, "Ω", rf.Value, rf.Unit, rf.Multiplicity, 23247));

            value = br.ReadSingle();
            rf = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, value);
            result.AddNumericResult(new NumericResult(new TextWithSubscripts("R"), value, "Ω", rf.Value, rf.Unit, rf.Multiplicity, 23243));

            value = br.ReadSingle();
            rf = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, value);
            result.AddNumericResult(new NumericResult(new TextWithSubscripts("R","F"), value, "Ω", rf.Value, rf.Unit, rf.Multiplicity, 23244));

            value = br.ReadSingle();
            rf = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, value);
            result.AddNumericResult(new NumericResult(new TextWithSubscripts("R","R"), value, "Ω", rf.Value, rf.Unit, rf.Multiplicity, 23245));

            br.Close();
            return result;
        }

        #endregion

        #region ConvertLXResults

        /// <summary>
        /// Decodes one 13-byte illuminance record: time stamp, one flag byte and two lux values.
        /// Flag byte bit 0 is the limit flag and bits 1–2 the verdict.
        /// </summary>
        protected static ResultsSet ConvertLXResults(byte[] data)
        {
            ResultsSet result = new ResultsSet();
            result.Name = new TextWithSubscripts("LUX");
            var ms = new MemoryStream(data);
            var br = new BinaryReader(ms);
            var timeStampSecs = br.ReadUInt32();
            result.AddTimeResult(new TimeResult(timeStampSecs, ResultID.MPI530_LUX_MEASUREMENT_TIME_STAMP));

            var byteFlags = br.ReadByte();
            var limitFlag = (byteFlags & 1) > 0;
            // Masking with 6 and dividing by 2 moves bits 1–2 down. A flag byte of 5 gives 4/2 =
            // 2, BAD, with the limit flag set.
            var verdict = (Verdict)((byteFlags & 6) / 2);
            string limitFlagS = limitFlag ? "YES" : "NO";
            string verdictS = limitFlag ? (verdict == Verdict.GOOD ? "GOOD" : "BAD") : "---";
            result.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Limit", ""), limitFlagS, "YES", "NO", "", 23253));
            result.AddLogicalResult(new LogicalResult(new TextWithSubscripts("Verdict", ""), verdictS, "GOOD", "BAD", "---", 23254));

            // The first float is reported as LA with ID 23252 and the second as LX with ID 23251,
            // both through the lux range table.
            var value = br.ReadSingle();
            var rf = ResultFormater.Format(MPI530Ranges.MPI530LuxRanges, value);
            result.AddNumericResult(new NumericResult(new TextWithSubscripts("L","A"), value, "lx", rf.Value, rf.Unit, rf.Multiplicity, 23252));

            value = br.ReadSingle();
            rf = ResultFormater.Format(MPI530Ranges.MPI530LuxRanges, value);
            result.AddNumericResult(new NumericResult(new TextWithSubscripts("L","X"), value, "lx", rf.Value, rf.Unit, rf.Multiplicity, 23251));

            br.Close();
            return result;
        }

        #endregion
    }
}
