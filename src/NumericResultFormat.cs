using System.Runtime.InteropServices;

namespace Telbetor
{
	[ComVisible(false)]
	public class NumericResultFormat
	{
		/// <summary>
		/// formated number
		/// </summary>
		public string Value;

		/// <summary>
		/// units (Ω, A, V ...)
		/// </summary>
		public string Unit;

		/// <summary>
		/// multiplicity (factor like k, M, G, m,  ...)
		/// </summary>
		public float Multiplicity;

		/// <summary>
		/// Stores the three values as given; no formatting or check is done here.
		/// </summary>
		public NumericResultFormat(string Value, string Unit, float Multiplicity)
		{
			this.Value = Value;
			this.Unit = Unit;
			this.Multiplicity = Multiplicity;
		}
	}
}
