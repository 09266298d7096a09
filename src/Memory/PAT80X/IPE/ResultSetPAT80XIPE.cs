using System;
using Telbetor.Memory.Common;


namespace Telbetor.Memory.PAT80X.IPE
{
  class ResultSetPAT80XIPE: ResultSetPAT80X
  {
    #region Dana skladowe

		public Single IPE;
		public Single Limit;

		#endregion

    #region Konstruktory

    #region DOXVS
    /// <summary>
		/// Tworzenie nowego zestawu wyników.
		/// </summary>
		/// <param name="data">Dane do zdekodowania.</param>
		/// <param name="timeStamp">Znacznik czasowy odczytania danych.</param>
		/// <param name="softwareVersion">Wersja oprogramowania miernika, z którego pochodzi.</param>
		/// <exception cref="FetchException">Rzucany w przypadku przekazania niepoprawnych danych.</exception>
		#endregion
		public ResultSetPAT80XIPE ( Byte[] data, Int64 timeStamp, String softwareVersion )
      : base( timeStamp, softwareVersion )
    {
      // At least six bytes are needed: a float at offset 0 and a UInt16 limit at offset 4, both
      // read in the machine's byte order.
      if ( data == null ) throw new FetchException( ErrorID.INVALIDPARAMETERS );
      IPE = BitConverter.ToSingle( data, 0 );
      Limit = GetLimit( BitConverter.ToUInt16( data, 4 ) );
    }

		#endregion


		#region Metody prywatne
		#region DOXVS
		/// <summary>
		/// Procedura konwersji limitów do zrozumiałych wartości.
		/// </summary>
		/// <param name="Limit">Limit w postaci komunikatu wysłanego przez PAT-80X/</param>
    /// <returns>Rzutowany limit</returns>
		#endregion
    protected Single GetLimit(UInt16 Limit)
		{
			// Only 1 to 990 is accepted, giving 0.00001 to 0.0099. For example, 350 gives 0.0035.
			// This throws ArgumentException, not FetchException, out of the constructor.
			if (Limit < 1 || Limit > 990 )
				throw new ArgumentException("Uknown IPE limit value!");
			return 0.00001f * Limit;	// jednostka wyniku pomiaru
		}
    #endregion

  }
}
