/*
 * Unpacks one RPE result from a float array indexed by PARAM and from a flag byte whose bits give
 * pass, testing method and zero state.
 */
using System;

namespace Telbetor.Memory.PAT80X.RPE
{
    class ResultSetPAT80XRPE : ResultSet
    {
        enum PARAM
        {
            T = 0,
            Une = 1,
            Inom = 2,
            Ires = 3,
            Rpe = 4,
            Limit = 5,
            ResFlags = 6,
            _ = 7
        };

        enum FLAGS
        {
            Pass = 0,
            Method200mA = 1,
            Method2p = 2,
            Zero = 3,
            __ = 4
        };

        public enum TestingMethod
        {
            TestingMethod_200mA = 0,
            TestingMethod_2p = 1,
            TestingMethod_4p = 2
        };

        public float T;
        public float Une;
        public float Inom;
        public float Ires;
        public float RPE;
        public float Limit;
        public bool Pass;
        public TestingMethod Method;
        public bool Zero;

        /// <summary>
        /// The time stamp is always passed to the base as 0.
        /// </summary>
        public ResultSetPAT80XRPE(float[] param, byte flags, string softwareVersion) : base(0, softwareVersion)
        {
            T = param[(int) PARAM.T];
            Une = param[(int) PARAM.Une];
            Inom = param[(int) PARAM.Inom];
            Ires = param[(int) PARAM.Ires];
            RPE = param[(int) PARAM.Rpe];
            Limit = param[(int) PARAM.Limit];

            // The byte widens to an int, so bits 0 to 7 come from flags and the higher bits are
            // false.
            FlagsBitArray = new System.Collections.BitArray(new int[] { flags });

            Pass = FlagsBitArray[(int) FLAGS.Pass];
            // Bits 1 and 2 pick the method: neither set gives 200mA, only bit 2 gives 2p, and only
            // bit 1 gives 4p. For example, flags 0x05 gives Pass true and 2p. With both bits set
            // no branch runs, and Method keeps its default, TestingMethod_200mA.
            if (FlagsBitArray[(int) FLAGS.Method200mA] == false && FlagsBitArray[(int)FLAGS.Method2p] == false)
            {
                Method = TestingMethod.TestingMethod_200mA;
            }
            else if (FlagsBitArray[(int) FLAGS.Method200mA] == false && FlagsBitArray[(int) FLAGS.Method2p] == true)
            {
                Method = TestingMethod.TestingMethod_2p;
            }
            else if (FlagsBitArray[(int) FLAGS.Method200mA] == true && FlagsBitArray[(int) FLAGS.Method2p] == false)
            {
                Method = TestingMethod.TestingMethod_4p;
            }

            Zero = FlagsBitArray[(int)FLAGS.Zero];
        }
    }
}
