/*
 * Mutable holder for a bank number and a range of cells within it, from CellFrom to CellTo. All
 * three values start at zero and are stored as given, with no check on their order or range.
 */
namespace Telbetor
{
	internal class FetchRangeItem
	{
		private int m_Bank = 0;
		private int m_CellFrom = 0;
		private int m_CellTo = 0;

		public FetchRangeItem()
		{
		}

		public FetchRangeItem(int bank, int cellFrom, int cellTo)
		{
			this.m_Bank = bank;
			this.m_CellFrom = cellFrom;
			this.m_CellTo = cellTo;
		}

		public int Bank
		{
			get
			{
				return this.m_Bank;
			}
			
			set
			{
				this.m_Bank = value;
			}
		}

		public int CellFrom
		{
			get
			{
				return this.m_CellFrom;
			}
			
			set
			{
				this.m_CellFrom = value;
			}
		}

		public int CellTo
		{
			get
			{
				return this.m_CellTo;
			}
			
			set
			{
				this.m_CellTo = value;
			}
		}
	}
}
