using System;

namespace Telbetor.Memory.PAT80X.POWER
{
    class ResultSetPAT80XPOWER : ResultSetPAT80X
    {
        public float S;
        public float U;
        public float I;

        public ResultSetPAT80XPOWER(byte[] data, long timeStamp, String softwareVersion) : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            // Three consecutive floats at 0, 4 and 8; data shorter than 12 bytes makes
            // BitConverter throw.
            S = BitConverter.ToSingle(data, 0);
            U = BitConverter.ToSingle(data, 4);
            I = BitConverter.ToSingle(data, 8);
        }
    }
}
