/*
 * Decodes a 32-byte MRU200 record whose content depends on the measurement type in the low four
 * bits of byte 0. Every field starts as null, and only the fields that belong to the decoded type
 * are filled. Shared slots are reused between types: for example, offset 8 holds Re, Ro or R,
 * offset 12 holds UN, and offset 16 holds FN. The software version can change how the impulse
 * pulse time is read.
 */
namespace Telbetor.Memory.Fullwypas.MRU200
{
    using Telbetor.Memory.Common;
    using System;

    internal class ResultSetMRU200 : ResultSet
    {
        internal enum ResultAutoZero
        {
            OFF,
            ON
        }

        internal enum ResultElectrodeDistanceUnit
        {
            METERS,
            FEET
        }

        internal enum ResultImpactPulseTime
        {
            PULSE_4_US,
            PULSE_8_US,
            PULSE_10_US
        }

        internal enum ResultLimit
        {
            NOT_DETECTED,
            DETECTED
        }

        /// <summary>
        /// VALUE_NOT_USED occupies 0, so real frequencies start at code 1 in the three-bit field.
        /// </summary>
        internal enum ResultMeasurementFrequency
        {
            VALUE_NOT_USED,
            F16_66HZ,
            F50HZ,
            F60HZ,
            F400HZ
        }

        internal enum ResultMeasurementVoltage
        {
            U25V,
            U50V
        }

        internal enum ResultNoise
        {
            NOT_DETECTED,
            DETECTED
        }

        internal enum ResultResistivityUnit
        {
            OHMOMETERS,
            OHMOFEET
        }

        /// <summary>
        /// EMPTY is 15, the largest value the four-bit type field can hold.
        /// </summary>
        internal enum ResultType
        {
            RE_3P_CLAMPS,
            RE_3P,
            RE_4P,
            RE_DOUBLE_CLAMPS,
            RE_IMPACT,
            I,
            RESISTIVITY,
            RCONT,
            EMPTY = 15
        }

        public ResultType? Type;
        public ResultElectrodeDistanceUnit? ElectrodeDistanceUnit;
        public ResultResistivityUnit? ResistivityUnit;
        public ResultAutoZero? AutoZero;
        public ResultMeasurementVoltage? Un;
        public ResultMeasurementFrequency? fn;
        public ResultImpactPulseTime? ImpactPulseTime;
        public ResultNoise? Noise;
        public ResultLimit? Limit;
        public byte? ElectrodeDistance;
        public byte? Delta;
        public ushort? Rs;
        public ushort? Rh;
        public float? Re;
        public float? Ro;
        public float? R;
        public float? UN;
        public float? FN;
        public float? Il;

        /// <summary>
        /// data is not checked for null, so a null array throws when byte 0 is read.
        /// </summary>
        public ResultSetMRU200(byte[] data, int timeStamp, string softwareVersion) : base(timeStamp, softwareVersion)
        {
            this.ElectrodeDistanceUnit = new ResultElectrodeDistanceUnit?();
            this.ResistivityUnit = new ResultResistivityUnit?();
            this.AutoZero = new ResultAutoZero?();
            this.Un = new ResultMeasurementVoltage?();
            this.fn = new ResultMeasurementFrequency?();
            this.ImpactPulseTime = new ResultImpactPulseTime?();
            this.Noise = new ResultNoise?();
            this.Limit = new ResultLimit?();
            this.ElectrodeDistance = new byte?();
            this.Delta = new byte?();
            this.Rs = new ushort?();
            this.Rh = new ushort?();
            this.Re = null;
            this.Ro = null;
            this.R = null;
            this.UN = null;
            this.FN = null;
            this.Il = null;
            // The type is the low nibble of byte 0. A code with no matching member, such as 9, is
            // kept as a plain cast value.
            this.Type = new ResultType?((ResultType) (data[0] & 15));
            // An EMPTY record leaves every field except Type null.
            if (this.Type != ResultType.EMPTY)
            {
                if (this.Type == ResultType.RESISTIVITY)
                {
                    // For RESISTIVITY, bit 6 of byte 0 selects the distance unit and bit 7 the
                    // resistivity unit.
                    this.ElectrodeDistanceUnit = new ResultElectrodeDistanceUnit?((ResultElectrodeDistanceUnit) (((data[0] >> 6) & 1) & 0xff));
                    this.ResistivityUnit = new ResultResistivityUnit?((ResultResistivityUnit) (((data[0] >> 7) & 1) & 0xff));
                    this.ElectrodeDistance = new byte?(data[2]);
                    this.Ro = new float?(BitConverter.ToSingle(data, 8));
                }
                if (this.Type == ResultType.RCONT)
                {
                    // For RCONT, bit 0 of byte 1 is AutoZero and bits 1 to 3 are the frequency
                    // code.
                    this.AutoZero = new ResultAutoZero?((ResultAutoZero) ((data[1] & 1) & 0xff));
                    this.R = new float?(BitConverter.ToSingle(data, 8));
                    this.UN = new float?(BitConverter.ToSingle(data, 12));
                    this.fn = new ResultMeasurementFrequency?((ResultMeasurementFrequency) (((data[1] >> 1) & 7) & 0xff));
                    this.FN = new float?(BitConverter.ToSingle(data, 16));
                }
                // The three- and four-pole types and RESISTIVITY share the voltage flag, UN, fn
                // and FN. RESISTIVITY skips Re because offset 8 already holds its Ro.
                if (((this.Type == ResultType.RE_3P) || (this.Type == ResultType.RE_3P_CLAMPS)) || ((this.Type == ResultType.RE_4P) || (this.Type == ResultType.RESISTIVITY)))
                {
                    this.Un = new ResultMeasurementVoltage?((ResultMeasurementVoltage) ((data[1] & 1) & 0xff));
                    this.UN = new float?(BitConverter.ToSingle(data, 12));
                    if (this.Type != ResultType.RESISTIVITY)
                    {
                        this.Re = new float?(BitConverter.ToSingle(data, 8));
                    }
                    this.fn = new ResultMeasurementFrequency?((ResultMeasurementFrequency) (((data[1] >> 1) & 7) & 0xff));
                    this.FN = new float?(BitConverter.ToSingle(data, 16));
                }
                if (this.Type == ResultType.RE_IMPACT)
                {
                    // Bits 4 to 5 of byte 1 give the pulse time.
                    this.ImpactPulseTime = new ResultImpactPulseTime?((ResultImpactPulseTime) (((data[1] >> 4) & 3) & 0xff));
                    // For a non-empty version string that compares below "2.04" (for example
                    // "1.10"), code 1 is reinterpreted as 10 µs. With a null or empty version, the
                    // raw value is kept.
                    if ((((this.m_SoftwareVersion != null) && (this.m_SoftwareVersion != string.Empty)) && (string.Compare(this.m_SoftwareVersion, "2.04") < 0)) && (this.ImpactPulseTime == ResultImpactPulseTime.PULSE_8_US))
                    {
                        this.ImpactPulseTime = ResultImpactPulseTime.PULSE_10_US;
                    }
                    this.Re = new float?(BitConverter.ToSingle(data, 8));
                    this.UN = new float?(BitConverter.ToSingle(data, 12));
                    this.FN = new float?(BitConverter.ToSingle(data, 16));
                }
                // The noise flag is bit 6 of byte 1 for every non-empty type.
                this.Noise = new ResultNoise?((ResultNoise) (((data[1] >> 6) & 1) & 0xff));
                // Double-clamp records have no limit bit. RCONT has a limit bit but no Delta, Rs
                // or Rh in bytes 3 to 7.
                if (this.Type != ResultType.RE_DOUBLE_CLAMPS)
                {
                    this.Limit = new ResultLimit?((ResultLimit) (((data[1] >> 7) & 1) & 0xff));
                    if (this.Type != ResultType.RCONT)
                    {
                        this.Delta = new byte?(data[3]);
                        this.Rs = new ushort?(BitConverter.ToUInt16(data, 4));
                        this.Rh = new ushort?(BitConverter.ToUInt16(data, 6));
                    }
                }
                // Double-clamp records read Re at offset 8 and the current at offset 20, so the
                // record needs at least 24 bytes.
                if (this.Type == ResultType.RE_DOUBLE_CLAMPS)
                {
                    this.Re = new float?(BitConverter.ToSingle(data, 8));
                    this.Il = new float?(BitConverter.ToSingle(data, 20));
                }
            }
        }
    }
}
