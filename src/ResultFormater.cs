/*
 * Turns a float measurement into display text, unit and multiplicity using a table of ranges. The
 * first range whose half-open interval [MinValue, MaxValue) contains the value is chosen. The
 * value is divided by that range's multiplicity and printed with its number of decimals, using a
 * period separator and no grouping. Values outside every range become underflow or overflow
 * markers, and infinity or NaN gives an error result. One overload can subtract half a digit
 * before rounding, and the other can drop one decimal.
 */
namespace Telbetor
{
    using System;
    using System.Globalization;
    using Memory;

	internal class ResultFormater
	{
        /// <summary>
        /// Private constructor, since only the static methods are used.
        /// </summary>
        private ResultFormater()
        {
        }

        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value)
        {
            return Format(false, ranges, value);
        }

        public static NumericResultFormat FormatMIC(NumericResultRangeFormat[] ranges, float value)
        {
            return Format(true, ranges, value);
        }

        /// <summary>
        /// ranges must be non-empty, otherwise ranges[0] throws. Ranges are checked in order, so
        /// where ranges overlap the first match wins.
        /// </summary>
        public static NumericResultFormat Format(bool MICRound, NumericResultRangeFormat[] ranges, float value)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }
            int index;
            // Underflow is judged only against the first range's minimum, so the table is read as
            // ascending.
            float minVal = ranges[0].MinValue;
            for (index = 0; index < ranges.Length; index++)
            {
                if (ranges[index].MinValue <= value && value < ranges[index].MaxValue)
                {
                    break;
                }
            }
            CultureInfo ci = new CultureInfo("en-US");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            if (index == ranges.Length)
            {
                // Any other unmatched value, including one in a gap between ranges, gives '>' with
                // the last range's top minus half a digit. For example, max 0.6005, multiplicity
                // 0.001 and 0 decimals give 600.5 - 0.5 = 600, shown as ">600".
                if (value < minVal)
                {
                    return new NumericResultFormat("UFL", "", 1);
                }
                NumericResultRangeFormat rangeFormat = ranges[ranges.Length - 1];
                float step = 0.5f / (float)Math.Pow(10, rangeFormat.Resolution);
                return new NumericResultFormat(">" + (rangeFormat.MaxValue / rangeFormat.Multiplicity - step).ToString("N" + rangeFormat.Resolution, ci), rangeFormat.Unit, 1);
            }
            else
			{
				value /= ranges[index].Multiplicity;
                string resultValueFormated;
                if(MICRound)
                {
                    // bu is half of the last shown digit, e.g. 0.05 for one decimal. Values move
                    // toward zero by bu, so 12.37 becomes 12.32 and prints "12.3" instead of
                    // "12.4"; anything within ±0.05 prints as zero.
                    float bu = (float)(5 * Math.Pow(10, -(ranges[index].Resolution + 1))); 
                    if (value < -bu)
                    {
                        value = value + bu;
                    }
                    else if (value > bu)
                    {
                        value = value - bu;
                    }
                    else
                    {
                        value = 0;
                    }
                }
                resultValueFormated = value.ToString("N" + ranges[index].Resolution, ci);
                return new NumericResultFormat(resultValueFormated, ranges[index].Unit, ranges[index].Multiplicity);
			}
		}


        /// <summary>
        /// Uses the same range search without the MIC adjustment. Values above the first minimum
        /// that match no range give "OFL" instead of a '&gt;' limit.
        /// </summary>
        public static NumericResultFormat Format(NumericResultRangeFormat[] ranges, float value, bool lowerPrecision)
        {
            if (float.IsInfinity(value) || float.IsNaN(value))
            {
                return new NumericResultFormat("error", "unknown", 0);
            }
            int index;
            float minVal = ranges[0].MinValue;
            for (index = 0; index < ranges.Length; index++)
            {
                if (ranges[index].MinValue <= value && value < ranges[index].MaxValue)
                {
                    break;
                }
            }
            if (index == ranges.Length)
            {
                if (value < minVal)
                {
                    return new NumericResultFormat("UFL", "", 1);
                }
                return new NumericResultFormat("OFL", "", 1);
            }
            else
            {
                CultureInfo ci = new CultureInfo("en-US");
                ci.NumberFormat.NumberDecimalSeparator = ".";
                ci.NumberFormat.NumberGroupSeparator = "";
                value /= ranges[index].Multiplicity;
                string resultValueFormated;
                int resolution = ranges[index].Resolution;
                // lowerPrecision drops one decimal only when the range has at least one, so
                // resolution 0 stays 0; for example, 15.3 with resolution 1 prints "15".
                if (resolution > 0)
                {
                    if (lowerPrecision)
                    {
                        resolution -= 1;
                    }
                }

                resultValueFormated = value.ToString("N" + resolution, ci);
                return new NumericResultFormat(resultValueFormated, ranges[index].Unit, ranges[index].Multiplicity);
            }
        }
	}
}
