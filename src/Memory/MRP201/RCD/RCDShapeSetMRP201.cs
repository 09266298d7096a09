/*
 * Pairs an RCD waveform shape with its array of MRP201 per-test results. Both are set once in the
 * constructor and exposed through read-only properties; the array is stored as passed, with no
 * null check.
 */
using System;
using Telbetor.Memory.Common.RCD;

namespace Telbetor.Memory.MRP201.RCD {
	class RCDShapeSetMRP201 {

		private RCDShapeType m_Shape;

		private RCDShapeResultMRP201[] m_ShapeResults;

		public RCDShapeSetMRP201(RCDShapeType shape, RCDShapeResultMRP201[] shapeResults) {

			m_Shape = shape;
			
			m_ShapeResults = shapeResults;
		}

		public RCDShapeType Shape {

			get {
				return m_Shape;
			}
		}

		public RCDShapeResultMRP201[] ShapeResults {

			get {
				return m_ShapeResults;
			}
		}

	}
}
