/*
 * Abstract base for result sets that holds a timestamp and a software-version string; both are set
 * once by a constructor and exposed read-only, and the one-argument constructor sets the timestamp
 * to 0.
 */
using System;

namespace Telbetor.Memory.Common
{
  internal abstract class ResultSet
  {
	protected long m_TimeStamp;
	protected string m_SoftwareVersion;

	public ResultSet(string softwareVersion)
	{
	  m_TimeStamp = 0L;
	  m_SoftwareVersion = softwareVersion;
	}

	public ResultSet(long timeStamp, string softwareVersion)
	{
	  m_TimeStamp = timeStamp;
	  m_SoftwareVersion = softwareVersion;
	}

	public long TimeStamp
	{
	  get
	  {
		return m_TimeStamp;
	  }
	}

	public string SoftwareVersion
	{
	  get
	  {
		return m_SoftwareVersion;
	  }
	}
  }
}
