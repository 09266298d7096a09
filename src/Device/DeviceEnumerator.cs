/*
 * Discovers devices attached to the machine and sorts them into four static lists that all members
 * of the class share. DetectDevices clears the lists and runs the SDS file-system scan only for an
 * MPI520 search. It then classifies ports from two WMI queries by substrings of their Plug and
 * Play device ID, and finally files each remaining system serial port as an unknown device. The
 * static properties and the IsPort checks only read those lists, so they reflect the latest
 * DetectDevices call and report nothing before the first one.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using Telbetor.Common.FileSystem;
using Telbetor.Common.FileSystem.SDS;
using System.Management;


namespace Telbetor.Device
{
    class DeviceEnumerator
    {
        /// <summary>
        /// Filled only when DetectDevices searches for an MPI520; every call clears it first, so it
        /// stays empty after any other search.
        /// </summary>
        private static List<SDSDeviceID> m_SDSDetectedDevices = new List<SDSDeviceID>();
        /// <summary>
        /// Ports matched to a known model by either WMI query; IsPortUSBCDC and the final
        /// GetPortNames pass both read this list.
        /// </summary>
        private static List<DeviceID> m_CDCDetectedDevices = new List<DeviceID>();
        /// <summary>
        /// Ports whose device ID contains "_fffe", stored with MeterModel.UNKNOWN; IsPortDongleOR1
        /// reads this list.
        /// </summary>
        private static List<DeviceID> m_OR1DetectedDevices = new List<DeviceID>();
        /// <summary>
        /// System port names that matched neither the CDC list nor the OR1 list.
        /// </summary>
        private static List<DeviceID> m_SerialPortDetectedDevices = new List<DeviceID>();

        public DeviceID[] DetectedDevices
        {
            get
            {

                return null;
            }
        }

        public static DeviceID[] SerialPortDetectedDevices
        {
            get
            {
                // ToArray builds a new array on each call, so callers cannot change the shared
                // list through it; the result is an empty array, not null, when nothing was found.
                // The other three list properties follow the same rule.
                return m_SerialPortDetectedDevices.ToArray();
            }
        }

        public static DeviceID[] OR1DetectedDevices
        {
            get
            {
                return m_OR1DetectedDevices.ToArray();
            }
        }

        public static DeviceID[] CDCDetectedDevices
        {
            get
            {
                return m_CDCDetectedDevices.ToArray();
            }
        }

        public static DeviceID[] SDSDetectedDevices
        {
            get
            {
                return m_SDSDetectedDevices.ToArray();
            }
        }

        /// <summary>
        /// Rebuilds all four lists from scratch. searchedDevice.ID only decides whether the SDS
        /// scan runs; every other step runs for any argument. The CDC and OR1 lists must be
        /// complete before the final GetPortNames pass, because that pass files a port as a plain
        /// serial port only when neither list holds it.
        /// </summary>
        public static void DetectDevices(DeviceID searchedDevice)
        {
            // Clearing first keeps results of an earlier call from mixing with this one, even in
            // categories this call does not fill.
            m_SerialPortDetectedDevices.Clear();
            m_SDSDetectedDevices.Clear();
            m_OR1DetectedDevices.Clear();
            m_CDCDetectedDevices.Clear();

            // Both variables are reused, first for the Win32_SerialPort query and then for the
            // Win32_PNPEntity query.
            ManagementObjectCollection queryCollection;
            ManagementObjectSearcher managementObjectSearcher;

            #region Szukanie po systemie plików

            //Skaneruj tylko w przy szukaniu MEMDM MPI520
            if (searchedDevice.ID == (int)MeterModel.MPI520)
            {
                SDSDeviceID[] detectedDevices = SDSDeviceDetector.DetectSDSDevices();
                // When the scan returns null or nothing, one MPI520 entry with empty Discs and the
                // fixed serial number "AH0000" is added instead, so the SDS list is never empty
                // after an MPI520 search.
                if (detectedDevices == null || detectedDevices.Length == 0)
                {
                    SDSDeviceID device = new SDSDeviceID();
                    device.Discs = "";
                    device.ID = (int)MeterModel.MPI520;
                    device.SerialNumber = "AH0000";
                    detectedDevices = new SDSDeviceID[] { device };
                }
                m_SDSDetectedDevices.AddRange(detectedDevices);
            }

            #endregion

            #region Wg informacji WMI
            //Serial Port Enumeration
            managementObjectSearcher = new ManagementObjectSearcher("Select * from Win32_SerialPort");
            //Execute...
            queryCollection = managementObjectSearcher.Get();
            if (queryCollection != null)
                foreach (ManagementObject item in queryCollection)
                {
                    DeviceID device = new DeviceID();
                    object propDeviceID = item["PNPDeviceID"];
                    // Lowercasing lets the substring tests below use lowercase hex such as "_001a"
                    // however WMI cases the ID.
                    string hardwareID = propDeviceID.ToString().ToLower();
                    // IDs without "_1834" are ignored in this query, but their ports can still
                    // reach the serial list in the final pass.
                    if (hardwareID.Contains("_1834"))
                    {
                        // The branches are tested in order and the first match wins, so an ID
                        // containing several of these substrings gets the earliest model. An ID
                        // matching none is dropped. The WMI DeviceID value, such as "COM3",
                        // becomes the port name.
                        if (hardwareID.Contains("_000f"))
                        {
                            device.ID = (int)MeterModel.MRU120;
                            device.SerialPortName = item["DeviceID"].ToString();
                            m_CDCDetectedDevices.Add(device);
                        }
                        else if (hardwareID.Contains("_0011"))
                        {
                            device.ID = (int)MeterModel.MIC20;
                            device.SerialPortName = item["DeviceID"].ToString();
                            m_CDCDetectedDevices.Add(device);
                        }
                        else if (hardwareID.Contains("_0012"))
                        {
                            device.ID = (int)MeterModel.MIC30;
                            device.SerialPortName = item["DeviceID"].ToString();
                            m_CDCDetectedDevices.Add(device);
                        }
                        else if (hardwareID.Contains("_0013"))
                        {
                            device.ID = (int)MeterModel.MRU200;
                            device.SerialPortName = item["DeviceID"].ToString();
                            m_CDCDetectedDevices.Add(device);
                        }
                        else if (hardwareID.Contains("_001a"))
                        {
                            device.ID = (int)MeterModel.MZC303S;
                            device.SerialPortName = item["DeviceID"].ToString();
                            m_CDCDetectedDevices.Add(device);
                        }
                        else if (hardwareID.Contains("_fffe"))
                        {
                            // The only branch that adds to the OR1 list instead of the CDC list,
                            // and it leaves the model unknown.
                            device.ID = (int)MeterModel.UNKNOWN;
                            device.SerialPortName = item["DeviceID"].ToString();
                            m_OR1DetectedDevices.Add(device);
                        }
                        else if (hardwareID.Contains("_001f"))
                        {
                            device.ID = (int)MeterModel.MIC2510;
                            device.SerialPortName = item["DeviceID"].ToString();
                            m_CDCDetectedDevices.Add(device);
                        }
                        else if (hardwareID.Contains("_0029"))
                        {
                            device.ID = (int)MeterModel.MZC304;
                            device.SerialPortName = item["DeviceID"].ToString();
                            m_CDCDetectedDevices.Add(device);
                        }
                        else if (hardwareID.Contains("_002a"))
                        {
                            device.ID = (int)MeterModel.MZC305;
                            device.SerialPortName = item["DeviceID"].ToString();
                            m_CDCDetectedDevices.Add(device);
                        }
                    }
                }
            #region erLOG4 i USB
            //Szukanie po nazwie portu
            managementObjectSearcher = new ManagementObjectSearcher("Select * from Win32_PNPEntity");
            //Execute...
            queryCollection = managementObjectSearcher.Get();
            // This second pass covers all Plug and Play entities for the models whose COM port has
            // to be taken from the entity's display name.
            if (queryCollection != null)
                foreach (ManagementObject item in queryCollection)
                {
                    DeviceID device = new DeviceID();
                    object propDeviceID = item["PNPDeviceID"];
                    string hardwareID = propDeviceID.ToString().ToLower();
                    if (hardwareID.Contains("_1834"))
                    {
                        if (hardwareID.Contains("_0016"))
                        {
                            device.ID = (int)MeterModel.PEM01;
                            string name = item["Name"].ToString();
                            // Entities whose Name lacks "COM" are skipped, so a matching device
                            // with no port in its name is not recorded.
                            if (name.Contains("COM"))
                            {
                                // Takes the text after the first '(' and strips the trailing ')'.
                                // For Name "Meter (COM7)", Split gives ["Meter ", "COM7)"], and
                                // the result is "COM7".
                                device.SerialPortName = name.Split('(')[1].TrimStart('(').TrimEnd(')');
                                m_CDCDetectedDevices.Add(device);
                            }
                        }
                        else if (hardwareID.Contains("_0017"))
                        {
                            device.ID = (int)MeterModel.PRT01;
                            string name = item["Name"].ToString();
                            if (name.Contains("COM"))
                            {
                                device.SerialPortName = name.Split('(')[1].TrimStart('(').TrimEnd(')');
                                m_CDCDetectedDevices.Add(device);
                            }
                        }
                        else if (hardwareID.Contains("_0019"))
                        {
                            device.ID = (int)MeterModel.PZM01;
                            string name = item["Name"].ToString();
                            if (name.Contains("COM"))
                            {
                                device.SerialPortName = name.Split('(')[1].TrimStart('(').TrimEnd(')');
                                m_CDCDetectedDevices.Add(device);
                            }
                        }
                        else if (hardwareID.Contains("_001b"))
                        {
                            device.ID = (int)MeterModel.PRT02;
                            string name = item["Name"].ToString();
                            if (name.Contains("COM"))
                            {
                                device.SerialPortName = name.Split('(')[1].TrimStart('(').TrimEnd(')');
                                m_CDCDetectedDevices.Add(device);
                            }
                        }
                        else if (hardwareID.Contains("_001c"))
                        {
                            device.ID = (int)MeterModel.PRT03;
                            string name = item["Name"].ToString();
                            if (name.Contains("COM"))
                            {
                                device.SerialPortName = name.Split('(')[1].TrimStart('(').TrimEnd(')');
                                m_CDCDetectedDevices.Add(device);
                            }
                        }
                        else if (hardwareID.Contains("_0022"))
                        {
                            device.ID = (int)MeterModel.PAT800;
                            string name = item["Name"].ToString();
                            if (name.Contains("COM"))
                            {
                                device.SerialPortName = name.Split('(')[1].TrimStart('(').TrimEnd(')');
                                m_CDCDetectedDevices.Add(device);
                            }
                        }
                        else if (hardwareID.Contains("_0023"))
                        {
                            device.ID = (int)MeterModel.PAT805;
                            string name = item["Name"].ToString();
                            if (name.Contains("COM"))
                            {
                                device.SerialPortName = name.Split('(')[1].TrimStart('(').TrimEnd(')');
                                m_CDCDetectedDevices.Add(device);
                            }
                        }
                    }
                }
            #endregion
            //DongleOR1 i inne (ale nie USB)
            string[] ports = SerialPort.GetPortNames();
            // Each port name from the OS is checked against both lists built from WMI; the SDS
            // list is not consulted here.
            if (ports != null)
                for (int i = 0; i < ports.Length; i++)
                {
                    // Set true by a match in either the CDC list or the OR1 list, so ports in
                    // either list stay out of the serial list.
                    bool inCDC = false;
                    foreach (DeviceID item in m_CDCDetectedDevices)
                    {
                        // Plain string equality is case-sensitive, so "COM3" and "com3" do not
                        // match.
                        if (item.SerialPortName == ports[i])
                            inCDC = true;
                    }

                    foreach (DeviceID item in m_OR1DetectedDevices)
                    {
                        if (item.SerialPortName == ports[i])
                            inCDC = true;
                    }

                    // Example: GetPortNames returns COM1 and COM5, and COM5 was already found as
                    // an MRU120. Only COM1 is added here, as UNKNOWN.
                    if (!inCDC)
                    {
                        DeviceID device = new DeviceID();
                        device.ID = (int)MeterModel.UNKNOWN;
                        device.SerialPortName = ports[i];
                        m_SerialPortDetectedDevices.Add(device);
                    }
                }
            #endregion
        }

        /// <summary>
        /// Answers from the CDC list of the last DetectDevices call without querying hardware. It
        /// returns false before any detection and for a name that differs in case or spelling.
        /// </summary>
        public static bool IsPortUSBCDC(string  portName)
        {
            // Early exit; the loop below would also return false for an empty list.
            if (m_CDCDetectedDevices.Count == 0) return false;
            foreach (var device in m_CDCDetectedDevices)
            {
                if (device.SerialPortName == portName) return true;
            }
            return false;
        }

        /// <summary>
        /// Same lookup as IsPortUSBCDC, but against the OR1 list.
        /// </summary>
        public static bool IsPortDongleOR1(string portName)
        {
            if (m_OR1DetectedDevices.Count == 0) return false;
            foreach (var device in m_OR1DetectedDevices)
            {
                if (device.SerialPortName == portName)
                    return true;
            }
            return false;
        }
    }
}
