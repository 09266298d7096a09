/*
 * Decodes a continuity record whose first four bytes hold the resistance R as a float; null data
 * throws FetchException.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC30.Rcont
{
	internal class ResultSetMIC30Rcont : ResultSet
	{
		public float R;

		public ResultSetMIC30Rcont(byte[] data, int timeStamp, string softwareVersion)
			:base(timeStamp, softwareVersion)
		{
			if (data == null)
			{
				throw new FetchException(ErrorID.INVALIDPARAMETERS);
			}

			R = BitConverter.ToSingle(data, 0);
		}
	}
}
