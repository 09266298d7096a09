using System;
using Telbetor.Memory.MPI51X;

namespace Telbetor.Logging.MPI51X
{
    internal class LoggerXmlGeneratorMPI51X
    {
        public static void GenerateLoggerResults(LoggerResultSet set, FetcherXmlDocument xmlDocument)
        {
            // Any other set type adds nothing to the document and does not throw.
            if ((set.Type == LoggerResultSet.ResultSetType.U) || (set.Type == LoggerResultSet.ResultSetType.I))
            {
                xmlDocument.AddResultSet(new TextWithSubscripts(set.Results[0].Name, null));

                GenerateLoggerSampleTimeResult(set.SecondsFrom1970, xmlDocument);
                GenerateLoggerStartDistanceTimeResult(set.SecondsFromLoggStart, xmlDocument);
                
                // Only Results[0] is read, and its Name must match a case in
                // GenerateLoggerNumericResult, or a FetchException is thrown.
                GenerateLoggerNumericResult(set.Results[0].Name, set.Results[0].Value, xmlDocument);
            }
            else if (set.Type == LoggerResultSet.ResultSetType.ALL)
            {
                xmlDocument.AddResultSet(new TextWithSubscripts("ALL", null));

                // Results are read by position: 0 as U, 1 as I, 2 as P and 3 as the phase angle,
                // so a set with fewer than four entries makes the indexing throw.
                double U = set.Results[0].Value;
                double I = set.Results[1].Value;
                float P = set.Results[2].Value;
                double fi = set.Results[3].Value;

                // Math.Cos and Math.Sin take radians, so fi must be in radians. For example, U =
                // 230, I = 2 and fi = 0 give cos φ = 1, S = 460, Pcalc = 460 and Q = 0.
                double cos_fi = Math.Cos(fi);
                double S = U * I;
                double Pcalc = S * cos_fi;
                // A negative fi makes Q negative, and the Q case then shows it with a leading
                // minus.
                double Q = S * Math.Sin(fi);

                GenerateLoggerSampleTimeResult(set.SecondsFrom1970, xmlDocument);
                GenerateLoggerStartDistanceTimeResult(set.SecondsFromLoggStart, xmlDocument);
                GenerateLoggerNumericResult(set.Results[0].Name, set.Results[0].Value, xmlDocument);
                GenerateLoggerNumericResult(set.Results[1].Name, set.Results[1].Value, xmlDocument);
                GenerateLoggerNumericResult(set.Results[2].Name, set.Results[2].Value, xmlDocument);
                // Derived values are narrowed to float for the formatter, and the computed active
                // power goes out under the name P after the stored Results[2] entry.
                GenerateLoggerNumericResult("cos φ", (float)cos_fi, xmlDocument);
                GenerateLoggerNumericResult("P", (float)Pcalc, xmlDocument);
                GenerateLoggerNumericResult("Q", (float)Q, xmlDocument);
                GenerateLoggerNumericResult("S", (float)S, xmlDocument);
            }
        }

        /// <summary>
        /// Both time entries write the raw seconds as text in unit s; only the subscript and the
        /// text index differ.
        /// </summary>
        private static void GenerateLoggerSampleTimeResult(long value, FetcherXmlDocument xmlDocument)
        {
            xmlDocument.AddTimeResult(new TextWithSubscripts("t", "sample"),
                value.ToString(), "s", TelbetorCommonTextIndex.TS_TIMERESULT_SAMPLE);
        }

        private static void GenerateLoggerStartDistanceTimeResult(long value, FetcherXmlDocument xmlDocument)
        {
            xmlDocument.AddTimeResult(new TextWithSubscripts("t", "start distance"),
                value.ToString(), "s", TelbetorCommonTextIndex.TS_TIMERESULT_STARTDISTANCE);
        }

        /// <summary>
        /// Each case picks its range table and unit, then passes the raw value together with the
        /// formatted value and unit to AddNumericResult.
        /// </summary>
        private static void GenerateLoggerNumericResult(string name, float value, FetcherXmlDocument xmlDocument)
        {
            NumericResultFormat format;

            switch (name)
            {
                case "U":
                    format = ResultFormater.Format(MPI51XRanges.MPI51XVoltageRanges, value);

                    xmlDocument.AddNumericResult(new TextWithSubscripts(name, null),
                        value, "V", format.Value, format.Unit, 1,
                        TelbetorCommonTextIndex.TS_NUMERICRESULT_VOLTAGE);
                    break;

                case "I":
                    format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerIRanges, value);

                    xmlDocument.AddNumericResult(new TextWithSubscripts(name, null),
                        value, "A", format.Value, format.Unit, 1,
                        TelbetorCommonTextIndex.TS_NUMERICRESULT_CURRENT);
                    break;

                case "f":
                    format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerFrequencyRanges, (float)value);

                    xmlDocument.AddNumericResult(new TextWithSubscripts(name, null),
                        value, "Hz", format.Value, format.Unit, 1,
                        TelbetorCommonTextIndex.TS_NUMERICRESULT_FREQUENCY);
                    break;

                case "P":
                    // The range table is applied to the magnitude; for example, -12.5 is formatted
                    // as 12.5, and whatever text that yields gets a leading minus.
                    if (value < 0)
                    {
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerPRanges, -value);

                        // No minus is added to an overflow marker or to a value that rounds to
                        // 0.00, so a tiny negative power shows as 0.00.
                        if ((format.Value != "OFL") && (format.Value != "0.00"))
                            format.Value = "-" + format.Value;
                    }
                    else
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerPRanges, value);

                    xmlDocument.AddNumericResult(new TextWithSubscripts(name, null),
                        value, "W", format.Value, format.Unit, 1,
                        TelbetorCommonTextIndex.TS_NUMERICRESULT_ACTIVEPOWER);
                    break;

                case "S":
                    // Apparent power uses the same sign handling as P.
                    if (value < 0)
                    {
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerSRanges, -value);

                        if ((format.Value != "OFL") && (format.Value != "0.00"))
                            format.Value = "-" + format.Value;
                    }
                    else
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerSRanges, value);

                    xmlDocument.AddNumericResult(new TextWithSubscripts(name, null),
                        value, "VA", format.Value, format.Unit, 1,
                        TelbetorCommonTextIndex.TS_NUMERICRESULT_APPARENTPOWER);
                    break;

                case "Q":
                    if (value < 0)
                    {
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerQRanges, -value);

                        if ((format.Value != "OFL") && (format.Value != "0.00"))
                            format.Value = "-" + format.Value;
                    }
                    else
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerQRanges, value);

                    xmlDocument.AddNumericResult(new TextWithSubscripts(name, null),
                        value, "var", format.Value, format.Unit, 1,
                        TelbetorCommonTextIndex.TS_NUMERICRESULT_REACTIVEPOWER);
                    break;

                // cos φ is formatted as given, so a negative value reaches the formatter
                // unchanged, and its unit is an empty string.
                case "cos φ":
                    format = ResultFormater.Format(MPI51XRanges.MPI51XLoggercosfiRanges, value);

                    xmlDocument.AddNumericResult(new TextWithSubscripts(name, null),
                        value, "", format.Value, format.Unit, 1,
                        TelbetorCommonTextIndex.TS_NUMERICRESULT_COSFI);
                    break;

                // Any other name aborts with INVALIDPARAMETERS after earlier entries of the set
                // have already been added to the document.
                default:
                    throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
        }
    }
}
