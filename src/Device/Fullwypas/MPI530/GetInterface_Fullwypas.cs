/*
 * Reports an MPI530's firmware version and serial number from the SDS identity captured when the
 * disc was detected. Before returning either value, it asks the detector whether that device is
 * still connected. The firmware retriever also enforces the minimum version.
 */
using System;
using Telbetor.Common;
using static Telbetor.Common.Progress;
using Telbetor.Common.FileSystem;
using Telbetor.Common.FileSystem.SDS;
using Telbetor.Common.FileSystem.FileSystemSerialAccess;
using Telbetor.Logging.Fullwypas;
using Telbetor.Memory.Fullwypas;

namespace Telbetor.Device.Fullwypas.MPI530
{
    #region MPI530 - SYS FW RETRIEVER ON PC

    class MPI530USBFirmwareVersionRetriever : IFirmwareVersionRetriever
    {
        protected SDSDeviceID m_SDSDeviceID;

        public MPI530USBFirmwareVersionRetriever(Telbetor.Common.FileSystem.SDS.SDSDeviceID sdsDeviceID)
        {
            m_SDSDeviceID = sdsDeviceID;
        }

        public string RetrieveFirmwareVersion()
        {
            if (m_SDSDeviceID != null)
            {
                // The version is checked before the connection, so an outdated identity throws
                // even when the device is no longer present.
                if (String.Compare(m_SDSDeviceID.SoftwareVersion, MPI530Constraints.MinimalFirmwareVersion) < 0)
                {
                    throw new FetchException(ErrorID.FIRMWAREUPGRADEREQUIRED);
                }
                else if (SDSDeviceDetector.IsSDSDeviceConnected(56,
                                                                m_SDSDeviceID.SerialNumber,
                                                                m_SDSDeviceID.Connection,
                                                                m_SDSDeviceID.SoftwareVersion))
                {
                    return m_SDSDeviceID.SoftwareVersion;
                }
            }

            return null;
        }
    }
    #endregion

    class MPI530USBSerialNumberRetriever : ISerialNumberRetreiver
    {
        protected SDSDeviceID m_SDSDeviceID;

        public MPI530USBSerialNumberRetriever(Telbetor.Common.FileSystem.SDS.SDSDeviceID sdsDeviceID)
        {
            m_SDSDeviceID = sdsDeviceID;
        }

        public string RetrieveSerialNumber()
        {
            if (m_SDSDeviceID != null)
            {
                byte commandCode = 20;
                // A text comparison picks the detector code: a version above "1.04", e.g. "1.05",
                // uses 56, otherwise 20. SoftwareVersion must not be null here, because CompareTo
                // is called on it.
                if (m_SDSDeviceID.SoftwareVersion.CompareTo("1.04") > 0)
                {
                    commandCode = 56;
                }

                if (SDSDeviceDetector.IsSDSDeviceConnected(commandCode,
                                                           m_SDSDeviceID.SerialNumber,
                                                           m_SDSDeviceID.Connection,
                                                           m_SDSDeviceID.SoftwareVersion))
                {
                    return m_SDSDeviceID.SerialNumber;
                }
            }

            return null;
        }
    }
}
