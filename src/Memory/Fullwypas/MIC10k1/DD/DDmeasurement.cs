/*
 * Holds one DD reading as a read-only float, with the result ID passed to the RisoWiresPair base.
 */
using Telbetor.Memory.Common.Riso;

namespace Telbetor.Memory.Fullwypas.MIC10k1.DD
{
    internal class DDmeasurement : RisoWiresPair
    {
        private float m_PairValue;

        public DDmeasurement(float valueDD, ResultID baseID)
            : base(baseID)
        {
            m_PairValue = valueDD;
        }

        public float PairValue
        {
            get { return m_PairValue; }
        }
    }
}
