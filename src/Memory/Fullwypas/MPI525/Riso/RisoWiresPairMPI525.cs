/*
 * Extends the MPI520 pair with three optional values, Rt1 to Rt3, and the ratios AB1 = Rt2/Rt1 and
 * AB2 = Rt3/Rt2.
 */
using System;
using Telbetor.Memory.Fullwypas.MPI520.Riso;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.Fullwypas.MPI525.Riso
{
	internal class RisoWiresPairMPI525 : RisoWiresPairMPI520
	{
		public Nullable<float> Rt1;
		public Nullable<float> Rt2;
		public Nullable<float> Rt3;

		public Nullable<float> AB1;
		public Nullable<float> AB2;

		public RisoWiresPairMPI525(float riso, float uiso, float rt1, float rt2, float rt3, bool noise, bool limit, bool overflow, ResultID baseID)
			: base(riso, uiso, noise, limit, overflow, baseID)
		{
			// A zero or negative input leaves its value null, and each ratio needs both of its
			// operands. For example, rt1 = 2, rt2 = 4, rt3 = 0 gives AB1 = 2 and AB2 null.
			if (rt1 > 0)
			{
				this.Rt1 = rt1;
			}
			if (rt2 > 0)
			{
				this.Rt2 = rt2;
			}
			if (rt3 > 0)
			{
				this.Rt3 = rt3;
			}

			if (this.Rt1.HasValue && this.Rt2.HasValue)
			{
				this.AB1 = this.Rt2 / this.Rt1;
			}
			if (this.Rt2.HasValue && this.Rt3.HasValue)
			{
				this.AB2 = this.Rt3 / this.Rt2;
			}
		}
	}
}
