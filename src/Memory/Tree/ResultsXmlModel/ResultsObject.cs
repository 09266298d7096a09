/*
 * A node of the results tree. Each object holds child objects and measurement points, appended
 * through AddSubObject and AddPoint, plus a name and a full path. The array properties hand out
 * copies or null, counts are reported as UInt16, and PointsCountForWholeSubTree recurses through
 * the children by way of the static helper.
 */
using Telbetor.Common.FileSystem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics.Contracts;
using Telbetor.Memory.ResultsXmlModel;

namespace Telbetor.Memory.Tree.ResultsXmlModel
{
    [ComVisible(false)]
    public class ResultsObject
    {
        // Default Constructor

        public ResultsObject()
        {
            // NO CODE - Must be empty
        }

        // Public Methods

        public void AddSubObject(ResultsObject subObject)
        {
            // Null is accepted and stored, and would make the whole-subtree count throw when the
            // loop reaches it.
            m_SubObjectList.Add(subObject);
        }

        public void AddPoint(ResultsPoint measurementPoint)
        {
            m_PointList.Add(measurementPoint);
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public UInt16 SubObjectsCount
        {
            get
            {
                Contract.Ensures(Contract.Result<UInt16>() <= UInt16.MaxValue);

                // The cast keeps only the low 16 bits, so more than 65535 children would wrap.
                return (UInt16)m_SubObjectList.Count;
            }
        }

        public ResultsObject[] SubObjects
        {
            get
            {
                // Returns null rather than an empty array when nothing was added. Otherwise it
                // returns a new copy, so editing that copy leaves this object unchanged.
                if (m_SubObjectList.Count == 0)
                {
                    return null;
                }
                else
                {
                    return m_SubObjectList.ToArray();
                }
            }
        }

        public ResultsPoint[] Points
        {
            get
            {
                // Follows the same null-when-empty, copy-otherwise rule as SubObjects.
                if (m_PointList.Count == 0)
                {
                    return null;
                }
                else
                {
                    return m_PointList.ToArray();
                }
            }
        }

        public UInt16 PointsCount
        {
            get
            {
                Contract.Ensures(Contract.Result<UInt16>() <= UInt16.MaxValue);
                Contract.Ensures(Contract.Result<UInt16>() >= 0);

                return (UInt16)m_PointList.Count;
            }
        }

        public UInt16 PointsCountForWholeSubTree
        {
            get
            {
                Contract.Ensures(Contract.Result<UInt16>() <= UInt16.MaxValue);
                Contract.Ensures(Contract.Result<UInt16>() >= 0);

                // Counts this object's points plus those of all descendants: two points here and
                // children holding three and one give 6. In the default unchecked context the
                // UInt16 sum wraps past 65535.
                return (UInt16)(this.PointsCount + GetPointsCountForWholeSubTree(m_SubObjectList));
            }
        }

        public string Path
        {
            get { return this.m_Path; }
            set { this.m_Path = value; }
        }

        /// <summary>
        /// Adds each object's whole-subtree count, so an empty collection yields 0.
        /// </summary>
        public static UInt16 GetPointsCountForWholeSubTree(IEnumerable<ResultsObject> collection)
        {
            UInt16 pointsCount = 0;

            foreach (ResultsObject obj in collection)
            {
                pointsCount += obj.PointsCountForWholeSubTree;
            }

            return pointsCount;
        }

        // Protected Fields

        protected string                m_Path; // full path        
        protected string                m_Name;

        protected List<ResultsObject>   m_SubObjectList  = new List<ResultsObject>();
        protected List<ResultsPoint>    m_PointList      = new List<ResultsPoint>();
    }
}
