/*
 * Describes one connected meter: its model number, firmware version, serial number, port, PIN and
 * connection kind. ToString casts the model number to MeterModel for display. The == and !=
 * operators compare identifying fields by value, while Equals and GetHashCode keep reference
 * identity.
 */
using System;

namespace Telbetor
{
    class DeviceID
    {
        /// <summary>
        /// How the meter is reached.
        /// </summary>
        public enum ConnectionType
        {
            COM,
            OR1,
            SDS,
            MMC,
            USB,
            SDSFILE,
            SDSDEVICE
        }

        #region Fields
        public int ID;
        public string SoftwareVersion = string.Empty;
        public string SerialNumber = string.Empty;
        public string SerialPortName = string.Empty;
        public string PinCode = string.Empty;
        public ConnectionType Connection;
        public string SourcePath = string.Empty;
        #endregion Fields

        #region Constructors
        public DeviceID()
        {
        }
        #endregion Constructors

        #region PublicPropertyOverrides
        public override string ToString()
        {
            // The version and serial parts appear only when non-empty, e.g. version "2.1" on port
            // "COM3" with no serial gives the model name followed by " Ver. 2.1 on COM3".
            return ((MeterModel)ID).ToString() + (SoftwareVersion != "" ? " Ver. " + SoftwareVersion : "") + " on " + SerialPortName + (SerialNumber != string.Empty ? " Serial: " + SerialNumber.ToString() : "");
        }

	public static bool operator ==(DeviceID a, DeviceID b)
	{
           // Two nulls are equal, and null against an instance is not; Connection and SourcePath
           // take no part in the comparison.
           if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
              return object.ReferenceEquals(a, b);
           if (a.ID == b.ID
              && a.SerialPortName == b.SerialPortName
              && a.SerialNumber == b.SerialNumber
              && a.PinCode == b.PinCode
              && a.SoftwareVersion == b.SoftwareVersion)
           {
	      return true;
           }
	   return false;	
	}

	public static bool operator !=(DeviceID a, DeviceID b)
	{
		return !(a==b);
	}

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion PublicPropertyOverrides

    }
}
