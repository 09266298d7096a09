/*
 * Defines the COM-facing contract of the fetcher: the IFetcher operations a client calls, the
 * IFetcherEvents callbacks it receives through IDispatch, and the ErrorID values those error
 * callbacks carry. MeterModel and MemoryType identify meters and their kinds of memory. The
 * ComVisible(false) delegates repeat the callback signatures so they can be used from .NET only.
 * The internal retriever interfaces stay outside the COM surface.
 */
using System;
using System.Runtime.InteropServices;
using Telbetor.Device;
using Telbetor.Logging;
using Telbetor.Memory;
using Telbetor.Memory.BankCell;
using Telbetor.Memory.Fullwypas;

namespace Telbetor
{
	/// <summary>
	/// Each delegate's parameter list matches one or more same-named callbacks in IFetcherEvents,
	/// e.g. FetcherErrorEventHandler fits every Error callback.
	/// </summary>
	[ComVisible(false)]
	public delegate void FetcherEventHandler();

	[ComVisible(false)]
	public delegate void AutodetectionCompletedEventHandler(int[] IDs, string[] portNames, string[] serialNumbers);

	[ComVisible(false)]
	public delegate void GetLastWrittenCellsCompletedEventHandler(int[] LastWrittenCells);

	[ComVisible(false)]
	public delegate void FetcherErrorEventHandler(ErrorID Error);

	[ComVisible(false)]
	public delegate void FetcherProgressEventHandler(int Progress);

	[ComVisible(false)]
	public delegate void ReadRTCTimeCompletedEventHandler(long Time);

	/// <summary>
	/// COM clients bind these late-bound callbacks by DispId, so existing numbers must stay fixed
	/// and new callbacks need unused numbers.
	/// </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IFetcherEvents
	{
		[DispId(1)]
		void FetchProgress(int Progress);

		[DispId(2)]
		void FetchCompleted();

		[DispId(3)]
		void FetchError(ErrorID Error);

		[DispId(4)]
		void StoreProgress(int Progress);

		[DispId(5)]
		void StoreCompleted();

		[DispId(6)]
		void StoreError(ErrorID Error);

		[DispId(7)]
		void TestCompleted();

		[DispId(8)]
		void TestError(ErrorID Error);

		[DispId(9)]
		void SearchingPort(string SerialPortName);

		[DispId(10)]
		void AutodetectionCompleted(int[] IDs, string[] portNames, string[] serialNumbers);

		[DispId(11)]
		void AutodetectionError(ErrorID Error);

		[DispId(12)]
		void GetLastWrittenCellsCompleted(int[] LastWrittenCells);

		[DispId(13)]
		void GetLastWrittenCellsError(ErrorID Error);

		[DispId(14)]
		void ReadRTCTimeCompleted(long Time);

		[DispId(15)]
		void ReadRTCTimeError(ErrorID Error);

		[DispId(16)]
		void WriteRTCTimeCompleted();

		[DispId(17)]
		void WriteRTCTimeError(ErrorID Error);

	}

	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IFetcher
	{
		string MeterSoftwareVersion { get; }

		void FetchCellsToXmlFile(int MeterID, string SourcePath, string MeterSerialNumber, string PinCode, string XmlFilePath, int[] BankNo, int[] StartCell, int[] EndCell, string Storage);
		void FetchTreeToXmlFile(int MeterID, string SourcePath, string MeterSerialNumber, string PinCode, string XmlFilePath, string TreePath);
		void FetchSettingsToXmlFile(int MeterID, string SerialPortName, string MeterSerialNumber, string PinCode, string XmlFilePath);
		void FetchDefaultSettingsToXmlFile(int MeterID, string XmlFilePath);
		void StoreSettingsInMeter(int MeterID, string SerialPortName, string MeterSerialNumber, string PinCode, string XmlFilePath);
		void AutodetectMeter(int MeterID, string SerialPortName);
		void TestMeterConnection(int MeterID, string SerialPortName, string MeterSerialNumber, string PinCode);
		void GetLastWrittenCells(int MeterID, string SerialPortName, string MeterSerialNumber, string PinCode, string Storage);
		void CancelBackgroundWork();

		/// <summary>
		/// These description queries take only a MeterID, with no port, serial number or PIN, so
		/// they need no connection parameters.
		/// </summary>
		MemoryType GetMeterMemoryType(int MeterID);
		int GetMeterBankCount(int MeterID);
		int GetMeterCellCount(int MeterID);
		int GetMeterBankStartNumber(int MeterID);
		string GetMeterNameFromID(int MeterID);

		void ReadRTCTime(int MeterID, string SerialPortName, string MeterSerialNumber, string PinCode);
		void WriteRTCTime(int MeterID, string SerialPortName, string MeterSerialNumber, string PinCode, long Time);

		int[] GetSupportedMeters();
		string GetResultsXmlSchema();
		string GetSettingsXmlSchema();
	}

	/// <summary>
	/// Values are implicit, from 0 for INVALIDPARAMETERS to 7 for ERRORFILESTRUCTURE, and travel to
	/// COM clients as integers, so inserting a member shifts every later code.
	/// </summary>
	public enum ErrorID
	{
		INVALIDPARAMETERS,
		FILEERROR,
		COMMUNICATIONERROR,
		THREADERROR,
		CANCELEDBYUSER,
		METERNOTPRESENT,
		FUNCTIONNOTSUPPORTED,
		ERRORFILESTRUCTURE
	}

	/// <summary>
	/// UNKNOWN is pinned at 0 and each later member takes the next integer: MIC1000 is 1, MIC2500
	/// is 2, and PZM01 ends at 51. New models must be appended to keep existing codes.
	/// </summary>
	public enum MeterModel
	{
		UNKNOWN = 0,

		MIC1000 ,
		MIC2500,
		MIC5000,
		MIE500 ,
		MMR600 ,
		MMR610 ,
		MPI510 ,
		MRP120 ,
		MRP200 ,
		MRU101 ,
		MZC30X ,
		MZC303E ,
		MZC310S ,
		MPI511 ,
		MPI505 ,
		MRU103 ,
		MRU200 ,
		MPI520 ,
		MPI525 ,
		MPI530,
		PQM701 , 
		MIC2505 , 
		MIC2510 , 
		MMR620 ,
		MPI508 ,
		MRU120 ,
		MRU105 , 
		MRU106 ,
		MMR630 , 
		MPI502 ,
		MRU21 , 
		MZC304 ,
		PQM702 ,
		PAT800 , 
		PAT805 , 
		MMR621 ,
		MMR631 ,
		MIC5010 , 
		MIC5050 ,
		MIC10k1 ,
		MZC305 ,
		MZC306 , 
		MIC30 ,
        MRP201,
        MIC20,
        MZC303S,
        PEM01,
        PRT01,
        PRT02,
        PRT03,
        PZM01
	}

    /// <summary>
    /// These single-method retrievers are internal; IFirmwareVersionRetriever is the return type of
    /// a device factory's GetFirmwareVersionRetriever.
    /// </summary>
    internal interface ILastWrittenCellRetriever
	{
		int RetriveLastWrittenCell();
	}

	internal interface ISerialNumberRetreiver
	{
		string RetrieveSerialNumber();
	}

	internal interface IFirmwareVersionRetriever
	{
		string RetrieveFirmwareVersion();
	}

    /// <summary>
    /// Passed to a device factory's GetDataFetcher to pick a fetcher. MRUXX0Factory answers only
    /// BANKSANDCELLS, while ResultsXmlGenerator asks for SNAPSHOT, LOGGER and TREE and casts the
    /// result to the matching interface.
    /// </summary>
    public enum MemoryType
    {
        NOMEMORY,
        CELLS,
        BANKSANDCELLS,
        FILESYSTEM,
        TREE,
        LOGGER,
        SNAPSHOT
    }
}
