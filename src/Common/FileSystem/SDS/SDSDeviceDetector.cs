using System;
using System.Collections.Generic;
using System.IO;

namespace Telbetor.Common.FileSystem.SDS
{
    /// <summary>
    /// Finds the meters that show their memory as drives. A drive that holds the MPI-530's serial number
    /// file (A0:/Serial/Serial.arch, where its factory reads it) is the meter's first partition; the removable
    /// drives that follow it are its next partitions (A1..A3).
    /// </summary>
    static class SDSDeviceDetector
    {
        private static readonly string m_SerialNumberFileName = Path.Combine("Serial", "Serial.arch");
        private const int m_PartitionsCount = 4;

        /// <summary>
        /// Lists the meters whose drives are present now.
        /// </summary>
        public static SDSDeviceID[] DetectSDSDevices()
        {
            List<SDSDeviceID> devices = new List<SDSDeviceID>();
            DriveInfo[] drives = DriveInfo.GetDrives();
            for (int i = 0; i < drives.Length; i++)
            {
                string serialFile = Path.Combine(drives[i].RootDirectory.FullName, m_SerialNumberFileName);
                if (!drives[i].IsReady || !File.Exists(serialFile))
                {
                    continue;
                }
                SDSDeviceID device = new SDSDeviceID();
                device.ID = (int)MeterModel.MPI530;
                device.Connection = DeviceID.ConnectionType.SDSDEVICE;
                device.SerialNumber = File.ReadAllText(serialFile).Trim('\0', ' ', '\r', '\n');
                device.Discs = drives[i].Name.Substring(0, 1);
                for (int j = i + 1; j < drives.Length && device.Discs.Length < m_PartitionsCount; j++)
                {
                    if (drives[j].DriveType != DriveType.Removable || !drives[j].IsReady)
                    {
                        break;
                    }
                    device.Discs += drives[j].Name.Substring(0, 1);
                }
                devices.Add(device);
            }
            return devices.ToArray();
        }

        /// <summary>
        /// Tells whether the meter of the given serial number still shows its drives.
        /// </summary>
        /// <param name="commandCode">The meter's query the caller answers from the device record (the detection is the same for all).</param>
        public static bool IsSDSDeviceConnected(int commandCode, string serialNumber, DeviceID.ConnectionType connection, string softwareVersion)
        {
            foreach (SDSDeviceID device in DetectSDSDevices())
            {
                if (device.SerialNumber == serialNumber && device.Connection == connection)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
