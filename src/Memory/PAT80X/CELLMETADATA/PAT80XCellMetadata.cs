/*
 * Decodes one cell's metadata record from a raw byte block into a test type, a verdict, a
 * timestamp, an optional barcode and two eight-bit measurement masks. All decoding happens once in
 * the constructor, and the members below only read the stored fields. Byte 15 holds the test type
 * in its top three bits plus the verdict and barcode bits; bytes 8-13 hold the date; bytes 14 and
 * 16 hold the scheduled and pass masks. For an empty cell only the type is decoded.
 */
using System;
using System.Collections.Specialized;
using Telbetor.Memory.Common;
using Telbetor.Memory.ResultsXmlModel;


namespace Telbetor.Memory.PAT80X.CELLMETADATA
{
  /// <summary>
  /// Dane komórkowe
  /// </summary>
  
  class PAT80XCellMetadata : ResultSet
  {
    #region Wyliczenia

    public enum Result { TESTED, NOT_TESTED };

    public enum TestType { EMPTY, AUTO, IEC, SINGLE, UNKNOWN }
    public enum TestVerdict { PASS, FAIL, UNKNOWN }

    #endregion


    #region Identyfikatory result

    /// <summary>
    /// The sections are one bit each, each chained after the previous one, so RLN reads bit 0, RPE
    /// bit 1 and so on up to POWER at bit 7.
    /// </summary>
    protected static BitVector32.Section RLNFlag = BitVector32.CreateSection(1);
    protected static BitVector32.Section RPEFlag = BitVector32.CreateSection(1, RLNFlag);
    protected static BitVector32.Section RISOFlag = BitVector32.CreateSection(1, RPEFlag);
    protected static BitVector32.Section ISUBFlag = BitVector32.CreateSection(1, RISOFlag);
    protected static BitVector32.Section IPEFlag = BitVector32.CreateSection(1, ISUBFlag);
    protected static BitVector32.Section IDELTAFlag = BitVector32.CreateSection(1, IPEFlag);
    protected static BitVector32.Section ITFlag = BitVector32.CreateSection(1, IDELTAFlag);
    protected static BitVector32.Section POWERFlag = BitVector32.CreateSection(1, ITFlag);

    #endregion


    #region Dane skladowe

    /// <summary>
    /// Holds the first 7 bytes of data; it is set only when the 0x08 bit of byte 15 is clear.
    /// </summary>
    protected Byte[] m_Barcode;

    protected Boolean m_HasBarcode;

    protected TestType m_TestType = TestType.UNKNOWN;

    protected TestVerdict m_TestVerdict = TestVerdict.UNKNOWN;

    /// <summary>
    /// These stay all-zero for empty cells, so every IsScheduled and IsPass property then returns
    /// false.
    /// </summary>
    protected BitVector32 m_ScheduledFlags;
    protected BitVector32 m_PassFlags;

    #endregion


    #region Konstruktory

    /// <summary>
    /// A non-empty cell reads indexes 8 to 16 without a length check, so data shorter than 17 bytes
    /// throws IndexOutOfRangeException instead of FetchException.
    /// </summary>
    public PAT80XCellMetadata( Byte[] data, Int64 timeStamp, String softwareVersion )
      : base( timeStamp, softwareVersion )
    {
      // sprawdenie danych wejściowych
      if ( data == null ) throw new FetchException( ErrorID.INVALIDPARAMETERS );

      // typ testu i wynik
      Byte byteTestResult = data[15];
      // Base-2 Convert.ToString drops leading zeros, so 0x60 becomes the seven-character
      // "1100000". The switch below matches these strings: 0xE0, 0x60, 0xA0 and 0xC0.
      String strResultData = Convert.ToString( byteTestResult & 0xE0, 2 );

        switch ( strResultData )
        {
          case "11100000": m_TestType = TestType.EMPTY; break;
          case "1100000": m_TestType = TestType.AUTO; break;
          case "10100000": m_TestType = TestType.IEC; break;
          case "11000000": m_TestType = TestType.SINGLE; break;
          // Any other pattern of the top three bits, such as 0x00 or 0x20, is rejected.
          default: throw new FetchException(ErrorID.INVALIDPARAMETERS);
        }
        
      // kownersja wyniku nie sprawdzana dla komórek pustych
      if ( m_TestType != TestType.EMPTY )
      {
        // czas i data
        try
        {
          // The bytes are the years after 1980, month, day, hour, minute and second. An impossible
          // value, such as month 0, makes DateTime throw.
          DateTime dateTimeResultDate = new DateTime( 1980 + data[8], data[9], data[10], data[11], data[12], data[13] );
          // This overwrites the timestamp given to the base constructor with the time recorded in
          // the cell.
          m_TimeStamp = TimeResult.GetSecondsFrom1970( dateTimeResultDate );
        }
        catch (Exception)
        {
          // Any date failure is reported the same way as other bad input.
          throw new FetchException( ErrorID.INVALIDPARAMETERS );
        }

        // podbity / niepodbity
        if ( ( byteTestResult & 0x10 ) == 0 )
          m_TestVerdict = TestVerdict.PASS;
        else
          m_TestVerdict = TestVerdict.FAIL;

        // kod kreskowy
        m_HasBarcode = ( byteTestResult & 0x08 ) == 0;
        if ( m_HasBarcode )
        {
          m_Barcode = new byte[7];
          Array.Copy( data, 0, m_Barcode, 0, m_Barcode.Length );
        }

        // flagi wykonania i przeprowadzenia pomiarów
        m_ScheduledFlags = new BitVector32( ~data[14] );
        // Byte 14 is inverted just above, so a cleared bit there means scheduled. The ~ sets the
        // upper 24 bits of the int, but the sections read only bits 0-7. Byte 16 is used as is.
        m_PassFlags = new BitVector32( data[16] );
      }
    }
    #endregion
    
    #region metody

    public TestType GetTestType()
    {
      return m_TestType;
    }

    // ocena testu (podbite)
    public Boolean IsPass { get { return ( m_TestVerdict == TestVerdict.PASS ); } }

    // test pusty
    public Boolean IsEmpty { get { return ( m_TestType == TestType.EMPTY ); } }

    //pomiary
    public Boolean IsScheduledRLN { get { return ( m_ScheduledFlags[RLNFlag] == 1 ); } }
    public Boolean IsScheduledRPE { get { return ( m_ScheduledFlags[RPEFlag] == 1 ); } }
    public Boolean IsScheduledRISO { get { return ( m_ScheduledFlags[RISOFlag] == 1 ); } }
    public Boolean IsScheduledISUB { get { return ( m_ScheduledFlags[ISUBFlag] == 1 ); } }
    public Boolean IsScheduledIPE { get { return ( m_ScheduledFlags[IPEFlag] == 1 ); } }
    public Boolean IsScheduledIDELTA { get { return ( m_ScheduledFlags[IDELTAFlag] == 1 ); } }
    public Boolean IsScheduledIT { get { return ( m_ScheduledFlags[ITFlag] == 1 ); } }
    public Boolean IsScheduledPOWER { get { return ( m_ScheduledFlags[POWERFlag] == 1 ); } }

    //wyniki
    public Boolean IsPassRLN { get { return ( m_PassFlags[RLNFlag] == 1 ); } }
    public Boolean IsPassRPE { get { return ( m_PassFlags[RPEFlag] == 1 ); } }
    public Boolean IsPassRISO { get { return ( m_PassFlags[RISOFlag] == 1 ); } }
    public Boolean IsPassISUB { get { return ( m_PassFlags[ISUBFlag] == 1 ); } }
    public Boolean IsPassIPE { get { return ( m_PassFlags[IPEFlag] == 1 ); } }
    public Boolean IsPassIDELTA { get { return ( m_PassFlags[IDELTAFlag] == 1 ); } }
    public Boolean IsPassIT { get { return ( m_PassFlags[ITFlag] == 1 ); } }
    public Boolean IsPassPOWER { get { return ( m_PassFlags[POWERFlag] == 1 ); } }

    //barcod
        public Boolean HasBarcode { get { return m_HasBarcode; } }
        /// <summary>
        /// Returns a new copy each call, so changes by the caller do not reach the stored barcode.
        /// It returns null when there is no barcode.
        /// </summary>
        public Byte[] Barcode
        {
            get
            {
                Byte[] data = null;
                if( HasBarcode )
                {
                    data= new Byte[m_Barcode.Length];
                    Array.Copy( m_Barcode, data, m_Barcode.Length );
                }
                return data;
            }
        }
        #endregion
    }
}
