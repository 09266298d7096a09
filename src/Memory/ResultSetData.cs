/*
 * Pairs raw cell bytes with an int timestamp. IsEmpty is true for null data or when every byte is
 * 0xFF, so an empty array also counts as empty.
 */
using System;

namespace Telbetor.Memory
{
	internal class ResultsSetData
	{
		private byte[] m_Data;
		private int m_TimeStamp;

		public ResultsSetData(byte[] data, int timeStamp)
		{
		  this.m_Data = data;
		  this.m_TimeStamp = timeStamp;
		}

		public bool IsEmpty()
		{
		  if (this.m_Data == null)
			return true;
		  foreach (byte num in this.m_Data)
		  {
			if ((int) num != (int) byte.MaxValue)
			  return false;
		  }
		  return true;
		}

		public byte[] Data
		{
		  get
		  {
			return this.m_Data;
		  }
		}

		public int TimeStamp
		{
		  get
		  {
			return this.m_TimeStamp;
		  }
		}
	}
}
