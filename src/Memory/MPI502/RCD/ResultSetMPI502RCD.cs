/*
 * Decodes an MPI-502 RCD test frame into mode, type and voltage flags, the Ub and Re values, the
 * rated current and two shape sets, one for sinus current and one for pulse current. A 16-bit flag
 * word at byte 2 is split into bit fields, and the verdict and shape type are taken only when the
 * mode is nonzero. Twelve 16-byte records each carry a flag pair, and the pairs are packed into
 * one 24-bit vector given to both shape sets. Eight data bytes from each of six records per shape
 * are gathered into a 48-byte buffer. Because the last copy ends at byte 204, the frame must be at
 * least that long.
 */
namespace Telbetor.Memory.MPI502.RCD
{
    using System.Collections;
    using System.Collections.Specialized;
    using Telbetor.Memory.Common;
    using System;

    /// <summary>
    /// Result set of RCD Tester measurements.
    /// </summary>
    internal class ResultSetMPI502RCD : ResultSet
    {
        /// <summary>
        /// Records are 16 bytes apart starting at byte 18. The first six (flags at 18, data from
        /// 20) belong to the sinus shape, and the next six (flags at 114, data from 116) belong to
        /// the pulse shape.
        /// </summary>
        protected const int m_RCDFlagsByteIndex = 18;
        protected const int m_SinusShapeFirstByteIndex = 20;
        protected const int m_PulseShapeFirstByteIndex = 116;

        public Overflow Overflow;
        public AutoMode AutoMode;
        public ULVoltage ULVoltage;
        public RCDType RCDType;
        public uint Idn;
        public float Ub;
        public float Re;
        public RCDShapeSetMPI502 SinusShape;
        public RCDShapeSetMPI502 PulseShape;
        public RCDCurrentShapeType RCDShapeType = RCDCurrentShapeType.NOT_SET;
        public Verdict Verdict = Verdict.NOT_SET;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="ResultSetMPI502RCD"/> class.
        /// </summary>
        /// <param name="data">RCD data frame.</param>
        /// <param name="timeStamp">The time stamp.</param>
        public ResultSetMPI502RCD(byte[] data, int timeStamp, string softwareVersion) : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            // Bit layout from the least significant bit: bit 0 verdict, bits 1-2 shape type, bits
            // 3-4 RCD type, bits 5-6 UL voltage, bits 7-8 auto mode and bit 9 overflow. For
            // example, 0x0180 sets bits 7 and 8, so the auto mode section reads 3.
            BitVector32 flags = new BitVector32(BitConverter.ToInt16(data, 2));
            BitVector32.Section VerdictFlag = BitVector32.CreateSection(1);
            BitVector32.Section CurrentShapeTypeFlag = BitVector32.CreateSection(2, VerdictFlag);
            BitVector32.Section RCDTypeFlag = BitVector32.CreateSection(2, CurrentShapeTypeFlag);
            BitVector32.Section ULVoltageFlag = BitVector32.CreateSection(2, RCDTypeFlag);
            BitVector32.Section AutoModeFlag = BitVector32.CreateSection(2, ULVoltageFlag);
            BitVector32.Section OverflowFlag = BitVector32.CreateSection(1, AutoModeFlag);
            Overflow = (Overflow)flags[OverflowFlag];
            AutoMode = (AutoMode)flags[AutoModeFlag];
            ULVoltage = (ULVoltage)flags[ULVoltageFlag];
            RCDType = (RCDType)flags[RCDTypeFlag];
            // With a zero mode, Verdict and RCDShapeType keep NOT_SET. The shape type is read only
            // when the mode equals AUTO_FULL.
            if(AutoMode != 0)
            {
                if(AutoMode == AutoMode.AUTO_FULL)
                {
                    RCDShapeType = (RCDCurrentShapeType)flags[CurrentShapeTypeFlag];
                }
                Verdict = (Verdict)flags[VerdictFlag];
            }
            // Ub is at bytes 4-7, Re at 8-11 and Idn is an unsigned 16-bit value at 14-15; bytes
            // 12-13 are not read.
            Ub = BitConverter.ToSingle(data, 4);
            Re = BitConverter.ToSingle(data, 8);
            Idn = BitConverter.ToUInt16(data, 14);
            // 24 chained one-bit sections, so section k addresses bit k of rcdFlags.
            BitVector32.Section[] rcdSectionTab = new BitVector32.Section[24];
            rcdSectionTab[0] = BitVector32.CreateSection(1);
            for (int i = 1; i < rcdSectionTab.Length; i++)
            {
                rcdSectionTab[i] = BitVector32.CreateSection(1, rcdSectionTab[i - 1]);
            }
            BitVector32 rcdFlags = new BitVector32();
            // For record i, its flag bit 1 goes to bit 2i and its bit 0 goes to bit 2i+1, so the
            // pair is swapped. For example, flags 0x0001 in record 3 set only bit 7.
            for (int i = 0; i < 12; i++)
            {
                ushort tmpFlags = BitConverter.ToUInt16(data, m_RCDFlagsByteIndex + i * 16);
                BitVector32 flags2 = new BitVector32((int)tmpFlags);
                var s = BitVector32.CreateSection(1);
                var s2 = BitVector32.CreateSection(1, s);
                rcdFlags[rcdSectionTab[i * 2]] = flags2[s2];
                rcdFlags[rcdSectionTab[i * 2 + 1]] = flags2[s];
            }
            // 8 data bytes from each of 6 records make 48 bytes, with row i placed at offset 8i.
            int sets = 8;
            int lenght = sets * 6;
            byte[] data2 = new byte[lenght];
            for (int i = 0; i < 6; i++)
            {
                Array.Copy(data, m_SinusShapeFirstByteIndex + i * 16, data2, i * sets, sets);
            }
            // Both shape sets receive the full vector as a 32-bit BitArray, not only their own
            // half. Bits 0-11 come from the sinus records and bits 12-23 from the pulse records.
            byte[] tmp = BitConverter.GetBytes(rcdFlags.Data);
            BitArray tmpBitArray = new BitArray(tmp);
            SinusShape = new RCDShapeSetMPI502(ResultID.MPI502_RCD_TA05XIDNSINPLUS,
                data2,
                tmpBitArray,
                AutoMode != AutoMode.MANUAL);
            // A fresh buffer is used so the sinus set's array is not overwritten if that set kept
            // the reference.
            data2 = new byte[lenght];
            for (int i = 0; i < 6; i++)
            {
                Array.Copy(data, m_PulseShapeFirstByteIndex + i * 16, data2, i * sets, sets);
            }
            PulseShape = new RCDShapeSetMPI502(ResultID.MPI502_RCD_TA05XIDNPULSPLUS,
                data2,
                new BitArray(BitConverter.GetBytes(rcdFlags.Data)),
                AutoMode != AutoMode.MANUAL);
        }
    }
}
