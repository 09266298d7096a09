/*
 * Builds an Rcont result set by reading R as a float from the first four bytes of data; null data
 * throws FetchException.
 */
using System;

using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC2510.Rcont
{
  internal class ResultSetMIC2510Rcont : ResultSet
	{
		public float R;

    public ResultSetMIC2510Rcont(byte[] data, int timeStamp, string softwareVersion) : base((long)timeStamp, softwareVersion)
		{
      if (data == null)
        throw new FetchException(ErrorID.INVALIDPARAMETERS);

      R = BitConverter.ToSingle(data, 0);
		}

	}
}
