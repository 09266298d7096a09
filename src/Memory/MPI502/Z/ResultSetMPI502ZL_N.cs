/*
 * Gives the impedance and voltage values parsed by the base Z result set the names used for an L-N
 * measurement, adding no parsing of its own.
 */
using Telbetor.Memory;
using System;

namespace Telbetor.Memory.MPI502.Z
{
    class ResultSetMPI502ZL_N : ResultSetMPI502Z
    {
        #region Constructors


        public ResultSetMPI502ZL_N(byte[] data, int timeStamp, string softwareVersion)
            : base(data, timeStamp, softwareVersion)
        {
        }

        #endregion

        #region Public members

        /// <summary>
        /// This is the base class's m_Z value under an L-N name.
        /// </summary>
        public float ZL_NL_L
        {
            get
            {
                return m_Z;
            }
        }

        public float UL_N
        {
            get
            {
                return m_U;
            }
        }
        #endregion
    }
}
