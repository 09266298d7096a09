/*
 * Decodes a continuity result record. The lowest bit of byte 0 gives the noise flag, and R, RF and
 * RR are four-byte floats at offsets 1, 5 and 9, read in the machine's byte order.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.Fullwypas.MPI52X.Rcont
{
	internal class ResultSetMPI52XRCONT : ResultSet
    {
		public NoiseMPI52X Noise;
		public float R;
		public float RF;
		public float RR;

        public ResultSetMPI52XRCONT(byte[] data, int timeStamp, string softwareVersion)
			: base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

			Noise = (NoiseMPI52X)(data[0] & 0x01);
			R = BitConverter.ToSingle(data, 1);
			RF = BitConverter.ToSingle(data, 5);
			RR = BitConverter.ToSingle(data, 9);
        }
    }
}
