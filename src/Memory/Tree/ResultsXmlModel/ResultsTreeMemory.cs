/*
 * A tree-type results memory that holds an ordered list of results clients; clients are appended
 * and read back as a new array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Telbetor.Memory.Tree.ResultsXmlModel
{
	[ComVisible(false)]
	public class ResultsTreeMemory : IResultsMemory
	{
		/// <summary>
		/// List of result clients
		/// </summary>
		protected List<ResultsClient> m_ResultsClientList = new List<ResultsClient>();

		public ResultsTreeMemory()
		{
		}

		public MemoryType GetMemoryType()
		{
			return MemoryType.TREE;
		}

		/// <summary>
		/// Adds new client to memory
		/// </summary>
		/// <param name="resultsClient"></param>
		public void AddResultsClient(ResultsClient resultsClient)
		{
			// There is no null or duplicate check, so the same client can be added twice.
			m_ResultsClientList.Add(resultsClient);
		}

		public ResultsClient[] ResultsClients 
		{
			get 
			{
				// An empty list yields null rather than an empty array, so callers must check for
				// null.
				if (m_ResultsClientList.Count == 0)
				{
					return null;
				}
				return m_ResultsClientList.ToArray();
			}
		}
	}
}
