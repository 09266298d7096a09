/*
 * Holds one Riso/Uiso pair and turns its three status bits into the noise, limit and overflow enum
 * states.
 */
using System;
using Telbetor.Memory.Common;
using Telbetor.Memory.Common.Riso;
using Telbetor.Memory.Fullwypas.MPI52X;

namespace Telbetor.Memory.Fullwypas.MPI520.Riso
{
	internal class RisoWiresPairMPI520 : RisoWiresPair
	{
		public float Riso;
		public float Uiso;
		
		public NoiseMPI52X	Noise;
		public NoiseVoltageTypeMPI52X?	NoiseType;
		public LimitMPI52X	Limit;
		public OverflowMPI52X Overflow;
		
		public RisoWiresPairMPI520(float riso, float uiso, bool noise, bool limit, bool overflow, ResultID baseID)
		{
			this.Riso = riso;
			this.Uiso = uiso;
			
			Noise		= (noise) ? NoiseMPI52X.Occured : NoiseMPI52X.NotOccured;
			// NoiseType stays null, because the constructor takes no input for it.
			NoiseType	= null;
			Limit		= (limit) ? LimitMPI52X.Overrun : LimitMPI52X.NotOverrun;
			Overflow	= (overflow)? OverflowMPI52X.Overflow : OverflowMPI52X.NoOverflow;
		}
	}
}
