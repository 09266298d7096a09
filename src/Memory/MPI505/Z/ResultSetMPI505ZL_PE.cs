/*
 * Exposes the base Z result's m_Z and m_U as ZL_PE and UL_PE; the RCD variant adds a noise flag
 * read from the raw data.
 */
using System;
using Telbetor.Memory.Common;


namespace Telbetor.Memory.MPI505.Z
{
    /// <summary>
    /// Results container of Z L-PE test.
    /// </summary>
	class ResultSetMPI505ZL_PE : ResultSetMPI505Z
	{
		public ResultSetMPI505ZL_PE( byte[] data, int timeStamp, string softwareVersion ) : base( data, timeStamp, softwareVersion )
		{}
		
		public float ZL_PE
		{
			get { return( m_Z );}
		}
		public float UL_PE
		{
			get { return( m_U ); }
		}
	}
	class ResultSetMPI505ZL_PERCD : ResultSetMPI505ZL_PE
	{
		public Noise m_Noise;
		public ResultSetMPI505ZL_PERCD( byte[] data, int timeStamp, string softwareVersion ): base( data, timeStamp, softwareVersion)
		{
			// Noise is bit 7 of byte 1, so 0x80 gives 1 and 0x7F gives 0.
			m_Noise = (Noise)( ( data[1] & ( 1 << 7 ) ) >> 7 );
		}
	}
}
