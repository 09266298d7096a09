/*
 * Holds one conductor pair's MIC10k1 reading: eleven float values plus noise, limit, verdict,
 * temperature, noise voltage type, overflow and a ushort time. All are public fields that the
 * constructor fills one to one from its arguments.
 */
namespace Telbetor.Memory.Fullwypas.MIC10k1.Riso
{
    class RisoWiresPairMIC10k1 : Common.Riso.RisoWiresPair
    {
        public float Riso;
        public float Uiso;
        public float Rt1iso;
        public float Rt2iso;
        public float Rt3iso;
        public float Iiso;
        public float Ciso;
        public float Liso;
        public float Tiso;
        public float Tpiso;
        public float UNiso;
        public NoiseMIC10k1 Noise;
        public LimitMIC10k1 Limit;
        public ArchiveReaderRawMEAS.Verdict Verdict;
        public Temperature Temperature;
        public NoiseVoltageTypeMIC10k1 NoiseVoltageType;
        public OverflowMIC10k1 Overflow;
        /// <summary>
        /// A ushort, so it ranges from 0 to 65535.
        /// </summary>
        public ushort TMeasurement;

        /// <summary>
        /// Argument order differs from field order: voltageType comes before verdict, so callers
        /// must follow the parameter list, not the field list. The argument cios is stored in Ciso.
        /// </summary>
        public RisoWiresPairMIC10k1
            (float riso, float uiso, float rt1iso, float rt2iso, float rt3iso, float iiso, float cios, float liso, float tiso, float tpiso, float uniso,
            NoiseMIC10k1 noise, LimitMIC10k1 limit, NoiseVoltageTypeMIC10k1 voltageType, ArchiveReaderRawMEAS.Verdict verdict, Temperature temperature, OverflowMIC10k1 overflow, ushort timeMeasurement)
        {
            this.Riso = riso;
            this.Uiso = uiso;
            this.Rt1iso = rt1iso;
            this.Rt2iso = rt2iso;
            this.Rt3iso = rt3iso;
            this.Iiso = iiso;
            this.Ciso = cios;
            this.Liso = liso;
            this.Tiso = tiso;
            this.Tpiso = tpiso;
            this.UNiso = uniso;
            this.Noise = noise;
            this.Limit = limit;
            this.Verdict = verdict;
            this.Temperature = temperature;
            this.NoiseVoltageType = voltageType;
            this.Overflow = overflow;
            this.TMeasurement = timeMeasurement;
        }
    }
}
