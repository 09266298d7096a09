/*
 * Holds the display range tables for MPI530 logger quantities and decodes one raw binary record
 * into typed fields. Record converts the byte array into a RecordRawStruct and unpacks two packed
 * 16-bit halves of the registration flags into records count, clamps type, nominal voltage,
 * samples distance and mode. It then builds scaled copies of the 40-element and 128-element arrays
 * by multiplying each raw entry by its coefficient. All values are fixed once the constructor
 * returns.
 */
using System;
using System.Collections.Specialized;
using System.Management;
using Telbetor.Common;
using Telbetor.Logging.ResultsXmlModel;

namespace Telbetor.Logging.Fullwypas.MPI530
{
    internal class MPI530Ranges
    {
        /// <summary>
        /// In each table the upper bound of one row equals the lower bound of the next, so the
        /// bands are contiguous; here they split at 299.95 V and the last argument drops from 1 to
        /// 0.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530LoggerVoltageRanges =
        {
            new NumericResultRangeFormat(0.0F, 299.95F, "V", 1.0F, 1),
            new NumericResultRangeFormat(299.95F, 499.5F, "V", 1.0F, 0)
        };

        /// <summary>
        /// The mA rows use a factor of 0.001 and the A rows 1.0; this table stops at 9.995 while
        /// the C3 table continues up to 999.5.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530LoggerI_ClampsC6_Ranges =
        {
            new NumericResultRangeFormat(0.0F, 0.09995F, "mA", 0.001F, 1),
            new NumericResultRangeFormat(0.09995F, 0.9995F, "mA", 0.001F, 0),
            new NumericResultRangeFormat(0.9995F, 9.995F, "A", 1.0F, 2),
        };

        public static NumericResultRangeFormat[] MPI530LoggerI_ClampsC3_Ranges =
        {
            new NumericResultRangeFormat(0.0F, 0.09995F, "mA", 0.001F, 1),
            new NumericResultRangeFormat(0.09995F, 0.9995F, "mA", 0.001F, 0),
            new NumericResultRangeFormat(0.9995F, 9.995F, "A", 1.0F, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "A", 1.0F, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "A", 1.0F, 0)
        };

        /// <summary>
        /// Starts at 0.9995, so values below that have no band in this table; the top row switches
        /// to kA with a factor of 1000.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530LoggerI_ClampsF123_Ranges =
        {
            new NumericResultRangeFormat(0.9995F, 9.995F, "A", 1.0F, 2),
            new NumericResultRangeFormat(9.995F, 99.95F, "A", 1.0F, 1),
            new NumericResultRangeFormat(99.95F, 999.5F, "A", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 2995.0F, "kA", 1000.0F, 2)
        };

        /// <summary>
        /// The P, Q1 and SSN tables share the same bounds, factors and last arguments and differ
        /// only in their unit text.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530LoggerPRanges =
        {
            new NumericResultRangeFormat(0.0F, 999.5F, "W", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 9995.0F, "kW", 1000.0F, 2),
            new NumericResultRangeFormat(9995.0F, 99950.0F, "kW", 1000.0F, 1),
            new NumericResultRangeFormat(99950.0F, 999500.0F, "kW", 1000.0F, 0),
            new NumericResultRangeFormat(999500.0F, 1495000.0F, "MW", 1000000.0F, 2)
        };

        public static NumericResultRangeFormat[] MPI530LoggerQ1Ranges =
        {
            new NumericResultRangeFormat(0.0F, 999.5F, "var", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 9995.0F, "kvar", 1000.0F, 2),
            new NumericResultRangeFormat(9995.0F, 99950.0F, "kvar", 1000.0F, 1),
            new NumericResultRangeFormat(99950.0F, 999500.0F, "kvar", 1000.0F, 0),
            new NumericResultRangeFormat(999500.0F, 1495000.0F, "Mvar", 1000000.0F, 2)
        };

        public static NumericResultRangeFormat[] MPI530LoggerSSNRanges =
        {
            new NumericResultRangeFormat(0.0F, 999.5F, "VA", 1.0F, 0),
            new NumericResultRangeFormat(999.5F, 9995.0F, "kVA", 1000.0F, 2),
            new NumericResultRangeFormat(9995.0F, 99950.0F, "kVA", 1000.0F, 1),
            new NumericResultRangeFormat(99950.0F, 999500.0F, "kVA", 1000.0F, 0),
            new NumericResultRangeFormat(999500.0F, 1495000.0F, "MVA", 1000000.0F, 2)
        };

        /// <summary>
        /// A single band, so every value up to 999.95 uses the same unit and last argument.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530LoggerTHDRanges =
        {
            new NumericResultRangeFormat(0.0F, 999.95F, "%", 1.0F, 1)
        };

        public static NumericResultRangeFormat[] MPI530LoggerFrequencyRanges =
        {
            new NumericResultRangeFormat(0.0F, 65.05F, "Hz", 1.0F, 1)
        };

        /// <summary>
        /// The cos fi and PF tables are identical and use a blank unit text.
        /// </summary>
        public static NumericResultRangeFormat[] MPI530LoggercosfiRanges =
        {
            new NumericResultRangeFormat(0.0F,
                1.005F, " ", 1.0F, 2)
        };

        public static NumericResultRangeFormat[] MPI530LoggerPFRanges =
        {
            new NumericResultRangeFormat(0.0F,
                1.005F, " ", 1.0F, 2)
        };
    }

    internal class Record
    {
        /// <summary>
        /// The numbers match the 2-bit field decoded in the constructor, so every value it can
        /// yield has a name.
        /// </summary>
        public enum ClampsType
        {
            C3 = 0,
            C6 = 1,
            F1 = 2,
            UNKNOWN = 3
        }

        /// <summary>
        /// The mode comes from a 3-bit field, so 6 or 7 would be cast to a Mode with no named
        /// member.
        /// </summary>
        public enum Mode
        {
            UIPQ1SSNfcosφPF = 0,
            Uf = 1,
            I = 2,
            HarmonicsTHD = 3,
            All = 4,
            NOT_SET = 5
        }


        protected int m_RecordsCount;
        protected ClampsType m_ClampsType = ClampsType.UNKNOWN;
        protected float m_NominalVoltage;
        protected int m_SamplesDistance;
        protected Mode m_RegistrationMode = Mode.NOT_SET;

        /// <summary>
        /// Decoded once in the constructor; several properties below read straight from it with no
        /// scaling.
        /// </summary>
        protected RecordRawStruct m_Raw;
        protected ushort m_RecordNumber; //numer rekordu w rejsetracji

        public int RecordsCount
        {
            get { return m_RecordsCount; }
        }

        public ClampsType Clamps
        {
            get { return m_ClampsType; }
        }

        public float NominalVoltage
        {
            get { return m_NominalVoltage; }
        }

        public int SamplesDistance
        {
            get { return m_SamplesDistance; }
        }

        public Mode RegistrationMode
        {
            get { return m_RegistrationMode; }
        }

        public ushort RecordNumber
        {
            get { return m_RecordNumber; }
        }

        public uint RegistrationStart
        {
            get { return m_Raw.resgistrationStart; }
        }

        public uint RegistrationStop
        {
            get { return m_Raw.resgistrationStop; }
        }


        /// <summary>
        /// Filled by the constructor as coefficient-scaled copies of the raw arrays.
        /// </summary>
        public float[] UH1_40;
        public float[] IH1_40;
        public float[] UO1_128;
        public float[] IO1_128;

        public float[] Statistics
        {
            get { return m_Raw.statistics; }
        }

        public float U
        {
            get { return m_Raw.U; }
        }

        public float f
        {
            get { return m_Raw.f; }
        }

        public float I
        {
            get { return m_Raw.I; }
        }

        public float P
        {
            get { return m_Raw.P; }
        }

        public float φ
        {
            get { return m_Raw.φ; }
        }

        public Record(byte[] data, ushort recordNumber)
        {
            // Every later field is derived from this struct, so it must be decoded before the
            // flags are read.
            m_Raw = StructConverter.BytesToStruct<RecordRawStruct>(data);

            m_RecordNumber = recordNumber;

            // Only the low 16 bits are used here: the records count section comes first and the
            // clamps type section is chained after it, and BitVector32 places each chained section
            // just above the previous one.
            BitVector32 regFlags = new BitVector32(Convert.ToInt32(m_Raw.registrationFlags & 0xFFFF));

            BitVector32.Section sectionRecordsCount = BitVector32.CreateSection(Bits.BitsMaxShortValue(14));
            BitVector32.Section sectionClampsType = BitVector32.CreateSection(Bits.BitsMaxShortValue(2),
                sectionRecordsCount);

            // The upper half is shifted down 16 bits and masked so it can be split the same way
            // into nominal voltage, samples distance and mode.
            BitVector32 nomVoltageSampleDistanceMode = new BitVector32(Convert.ToInt32((m_Raw.registrationFlags >> 16) & 0xFFFF));
            BitVector32.Section sectionNominalVoltage =
                BitVector32.CreateSection(Bits.BitsMaxShortValue(9));
            BitVector32.Section sectionSampleDistance = BitVector32.CreateSection(Bits.BitsMaxShortValue(4),
                sectionNominalVoltage);
            BitVector32.Section sectionRegistrationMode = BitVector32.CreateSection(Bits.BitsMaxShortValue(3),
                sectionSampleDistance);

            m_RecordsCount = regFlags[sectionRecordsCount];
            m_ClampsType = (ClampsType) regFlags[sectionClampsType];
            // The section value is an integer, so the nominal voltage is always a whole number.
            m_NominalVoltage = nomVoltageSampleDistanceMode[sectionNominalVoltage];
            m_SamplesDistance = nomVoltageSampleDistanceMode[sectionSampleDistance];
            m_RegistrationMode = (Mode) nomVoltageSampleDistanceMode[sectionRegistrationMode];

            //voltage 40
            UH1_40 = new float[40];
            // Each entry is multiplied by the array's own coefficient, e.g. a coefficient of 0.1
            // and a raw 2300 give 230.
            for (int i = 0; i < 40; i++)
            {
                UH1_40[i] = this.m_Raw.UH_COEF*m_Raw.UH1_40[i];
            }
            //current 40
            IH1_40 = new float[40];
            for (int i = 0; i < 40; i++)
            {
                IH1_40[i] = this.m_Raw.IH_COEF*m_Raw.IH1_40[i];
            }
            //voltage 128
            UO1_128 = new float[128];
            // The 128-element arrays are filled the same way, reading only the first 128 raw
            // entries.
            for (int i = 0; i < 128; i++)
            {
                UO1_128[i] = m_Raw.UO_COEF*m_Raw.UO1_128[i];
            }
            //current 128
            IO1_128 = new float[128];
            for (int i = 0; i < 128; i++)
            {
                IO1_128[i] = m_Raw.IO_COEF*m_Raw.IO1_128[i];
            }
        }
    }
}
