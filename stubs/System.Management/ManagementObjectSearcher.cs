// Stand-in for Windows' WMI (the System.Management package), compiled in its place off Windows.
// WMI is part of the Windows host and does not exist here: every query answers an empty collection
// (no USB device is known to WMI), so the serial-port scan and drive detection that follow still run.
// Only the members DeviceEnumerator uses.
using System.Collections;
using System.Collections.Generic;

namespace System.Management
{
    /// <summary>
    /// Runs a WMI query; here no WMI exists, so no object is ever found.
    /// </summary>
    public class ManagementObjectSearcher
    {
        private string m_QueryString;

        public ManagementObjectSearcher(string queryString)
        {
            m_QueryString = queryString;
        }

        /// <summary>
        /// The objects the query selects: none here.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection();
        }
    }

    /// <summary>
    /// Objects a WMI query returned.
    /// </summary>
    public class ManagementObjectCollection : IEnumerable
    {
        private List<ManagementObject> m_Objects = new List<ManagementObject>();

        public IEnumerator GetEnumerator()
        {
            return m_Objects.GetEnumerator();
        }
    }

    /// <summary>
    /// One WMI object, its properties read by name.
    /// </summary>
    public class ManagementObject
    {
        private Dictionary<string, object> m_Properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            get { return m_Properties[propertyName]; }
        }
    }
}
