using System;
using Telbetor.Memory;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MPI505.Z
{
    /// <summary>
    /// Class of results of Zm - type LN
    /// </summary>
    internal class ResultSetMPI505ZL_N : ResultSetMPI505Z
    {
        /// <summary>
        /// Constructor of the Zm result
        /// </summary>
        /// <param name="data">Result data from MPI-505</param>
        public ResultSetMPI505ZL_N(byte[] data, int timeStamp, string softwareVersion)
            : base(data, timeStamp, softwareVersion)
        {

        }

        /// <summary>
        /// This class adds no parsing: data goes only to the base constructor, and both properties
        /// read base fields.
        /// </summary>
        public float ZL_NL_L
        {
            get { return m_Z; }
        }

        public float UL_N
        {
            get { return m_U; }
        }
    }
}
