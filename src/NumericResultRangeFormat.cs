using System.Runtime.InteropServices;

namespace Telbetor
{
    /// <summary>
    /// One range of a meter's range table: values in [MinValue, MaxValue) are shown in Unit,
    /// divided by Multiplicity, with Resolution digits after the point.
    /// </summary>
    [ComVisible(false)]
    public class NumericResultRangeFormat
    {
        /// <summary>
        /// lower bound of the range (base unit)
        /// </summary>
        public float MinValue;

        /// <summary>
        /// upper bound of the range (base unit), not included
        /// </summary>
        public float MaxValue;

        /// <summary>
        /// unit shown for the range (Ω, kΩ, mA ...)
        /// </summary>
        public string Unit;

        /// <summary>
        /// factor between the base unit and the shown unit (k = 1000, m = 0.001 ...)
        /// </summary>
        public float Multiplicity;

        /// <summary>
        /// digits after the decimal point
        /// </summary>
        public int Resolution;

        public NumericResultRangeFormat(float minValue, float maxValue, string unit, float step, int digitsAfterPoint)
        {
            this.MinValue = minValue;
            this.MaxValue = maxValue;
            this.Unit = unit;
            // step becomes Multiplicity, the divisor for shown values. For example, a kΩ range
            // with step 1000 and Resolution 2 shows 1234 Ω as 1.23 kΩ.
            this.Multiplicity = step;
            this.Resolution = digitsAfterPoint;
        }
    }
}
