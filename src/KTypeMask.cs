namespace Telbetor
{
    /// <summary>
    /// IΔn and shape/polarity of an MRP-200 RCD test, as the field BitMask16.RCDType holds them:
    /// the IΔn code in bits 0-2, the polarity code in bits 3-5.
    /// </summary>
    internal enum KTypeMask
    {
        /// <summary>
        /// Polarity code per shape: sine 0 (plus) and 1 (minus), pulse 2/3, pulsed DC 4/5, DC 6/7.
        /// The IΔn code runs from 0 = 10 mA to 4 = 500 mA. For example, 0x19 is IΔn code 1 (30 mA)
        /// with polarity code 3 (pulse minus).
        /// </summary>
        Sin10mA = 0x00,
        Sin30mA = 0x01,
        Sin100mA = 0x02,
        Sin300mA = 0x03,
        Sin500mA = 0x04,
        Sin10mAMinus = 0x08,
        Sin30mAMinus = 0x09,
        Sin100mAMinus = 0x0A,
        Sin300mAMinus = 0x0B,
        Sin500mAMinus = 0x0C,

        Puls10mAPlus = 0x10,
        Puls30mAPlus = 0x11,
        Puls100mAPlus = 0x12,
        Puls300mAPlus = 0x13,
        Puls10mAMinus = 0x18,
        Puls30mAMinus = 0x19,
        Puls100mAMinus = 0x1A,
        Puls300mAMinus = 0x1B,

        PulsDC10mAPlus = 0x20,
        PulsDC30mAPlus = 0x21,
        PulsDC100mAPlus = 0x22,
        PulsDC300mAPlus = 0x23,
        PulsDC10mAMinus = 0x28,
        PulsDC30mAMinus = 0x29,
        PulsDC100mAMinus = 0x2A,
        PulsDC300mAMinus = 0x2B,

        DC10mAPlus = 0x30,
        DC30mAPlus = 0x31,
        DC100mAPlus = 0x32,
        DC300mAPlus = 0x33,
        DC10mAMinus = 0x38,
        DC30mAMinus = 0x39,
        DC100mAMinus = 0x3A,
        DC300mAMinus = 0x3B
    }
}
