/*
 * Holds one measured pair: the eleven floats of one value group, six status flags from the flag
 * slot the reader picked, and a 16-bit range value.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MIC10k1.Riso
{ 
    partial class RisoWiresPairMIC10k1
    {
        /// <summary>
        /// Floats are stored as read; NaN is kept, and the display code shows it as "---".
        /// </summary>
        public readonly float Riso;
        public readonly float Re;
        public readonly float Rt1iso;
        public readonly float Rt2iso;
        public readonly float Rt3iso;
        public readonly float Iiso;
        public readonly float Ciso;
        public readonly float VTiso;
        public readonly float Tpiso;
        public readonly float UNiso;
        /// <summary>
        /// A value above 0 marks the pair as measured, which feeds the registration fetch count and
        /// decides waveform attachment.
        /// </summary>
        public readonly float TMeasurement;


        public readonly NoiseMIC10k1 Noise;// Flagi....
        public readonly LimitMIC10k1 Limit;
        public readonly NoiseVoltageTypeMIC10k1 NoiseVoltageType;
        public readonly ArchiveReaderRawMEAS.Verdict Verdict;
        public readonly Temperature Temperature;
        public readonly OverflowMIC10k1 Overflow;

        public readonly ushort ResistRange;

        /// <summary>
        /// Parameters follow the reader's ReadSingle order, so positional arguments at the call
        /// site must keep that order.
        /// </summary>
        public RisoWiresPairMIC10k1(float riso, float re, float rt1iso, float rt2iso,
          float rt3iso, float iiso, float ciso, float vTiso, float tpiso, float unIso,
          float TMeasurement, NoiseMIC10k1 noise, LimitMIC10k1 limit, NoiseVoltageTypeMIC10k1 noiseVoltageType,
          ArchiveReaderRawMEAS.Verdict verdict, Temperature temperature, OverflowMIC10k1 overflow, ushort resistRange)
        {
            Riso = riso;
            Re = re;
            Rt1iso = rt1iso;
            Rt2iso = rt2iso;
            Rt3iso = rt3iso;
            Iiso = iiso;
            Ciso = ciso;
            VTiso = vTiso;
            Tpiso = tpiso;
            UNiso = unIso;
            Noise = noise;
            Limit = limit;
            NoiseVoltageType = noiseVoltageType;
            Verdict = verdict;
            this.TMeasurement = TMeasurement;
            Temperature = temperature;
            Overflow = overflow;
            ResistRange = resistRange;
        }
    }
}
