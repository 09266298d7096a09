/*
 * Decodes one earth-resistance record from a raw byte array into public fields. A null array
 * raises a FetchException. Otherwise the fields are read from fixed offsets, so data needs at
 * least 18 bytes.
 */
namespace Telbetor.Memory.Fullwypas.MPI52X.RE
{
    using Telbetor.Memory.Common;
    using System;

    internal class ResultSetMPI52XRE : ResultSet
    {
        public byte Delta;
        public float FN;
        public LimitMPI52X Limit;
        public NoiseMPI52X Noise;
        public float Re;
        public float Rh;
        public float Rs;
        public MeasurementVoltageMPI52X UP;
        public float UN;

        public ResultSetMPI52XRE(byte[] data, int timeStamp, string softwareVersion) : base(timeStamp, softwareVersion)
        {
            if (data != null)
            {
                this.Delta = data[0];
                // Bits 0, 1 and 2 of byte 1 each become 0 or 1 for UP, Noise and Limit.
                this.UP = (MeasurementVoltageMPI52X) (((data[1] & 1) > 0) ? 1 : 0);
                this.Noise = (NoiseMPI52X) ((((data[1] >> 1) & 1) > 0) ? 1 : 0);
                this.Limit = (LimitMPI52X) ((((data[1] >> 2) & 1) > 0) ? 1 : 0);
                // Rh and Rs are stored as 16-bit integers and widened to float. The three floats
                // that follow start at offsets 6, 10 and 14.
                this.Rh = BitConverter.ToUInt16(data, 2);
                this.Rs = BitConverter.ToUInt16(data, 4);
                this.Re = BitConverter.ToSingle(data, 6);
                this.UN = BitConverter.ToSingle(data, 10);
                this.FN = BitConverter.ToSingle(data, 14);
            }
            else
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
        }
    }
}
