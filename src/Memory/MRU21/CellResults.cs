/*
 * Wraps one MRU21 cell. GetResultType reads the type from the raw bytes and the matching subclass
 * parses the whole array into ResultSet, while an unknown type throws a communication-error
 * FetchException. The timestamp stays 0.
 */
using System;

using Telbetor.Memory.Common;

namespace Telbetor.Memory.MRU21
{
	internal class CellResultSet : ResultSet
	{
		public ResultSetMRU21 ResultSet;

		public CellResultSet(byte[] data, string softwareVersion) : base(softwareVersion)
		{
		  switch (ResultSetMRU21.GetResultType(data))
		  {
			case ResultSetMRU21.ResultType.RE_2P:
			  ResultSet = new RE2P.ResultSetMRU21RE2P(data, softwareVersion);
			  break;
			case ResultSetMRU21.ResultType.RE_3P:
			  ResultSet = new RE3P.ResultSetMRU21RE3P(data, softwareVersion);
			  break;
			case ResultSetMRU21.ResultType.RCONT:
			  ResultSet = new RCONT.ResultSetMRU21RCONT(data, softwareVersion);
			  break;
			default:
			  throw new FetchException(ErrorID.COMMUNICATIONERROR);
		  }
		}
	}
}
