/*
 * Decodes the metadata block of one PAT806 memory cell into a test type, a verdict, a time stamp,
 * an optional barcode and two 16-bit test masks. The constructor does all the parsing and throws
 * FetchException on null data, an unknown type code or an invalid date. The properties only read
 * the stored fields. Each test has a one-bit BitVector32 section, and the same sections index both
 * the scheduled mask and the pass mask. For an EMPTY cell only the type is set, so every flag
 * reads false, the verdict stays UNKNOWN and no barcode is reported.
 */
using System;
using System.Collections.Specialized;

using Telbetor.Memory.Common;

namespace Telbetor.Memory.PAT806.CELLMETADATA
{
    class PAT806CellMetadata : ResultSet
    {
      public enum TestType
        {
            EMPTY,
            AUTO,
            IEC,
            SINGLE,
            UNKNOWN
        }

        public enum TestVerdict
        {
            PASS,
            FAIL,
            UNKNOWN
        }

        /// <summary>
        /// Each section is chained to the previous one and takes the next bit: RLN bit 0, RPE 1,
        /// RISO 2, RISO3x 3. An unnamed section then reserves bit 4, so ISUB is bit 5, IPE 6,
        /// IDELTA 7, IT 8, IL 9, IP 10, UR 11, UP 12 and POWER 13.
        /// </summary>
        protected static BitVector32.Section RLNFlag    = BitVector32.CreateSection(1);
        protected static BitVector32.Section RPEFlag    = BitVector32.CreateSection(1, RLNFlag);
        protected static BitVector32.Section RISOFlag   = BitVector32.CreateSection(1, RPEFlag);
        protected static BitVector32.Section RISO3xFlag = BitVector32.CreateSection(1, RISOFlag);
        protected static BitVector32.Section ISUBFlag   = BitVector32.CreateSection(1, BitVector32.CreateSection(1, RISO3xFlag));
        protected static BitVector32.Section IPEFlag    = BitVector32.CreateSection(1, ISUBFlag);
        protected static BitVector32.Section IDELTAFlag = BitVector32.CreateSection(1, IPEFlag);
        protected static BitVector32.Section ITFlag     = BitVector32.CreateSection(1, IDELTAFlag);
        protected static BitVector32.Section ILFlag     = BitVector32.CreateSection(1, ITFlag);
        protected static BitVector32.Section IPFlag     = BitVector32.CreateSection(1, ILFlag);
        protected static BitVector32.Section URFlag     = BitVector32.CreateSection(1, IPFlag);
        protected static BitVector32.Section UPFlag     = BitVector32.CreateSection(1, URFlag);
        protected static BitVector32.Section POWERFlag  = BitVector32.CreateSection(1, UPFlag);
        
        public enum Result
        {
            TESTED,
            NOT_TESTED
        }


        protected byte[] m_Barcode;
        protected bool m_HasBarcode;

        protected TestType m_TestType = TestType.UNKNOWN;
        protected TestVerdict m_TestVerdict = TestVerdict.UNKNOWN;

        /// <summary>
        /// Both masks keep their default all-zero value for an EMPTY cell, because they are only
        /// assigned in the non-empty branch.
        /// </summary>
        protected BitVector32 m_ScheduledFlags;
        protected BitVector32 m_PassFlags;

        /// <summary>
        /// data must hold at least 20 bytes, since indexes up to 19 are read. The base class
        /// receives timeStamp, which is replaced below for non-empty cells.
        /// </summary>
        public PAT806CellMetadata(byte[] data, long timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data != null)
            {
                byte value = data[16];
                // Bits 1 to 3 of byte 16 are shifted to the top of a byte and written in binary.
                // Convert.ToString drops leading zeros, which is why one case has only seven
                // digits. Examples: 0x0E gives 224, "11100000", EMPTY; 0x06 gives 96, "1100000",
                // AUTO; 0x0A gives 160, IEC; 0x0C gives 192, SINGLE. Any other combination throws.
                string bits = Convert.ToString((value & 0x0E) << 4, 2);
                switch (bits)
                {
                    case "11100000":
                        m_TestType = TestType.EMPTY; 
                        break;
                    case "1100000":
                        m_TestType = TestType.AUTO; 
                        break;
                    case "10100000":
                        m_TestType = TestType.IEC; 
                        break;
                    case "11000000":
                        m_TestType = TestType.SINGLE; 
                        break;
                    default:
                        throw new FetchException(ErrorID.INVALIDPARAMETERS);
                }

                if (m_TestType != TestType.EMPTY)
                {
                    try
                    {
                        // Bytes 8 to 13 are the year offset from 1980, then month, day, hour,
                        // minute and second. Out-of-range values such as month 0 or day 32 make
                        // DateTime throw, and that is turned into FetchException.
                        DateTime dateTime = new DateTime(1980 + data[8], data[9], data[10], data[11], data[12], data[13]);
                        m_TimeStamp = ResultsXmlModel.TimeResult.GetSecondsFrom1970(dateTime);
                    }
                    catch (Exception)
                    {
                        throw new FetchException(ErrorID.INVALIDPARAMETERS);
                    }


                    value = data[16];
                    // Bit 0 of byte 16 is the verdict: clear means PASS and set means FAIL. The
                    // type bits decoded above do not affect it.
                    if ((value & 0x01) == 0)
                    {
                        m_TestVerdict = TestVerdict.PASS;
                    }
                    else
                    {
                        m_TestVerdict = TestVerdict.FAIL;
                    }

                    value = data[15];
                    // A clear bit 7 in byte 15 means the first 7 bytes of data are a barcode. The
                    // same bit is also bit 15 of the scheduled mask built below.
                    m_HasBarcode = ((value & 0x80) == 0);
                    if (m_HasBarcode)
                    {
                        m_Barcode = new byte[7];
                        Array.Copy(data, 0, m_Barcode, 0, m_Barcode.Length);

                    }

                    // Both masks are little-endian 16-bit words, taken from bytes 14/15 and 18/19.
                    UInt16 scheduledTests = (UInt16)((data[15] << 8) + data[14]);
                    UInt16 passedTests = (UInt16)((data[19] << 8) + data[18]);

                    // ~ promotes the word to int and inverts it, so a test counts as scheduled
                    // when its raw bit is 0, and bits 16 to 31 all become 1. For example, raw
                    // 0xFFFE becomes 0xFFFF0001, so only RLN reads as scheduled among the named
                    // sections. Pass bits are used as stored, with 1 meaning passed.
                    m_ScheduledFlags = new BitVector32(~scheduledTests);
                    m_PassFlags = new BitVector32((int)passedTests);
                }
            }
            else
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
        }

        public TestType GetTestType()
        {
            return m_TestType;
        }

        public bool IsPass
        {
            get
            {
                // False both for FAIL and for UNKNOWN, which remains the verdict of an EMPTY cell.
                return m_TestVerdict == TestVerdict.PASS;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return m_TestType == TestType.EMPTY;
            }
        }

        //SCHEDULE FLAGS
        public bool IsScheduledRLN
        {
            // Each IsScheduled property returns one bit of the inverted mask; all of them are
            // false for an EMPTY cell.
            get { return m_ScheduledFlags[RLNFlag] == 1; }
        }
 
        public bool IsScheduledRPE
        {
            get { return m_ScheduledFlags[RPEFlag] == 1; }
        }

        public bool IsScheduledRISO
        {
            get { return m_ScheduledFlags[RISOFlag] == 1; }
        }

        public bool IsScheduledRISO3x
        {
            get { return m_ScheduledFlags[RISO3xFlag] == 1; }
        }

        public bool IsScheduledISUB
        {
            get { return m_ScheduledFlags[ISUBFlag] == 1; }
        }

        public bool IsScheduledIPE
        {
            get { return m_ScheduledFlags[IPEFlag] == 1; }
        }
      
        public bool IsScheduledIDELTA
        {
            get { return m_ScheduledFlags[IDELTAFlag] == 1; }
        }

        public bool IsScheduledIT
        {
            get { return m_ScheduledFlags[ITFlag] == 1; }
        }

        public bool IsScheduledIL
        {
            get { return m_ScheduledFlags[ILFlag] == 1; }
        }

        public bool IsScheduledIP
        {
            get { return m_ScheduledFlags[IPFlag] == 1; }
        }
        
        public bool IsScheduledUR
        {
            get { return m_ScheduledFlags[URFlag] == 1; }
        }

        public bool IsScheduledUP
        {
            get { return m_ScheduledFlags[UPFlag] == 1; }
        }

        public bool IsScheduledPOWER
        {
            get { return m_ScheduledFlags[POWERFlag] == 1; }
        }

        //PASS FLAGS
        public bool IsPassRLN
        {
            // Each IsPass property returns one bit of the raw pass word, using the same bit
            // positions as the scheduled flags.
            get { return m_PassFlags[RLNFlag] == 1; }
        }

        public bool IsPassRPE
        {
            get { return m_PassFlags[RPEFlag] == 1; }
        }

        public bool IsPassRISO
        {
            get { return m_PassFlags[RISOFlag] == 1; }
        }

        public bool IsPassRISO3x
        {
            get { return m_PassFlags[RISO3xFlag] == 1; }
        }

        public bool IsPassISUB
        {
            get { return m_PassFlags[ISUBFlag] == 1; }
        }

        public bool IsPassIPE
        {
            get { return m_PassFlags[IPEFlag] == 1; }
        }

        public bool IsPassIDELTA
        {
            get { return m_PassFlags[IDELTAFlag] == 1; }
        }

        public bool IsPassIT
        {
            get { return m_PassFlags[ITFlag] == 1; }
        }

        public bool IsPassIL
        {
            get { return m_PassFlags[ILFlag] == 1; }
        }

        public bool IsPassIP
        {
            get { return m_PassFlags[IPFlag] == 1; }
        }

        public bool IsPassUR
        {
            get { return m_PassFlags[URFlag] == 1; }
        }

        public bool IsPassUP
        {
            get { return m_PassFlags[UPFlag] == 1; }
        }

        public bool IsPassPOWER
        {
            get { return m_PassFlags[POWERFlag] == 1; }
        }

        //BARCODE
        public bool HasBarcode
        {
            get
            {
                return m_HasBarcode;
            }
        }

        /// <summary>
        /// Returns a new copy of the 7 bytes on every call, so callers cannot change the stored
        /// barcode. Returns null when no barcode was flagged.
        /// </summary>
        public byte[] Barcode
        {
            get
            {
                if (HasBarcode)
                {
                    byte[] barcode = new byte[m_Barcode.Length];
                    Array.Copy(m_Barcode, barcode, m_Barcode.Length);
                    return barcode;
                }

                return null;
            }
        }
    }
}
