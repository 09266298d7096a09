/*
 * Decodes one MRP-201 RCD record: a 16-bit flag word at offset 50, the scalar results Ub, Re and
 * Idn, and up to four shape sets (sinus, pulse, pulse DC, DC). The first 48 bytes are a planned
 * table, and a shape set is decoded only if at least one of its planned bytes is 1; otherwise its
 * property stays null. The constructor must extract the flags first, because shape extraction
 * reads AutoMode to tell the deserializer whether auto mode was used.
 */
using System;
using System.Collections.Specialized;

using Telbetor.Memory.Common.RCD;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MRP201.RCD
{
    internal class ResultSetMRP201RCD : ResultSet
    {
        #region MRP201 RCD result offsets

        private const int m_PlannedDataOffset = 0;
        private const int m_PlannedDataSize = 48;

        private const int m_FlagsDataOffset = 50;
        private const int m_UbDataOffset = 52;
        private const int m_ReDataOffset = 56;
        private const int m_IdnDataOffset = 62;
        
        /// <summary>
        /// Shape blocks lie at 64 to 159, 160 to 255, 256 to 351 and 352 to 431, so the record
        /// needs at least 432 bytes or the copy throws.
        /// </summary>
        private const int m_SinusShapeDataOffset = 64;
        private const int m_PulseShapeDataOffset = 160;
        private const int m_PulseDCShapeDataOffset = 256;
        private const int m_DCShapeDataOffset = 352;
        private const int m_ShapeDataSize = 96;
        private const int m_DCShapeDataSize = 80;

        #endregion
        #region Mode flags

        private Overflow m_Overflow;
        private AutoMode m_AutoMode;
        private ULVoltage m_ULVoltage;
        private RCDType m_RCDType;
        /// <summary>
        /// Both stay NOT_SET unless ExtractFlags finds an auto mode.
        /// </summary>
        private RCDKind m_RCDKind = RCDKind.NOT_SET;
        private Verdict m_Verdict = Verdict.NOT_SET;

        #endregion
        #region Results

        private uint m_Idn;
        private float m_Ub;

        private float m_Re;
        
        private RCDShapeSetMRP201 m_SinusShape;
        private RCDShapeSetMRP201 m_PulseShape;
        private RCDShapeSetMRP201 m_PulseDCShape;
        private RCDShapeSetMRP201 m_DCShape;

        #endregion
        #region Construction

        public ResultSetMRP201RCD(byte[] data, int timeStamp, String softwareVersion) : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            // Must precede the shape extraction below, which reads AutoMode.
            ExtractFlags(data, m_FlagsDataOffset);
            m_Ub = BitConverter.ToSingle(data, m_UbDataOffset);

            // Negative values are clamped to 0; NaN fails the comparison and is kept.
            if (m_Ub < 0)
            {
                m_Ub = 0;
            }

            m_Re = BitConverter.ToSingle(data, m_ReDataOffset);

            if (m_Re < 0)
            {
                m_Re = 0;
            }

            // Only 16 bits are read, so Idn ranges from 0 to 65535 despite its uint type.
            m_Idn = BitConverter.ToUInt16(data, m_IdnDataOffset);

            byte[] plannedData = new byte[m_PlannedDataSize];
            Array.Copy(data, 0, plannedData, 0, m_PlannedDataSize);

            m_SinusShape = ExtractRCDShape(plannedData, data, RCDShapeType.SINUS, m_SinusShapeDataOffset, m_ShapeDataSize);
            m_PulseShape = ExtractRCDShape(plannedData, data, RCDShapeType.PULSE, m_PulseShapeDataOffset, m_ShapeDataSize);
            m_PulseDCShape = ExtractRCDShape(plannedData, data, RCDShapeType.PULSE_DC, m_PulseDCShapeDataOffset, m_ShapeDataSize);
            m_DCShape = ExtractRCDShape(plannedData, data, RCDShapeType.DC, m_DCShapeDataOffset, m_DCShapeDataSize);      
        }

        #endregion
        #region Accesible results


        public Overflow Overflow
        {
            get 
            { 
                return m_Overflow; 
            }
        }

        public AutoMode AutoMode
        {
            get 
            { 
                return m_AutoMode; 
            }
        }

        public ULVoltage ULVoltage
        {
            get 
            { 
                return m_ULVoltage; 
            }
        }

        public RCDType RCDType
        {
            get 
            { 
                return m_RCDType; 
            }
        }

        public RCDKind RCDKind
        {
            get
            {
                return m_RCDKind;
            }
        }

        public Verdict Verdict
        {
            get
            {
                return m_Verdict;
            }
        }

        public UInt32 Idn
        {
            get
            {
                return m_Idn;
            }
        }

        public float Ub
        {
            get
            {
                return m_Ub;
            }
        }

        public float Re
        {
            get
            {
                return m_Re;
            }
        }

        public RCDShapeSetMRP201 SinusShape
        {
            get
            {
                return m_SinusShape;
            }
        }

        public RCDShapeSetMRP201 PulseShape
        {
            get
            {
                return m_PulseShape;
            }
        }

        public RCDShapeSetMRP201 PulseDCShape
        {
            get
            {
                return m_PulseDCShape;
            }
        }

        public RCDShapeSetMRP201 DCShape
        {
            get
            {
                return m_DCShape;
            }
        }

        #endregion
        #region Private methods

        /// <summary>
        /// The sections cover the low 10 bits: bit 0 (section1), bits 1 and 2, 3 and 4, 5 and 6, 7
        /// and 8, and bit 9 (section6), since CreateSection(2) needs two bits. For example, the
        /// word 0x0201 gives Overflow 1 and section1 1, but AutoMode 0, so that 1 is never stored
        /// as a Verdict.
        /// </summary>
        private void ExtractFlags(byte[] data, int flagsOffset)
        {
            BitVector32 bitVector = new BitVector32(BitConverter.ToInt16(data, flagsOffset));

            BitVector32.Section section1 = BitVector32.CreateSection(1);
            BitVector32.Section section2 = BitVector32.CreateSection(2, section1);
            BitVector32.Section section3 = BitVector32.CreateSection(2, section2);
            BitVector32.Section section4 = BitVector32.CreateSection(2, section3);
            BitVector32.Section section5 = BitVector32.CreateSection(2, section4);
            BitVector32.Section section6 = BitVector32.CreateSection(1, section5);

            m_Overflow = (Overflow)bitVector[section6];
            m_AutoMode = (AutoMode)bitVector[section5];
            m_ULVoltage = (ULVoltage)bitVector[section4];
            m_RCDType = (RCDType)bitVector[section3];

            // Verdict is read in any non-zero auto mode and RCD kind only in AUTO_FULL; in other
            // modes both keep NOT_SET.
            if (AutoMode != 0)
            {
                if (AutoMode == AutoMode.AUTO_FULL)
                {
                    m_RCDKind = (RCDKind)bitVector[section2];
                }

                m_Verdict = (Verdict)bitVector[section1];
            }
        }

        /// <summary>
        /// Returns null when the shape has no planned entries; otherwise it copies that shape's
        /// block and deserializes it, treating every mode other than MANUAL as auto.
        /// </summary>
        private RCDShapeSetMRP201 ExtractRCDShape(byte[] plannedData, byte[] data, RCDShapeType shapeType, int shapeDataOffset, int shapeDataSize)
        {
            RCDShapeSetMRP201 shapeSet = null;

            bool[] plannedFlags = GetPlannedFlags(shapeType, plannedData);

            if (plannedFlags != null)
            {
                byte[] shapeData = new byte[shapeDataSize];
                Array.Copy(data, shapeDataOffset, shapeData, 0, shapeData.Length);
                shapeSet = RCDShapeSetDeserializer.Deserialize(shapeType, AutoMode != AutoMode.MANUAL, plannedFlags, shapeData);
            }

            return shapeSet;
        }
        
        /// <summary>
        /// Entries in the planned table: sinus 2 to 13, pulse 14 to 25, pulse DC 26 to 37 and DC 38
        /// to 47 (10 entries), so bytes 0 and 1 are never read here. Only a byte equal to 1 counts;
        /// for DC, a 1 at byte 40 sets entry 2. Returns null for a table of the wrong size or one
        /// with no entry set.
        /// </summary>
        private bool[] GetPlannedFlags(RCDShapeType shape, byte[] data)
        {
            if (data.Length != m_PlannedDataSize)
            {
                return null;
            }

            bool[] queried = new bool[shape == RCDShapeType.DC ? 10 : 12];

            int offset = 0;
            switch (shape)
            {
                case RCDShapeType.SINUS:
                    offset = 2;
                    break;
                case RCDShapeType.PULSE:
                    offset = 14;
                    break;
                case RCDShapeType.PULSE_DC:
                    offset = 26;
                    break;
                case RCDShapeType.DC:
                    offset = 38;
                    break;
            }

            bool any = false;

            for (int i = 0; i < queried.Length; i++)
            {
                queried[i] = (data[offset + i] == 1);

                if (queried[i])
                {
                    any = true;
                }
            }

            if (any)
            {
                return queried;
            }
            else
            {
                return null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Shape result that also carries a done flag supplied by its creator.
    /// </summary>
    internal class RCDShapeResultMRP201 : RCDShapeResult
    {
        protected bool m_Done;
       
        public RCDShapeResultMRP201(ResultID id, TextWithSubscripts name, float result, RCDCurrentMultiplier multiplier, bool switchedOff, bool rcdAuto, bool done)
            : base(id, name, result, multiplier, switchedOff, rcdAuto)
        {
            m_Done = done;
        }

        public bool Done
        {
            get
            {
                return m_Done;
            }
        }
    }
}
