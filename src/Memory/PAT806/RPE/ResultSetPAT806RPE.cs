/*
 * Decodes a PAT806 RPE record: a float reading from bytes 0–3, a limit code in byte 4, a combined
 * current and method code in byte 6, and a zero flag in byte 7. Negative readings are clamped to 0
 * while NaN is kept. A null buffer or any unknown code raises FetchException.
 */
using Telbetor.Memory;
using System;

namespace Telbetor.Memory.PAT806.RPE
{
    internal class ResultSetPAT806RPE : PAT80X.ResultSetPAT80X
    {
        public float RPE;
        public float Limit;
        public float Inom;
        public TestingMethod Method;
        public bool Zero;

        public enum TestingMethod : int
        {
              TestingMethod_200mA = 0
            , TestingMethod_2p    = 1
            , TestingMethod_3p    = 2
            , TestingMethod_4p    = 3
        };

        public ResultSetPAT806RPE(byte[] data, Int64 timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            RPE = BitConverter.ToSingle(data, 0);

            // Clamp noise on zero readings
            if (!Single.IsNaN(RPE) && RPE < 0)
            {
                RPE = 0;
            }

            // Limit codes count hundredths, so code 150 gives 1.5. Codes outside 1–199 throw.
            Limit = GetLimit(data[4]);
            // Byte 6 drives both Inom and Method: code 4 gives 25 with TestingMethod_2p, and code
            // 0 gives 0.2 with TestingMethod_200mA.
            Inom = GetInom(data[6]);
            Method = GetMethod(data[6]);
            // Any nonzero byte 7 counts as set.
            Zero = data[7] > 0;
        }

        /// <summary>
        /// Codes 1–3 and 4–6 repeat the same 2p, 3p, 4p sequence, so only the current from GetInom
        /// tells them apart.
        /// </summary>
        protected TestingMethod GetMethod(byte Inom)
        {
            switch (Inom)
            { 
                case 0: return TestingMethod.TestingMethod_200mA;
                case 1: return TestingMethod.TestingMethod_2p;
                case 2: return TestingMethod.TestingMethod_3p;
                case 3: return TestingMethod.TestingMethod_4p;
                case 4: return TestingMethod.TestingMethod_2p;
                case 5: return TestingMethod.TestingMethod_3p;
                case 6: return TestingMethod.TestingMethod_4p;
                default: throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
        }

        protected float GetInom(byte Inom)
        { 
            switch (Inom)
            {
                case 0: return 0.2F;
                case 1: return 10F;
                case 2: return 10F;
                case 3: return 10F;
                case 4: return 25F;
                case 5: return 25F;
                case 6: return 25F;
                default: throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
        }

        protected float GetLimit(byte Limit)
        {
            if (Limit < 1 || Limit > 199) 
            { 
                throw new FetchException(ErrorID.INVALIDPARAMETERS); 
            }

            return 0.01F * Limit;
        }
    }
}
