/*
 * Node of a results tree. Each object holds paths, a description, child objects and measurement
 * points; children and points keep their insertion order and are exposed as array copies.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Telbetor.Memory.Tree.ResultsXmlModel
{
    [ComVisible(false)]
    public class ResultsMeasurementObject
    {
        protected string[] m_Paths;
        protected string m_Description;
        protected List<ResultsMeasurementObject> m_SubObjectList = new List<ResultsMeasurementObject>();
        protected List<ResultsMeasurementPoint> m_MeasurementPointList = new List<ResultsMeasurementPoint>();

        public ResultsMeasurementObject() { }

        /// <summary>
        /// Adds without any check, so null or repeated entries are kept as given.
        /// </summary>
        public void AddSubObject(ResultsMeasurementObject subObject)
        {
            m_SubObjectList.Add(subObject);
        }

        public void AddMeasurementPoint(ResultsMeasurementPoint measurementPoint)
        {
            m_MeasurementPointList.Add(measurementPoint);
        }

        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }

        public ResultsMeasurementObject[] SubObjects
        {
            get
            {
                // An empty list yields null rather than an empty array, so callers must check for
                // null. Otherwise a new array is returned on each read, and changing it does not
                // change the node.
                if (m_SubObjectList.Count == 0) return null;
                return m_SubObjectList.ToArray();
            }
        }

        public ResultsMeasurementPoint[] MeasurementPoints
        {
            get
            {
                if (m_MeasurementPointList.Count == 0) return null;
                return m_MeasurementPointList.ToArray();
            }
        }

        public string[] Paths
        {
            get { return m_Paths; }
            set { m_Paths = value; }
        }
    }

}
