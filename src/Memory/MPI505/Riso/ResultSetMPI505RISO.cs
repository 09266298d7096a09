using System;
using Telbetor.Memory;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MPI505.Riso
{
    /// <summary>
    /// Class of results of Riso - type
    /// </summary>
    internal class ResultSetMPI505RISO : Telbetor.Memory.Common.ResultSet
    {
        /// <summary>
        /// Enumeration of noisy states
        /// </summary>
        public Noise m_Noise;

        /// <summary>
        /// Enumeration of limits
        /// </summary>
        public Limit m_Limit;

        /// <summary>
        /// Enumeration of overload states
        /// </summary>
        public Overflow m_Overflow;

        /// <summary>
        /// Enumeration of test without touching
        /// </summary>
        public T123 m_T123;

        public float Riso;
        public float Uiso;
        public float Un;

        /// <summary>
        /// Constructor of the Riso result
        /// </summary>
        /// <param name="data">Result data from the MPI-505</param>
        public ResultSetMPI505RISO(byte[] data, int timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new NullReferenceException("Null data in Riso result set!");
            }

            // The status flags are in data[1]: bit 7 is limit, bit 6 noise, bit 4 overflow and bit
            // 0 T123. For example, 0x91 gives limit 1, noise 0, overflow 1 and T123 1.
            this.m_Limit = (Limit)((data[1] & 0x80) >> 7);
            this.m_Noise = (Noise)((data[1] & 0x40) >> 6);
            this.m_Overflow = (Overflow)((data[1] & 0x10) >> 4);
            this.m_T123 = (T123)(data[1] & 0x1);

            // Three floats sit at offsets 2, 6 and 10 in machine byte order, so data needs at
            // least 14 bytes.
            this.Riso = BitConverter.ToSingle(data, 2);
            this.Uiso = BitConverter.ToSingle(data, 6);
            this.Un = BitConverter.ToSingle(data, 10);
        }
    }
}
