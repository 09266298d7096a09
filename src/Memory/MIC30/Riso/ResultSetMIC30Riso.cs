using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC30.Riso
{
	/// <summary>
	/// in MIC30 there are 3 wire pairs (ln, lpe, pen)
	/// </summary>
	internal class ResultSetMIC30Riso : ResultSet
	{
		/// <summary>
		/// array with wire pairs
		/// </summary>
		protected RisoWiresPairMIC30[] m_WiresPairs = new RisoWiresPairMIC30[3];

		/// <param name="softwareVersion">DeviceID.SoftwareVersion as string</param>
		public ResultSetMIC30Riso(byte[] data, int timeStamp, string softwareVersion)
			:base(timeStamp, softwareVersion)
		{
			if (data == null)
			{
				throw new FetchException(ErrorID.INVALIDPARAMETERS);
			}

			byte[] wireSetData;

			// The three pairs lie back to back, each RisoWiresPairMIC30.DataSize bytes long, so
			// data needs 3 * DataSize bytes.
			for (int i = 0; i < 3; ++i)
			{
				wireSetData = new byte[RisoWiresPairMIC30.DataSize];
				Array.Copy(data, RisoWiresPairMIC30.DataSize * i, wireSetData, 0, RisoWiresPairMIC30.DataSize);
				// Pairs start with ResultID.EMPTY; the real IDs are set below.
				m_WiresPairs[i] = new RisoWiresPairMIC30(wireSetData, ResultID.EMPTY);
			}

			// WS04Measurement reads the pairs just built, so this check must come after the loop.
			if (WS04Measurement)
			{
				m_WiresPairs[0].PairName = new TextWithSubscripts("R", "L-N");
				m_WiresPairs[1].PairName = new TextWithSubscripts("R", "L-PE");
				m_WiresPairs[2].PairName = new TextWithSubscripts("R", "N-PE");
				m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "L-N", "(WS-04)");
				m_WiresPairs[1].PairFullName = new TextWithSubscripts("R", "L-PE", "(WS-04)");
				m_WiresPairs[2].PairFullName = new TextWithSubscripts("R", "N-PE", "(WS-04)");
				m_WiresPairs[0].BaseID = ResultID.MIC30_WS04_LN_RISO;
				m_WiresPairs[1].BaseID = ResultID.MIC30_WS04_LPE_RISO;
				m_WiresPairs[2].BaseID = ResultID.MIC30_WS04_PEN_RISO;
			}
			else
			{
				// Without WS-04, only pair 0 gets a name and an ID. Pairs 1 and 2 stay as the loop
				// built them.
				m_WiresPairs[0].PairName = new TextWithSubscripts("R", "ISO");
				m_WiresPairs[0].PairFullName = new TextWithSubscripts("R", "ISO", "");
				m_WiresPairs[0].BaseID = ResultID.MIC30_RISO_RISO;
			}
		}

		/// <summary>
		/// Read-only accesor provides access to the LN wire pair
		/// </summary>
		public RisoWiresPairMIC30 LN { get { return m_WiresPairs[0]; } }
		/// <summary>
		/// Read-only accesor provides access to the LPE wire pair
		/// </summary>
		public RisoWiresPairMIC30 LPE { get { return m_WiresPairs[1]; } }
		/// <summary>
		/// Read-only accesor provides access to the PEN wire pair
		/// </summary>
		public RisoWiresPairMIC30 PEN { get { return m_WiresPairs[2]; } }
		/// <summary>
		/// Read-only accesor. Returns true if cell result is multi-wire result (RISO WS-04). Returns false otherwhise.
		/// </summary>
		public bool WS04Measurement
		{
			get
			{
				// True as soon as any pair's main point is flagged WS04; all three pairs must be
				// non-null.
				for (int i = 0; i < 3; ++i)
				{
					if (m_WiresPairs[i].MainMeasurementPoint.WS04)
					{
						return true;
					}
				}
				return false;
			}
		}
	}
}
