/*
 * Decodes a PAT-80X RPE record: the RPE float at offset 0, a limit code at byte 4, a combined
 * current and method code at byte 6, and a zero flag at byte 7. The meaning of the byte 6 code
 * depends on the software version: a version string comparing above "1.08" selects a seven-value
 * table and any other version a five-value table. A code outside its table, or a limit code
 * outside 1 to 199, throws FetchException, so one bad byte rejects the whole record.
 */
using System;

namespace Telbetor.Memory.PAT80X.RPE
{
    class ResultSetPAT80XRPE : ResultSetPAT80X
    {
        public float RPE;
        public float Limit;
        public float Inom;
        public TestingMethod Method;
        public bool Zero;

        public ResultSetPAT80XRPE(byte[] data, long timeStamp, String softwareVersion) : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            this.RPE = BitConverter.ToSingle(data, 0);

            // Negative readings are clamped to 0, while NaN is kept as it is.
            if(!float.IsNaN(this.RPE) && this.RPE < 0)
            {
                this.RPE = 0;
            }

            this.Limit = GetLimit(data[4]);
            this.Inom = GetInom(data[6]);
            this.Method = GetMethod(data[6]);
            // Any non-zero byte 7 counts as true.
            this.Zero = data[7] > 0;
        }

        /// <summary>
        /// Newer versions: 0 is 200mA, 1 to 3 are 2p, 3p and 4p, and 4 to 6 repeat them. Older
        /// versions: 0 is 200mA, 1 and 3 are 3p, 2 and 4 are 4p.
        /// </summary>
        protected TestingMethod GetMethod(byte Inom)
        {
            // This is a string comparison, not a numeric one: "1.09" selects the newer table and
            // "1.08" itself the older one.
            if (this.SoftwareVersion.CompareTo("1.08") > 0)
            {
                switch (Inom)
                {
                    case 0:
                        return TestingMethod.TestingMethod_200mA;
                    case 1:
                        return TestingMethod.TestingMethod_2p;
                    case 2:
                        return TestingMethod.TestingMethod_3p;
                    case 3:
                        return TestingMethod.TestingMethod_4p;
                    case 4:
                        return TestingMethod.TestingMethod_2p;
                    case 5:
                        return TestingMethod.TestingMethod_3p;
                    case 6:
                        return TestingMethod.TestingMethod_4p;
                }
            }
            else
            {
                switch (Inom)
                {
                    case 0:
                        return TestingMethod.TestingMethod_200mA;
                    case 1:
                        return TestingMethod.TestingMethod_3p;
                    case 2:
                        return TestingMethod.TestingMethod_4p;
                    case 3:
                        return TestingMethod.TestingMethod_3p;
                    case 4:
                        return TestingMethod.TestingMethod_4p;
                }
            }
            throw new FetchException(ErrorID.INVALIDPARAMETERS);
        }

        /// <summary>
        /// The same byte as GetMethod, read as a current. Newer versions: 0 gives 0.2, 1 to 3 give
        /// 10, 4 to 6 give 25. Older versions: 0 gives 0.2, 1 and 2 give 10, 3 and 4 give 25. For
        /// example, newer code 5 yields 25 and the 3p method.
        /// </summary>
        protected float GetInom(byte Inom)
        {
            if (this.SoftwareVersion.CompareTo("1.08") > 0)
            {
                switch (Inom)
                {
                    case 0:
                        return 0.2f;
                    case 1:
                        return 10f;
                    case 2:
                        return 10f;
                    case 3:
                        return 10f;
                    case 4:
                        return 25f;
                    case 5:
                        return 25f;
                    case 6:
                        return 25f;                       
                }
            }
            else
            {
                switch (Inom)
                {
                    case 0:
                        return 0.2f;
                    case 1:
                        return 10f;
                    case 2:
                        return 10f;
                    case 3:
                        return 25f;
                    case 4:
                        return 25f;
                }
            }
            throw new FetchException(ErrorID.INVALIDPARAMETERS);
        }

        /// <summary>
        /// Codes 1 to 199 are scaled by 0.01, giving 0.01 to 1.99; a code of 150 gives 1.5.
        /// </summary>
        protected float GetLimit(byte Limit)
        {
            if (Limit < 1 || Limit > 199)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            return ((float)Limit) * 0.01f;
        }
      
        public enum TestingMethod
        {
            TestingMethod_200mA,
            TestingMethod_2p, 
            TestingMethod_3p, 
            TestingMethod_4p
        }
    }
}
