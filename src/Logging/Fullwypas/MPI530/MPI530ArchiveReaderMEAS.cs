/*
 * Turns logger archive pages into results models for display or export: a registration with its
 * header statistics and per-record readings, or a single snapshot. The public methods fetch the
 * raw page data from a Bagel and build Record or Snapshot objects, then pass them to shared static
 * builders. The registration mode stored in a record picks which result groups are produced, and
 * per-mode lookup tables keep statistics groups apart from per-record groups. Each numeric value
 * is formatted against a range table, and the formatter's "UFL" marker is shown as "---". Progress
 * for long registrations is reported through a callback as each record is read.
 */
using System;
using System.Collections.Generic;


using Telbetor;
using Telbetor.Memory; // ResultID
using Telbetor.Logging.Fullwypas.ArchiveBagel; // bagel
using Telbetor.Common;

namespace Telbetor.Logging.Fullwypas.MPI530
{
    /// <summary>
    /// Stateless apart from the static lookup tables, so one instance can serve any number of
    /// archives.
    /// </summary>
    internal class ArchiveReaderMEAS : IArchiveReaderMEAS
    {
        /// <summary>
        /// Reads every record of a registration. The last record's page supplies the record count
        /// and header data; RecordsCount is passed as recordTo and is then clamped to the last
        /// index (RecordsCount - 1) by the shared overload.
        /// </summary>
        public Telbetor.Logging.ResultsXmlModel.ResultsRegistration GetResultsRegistrationXmlModel(
            Bagel bagel, 
            Progress.ProgressCallback progressUpdater, 
            int registrationNumber)
        {
            Registration reg = bagel.GetRegistration((ushort)registrationNumber);
            Record lastRecord = new Record(reg.GetRegistrationLastRecordPageData(), (ushort)registrationNumber);
            return GetResultsRegistrationXmlModel(reg, lastRecord, progressUpdater, 0, lastRecord.RecordsCount);
        }

        /// <summary>
        /// Same as the full read, but only records recordFrom..recordTo, inclusive and zero-based,
        /// are converted; out-of-range values are clamped or rejected by the shared overload.
        /// </summary>
        public Telbetor.Logging.ResultsXmlModel.ResultsRegistration GetResultsRegistrationXmlModel(
            Bagel bagel, 
            Progress.ProgressCallback progressUpdater, 
            int registrationNumber, 
            int recordFrom, 
            int recordTo)
        {
            Registration reg = bagel.GetRegistration((ushort)registrationNumber);
            Record lastRecord = new Record(reg.GetRegistrationLastRecordPageData(), (ushort)registrationNumber);
            return GetResultsRegistrationXmlModel(reg, lastRecord, progressUpdater, recordFrom, recordTo);
        }

        protected enum DataSize
        {
            ARCHIVE_HEADER = 16,
            REGISTRATION_HEADER = 108,
            SNAPSHOT_HEADER = 8,
            RECORD = 452,
        }
        
        /// <summary>
        /// Returns null when the registration holds no records. Otherwise the header sets come
        /// first, then one ResultsRecord per record in ascending order. A negative or inverted
        /// range still returns the registration with its header but no records.
        /// </summary>
        protected Telbetor.Logging.ResultsXmlModel.ResultsRegistration GetResultsRegistrationXmlModel(
            Registration registration, 
            Record lastRecord, 
            Progress.ProgressCallback progressUpdater, 
            int recordFrom, 
            int recordTo)
        {
            // Main progress spans 0..99; the per-range element below feeds it, so a partial read
            // still reports across the whole scale.
            Progress mainProgress = new Progress(progressUpdater);
            ProgressElement mainProgressData = new ProgressElement(0, 99);
            mainProgress.AddProgressElement(mainProgressData);

            Telbetor.Logging.ResultsXmlModel.ResultsRegistration ret = null;
            // The header, built from the last record, is only read when there is at least one
            // record, so an empty registration never touches its statistics.
            if (lastRecord.RecordsCount > 0)
            {
                // Throws FetchException if the last record's mode is not a known mode, which
                // aborts the whole read.
                Telbetor.Memory.ResultsXmlModel.ResultsSet[] headerResutlsSets = GetLoggHeaderXmlModel(lastRecord);
                ret = new Telbetor.Logging.ResultsXmlModel.ResultsRegistration(registration.Number, lastRecord.RecordsCount);
                if (headerResutlsSets != null)
                {
                    foreach (Telbetor.Memory.ResultsXmlModel.ResultsSet resultsSet in headerResutlsSets)
                    {
                        ret.AddResultsSet(resultsSet);
                    }
                }

                if (lastRecord.RecordsCount > 0)
                {
                    // Both bounds must be non-negative and ordered; any other input skips record
                    // loading rather than throwing.
                    if ((recordFrom >= 0) && (recordTo >= 0) && (recordTo >= recordFrom))
                    {
                        // Clamping to the last index, e.g. 10 records with recordFrom 8 and
                        // recordTo 50, reads records 8..9; with recordFrom 15 both become 9, so
                        // one record is read.
                        if (recordTo >= lastRecord.RecordsCount) recordTo = lastRecord.RecordsCount - 1;
                        if (recordFrom >= lastRecord.RecordsCount) recordFrom = lastRecord.RecordsCount - 1;

                        // The groups come from the last record's mode and are applied to every
                        // record, so all records in the range are decoded with the same group set.
                        ResultsGroup[] groupsToLoad = GetModeSingleResultsGroups(lastRecord.RegistrationMode);

                        ProgressElement registrationFromToProgressData = new ProgressElement(recordFrom, recordTo);

                        for (int recordNumber = recordFrom; recordNumber <= recordTo; recordNumber++)
                        {
                            if (recordNumber >= recordFrom)
                            {
                                // Each record page is fetched and decoded separately, so memory
                                // use grows only with the number of records kept in the result.
                                Record record = new Record(registration.GetRecordPageData((ushort)recordNumber), (ushort)recordNumber);
                                ret.AddResultsRecord(GetResultsRecordXmlModel(record, groupsToLoad));

                                // The per-range element tracks recordNumber between recordFrom and
                                // recordTo, and its current progress is pushed into the main
                                // element after each record.
                                registrationFromToProgressData.Update(recordNumber);
                                mainProgressData.Update(registrationFromToProgressData.CurrentProgress);
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// A snapshot is a single stored reading: its header set comes first, followed by the same
        /// sets a registration record would produce, flattened into the snapshot.
        /// </summary>
        public Telbetor.Logging.ResultsXmlModel.ResultsSnapshot GetResultsSnapshotXmlModel(Bagel bagel, int snapshotNumber)
        {
            Snapshot snapshot = new Snapshot(bagel.GetSnapshotPage((ushort)snapshotNumber), (ushort)snapshotNumber);
            Telbetor.Memory.ResultsXmlModel.ResultsSet headerResutlsSet = GetSnapshotHeaderXmlModel(snapshot);
            Telbetor.Logging.ResultsXmlModel.ResultsSnapshot retSnapshot = new Telbetor.Logging.ResultsXmlModel.ResultsSnapshot(snapshotNumber);
            if (headerResutlsSet != null)
            {
                retSnapshot.AddResultsSet(headerResutlsSet);
            }

            Telbetor.Logging.ResultsXmlModel.ResultsRecord retRecord = null;
            // The snapshot is decoded as a Record, so it uses the same single, harmonics and
            // oscillogram builders and the same per-mode group table.
            ResultsGroup[] groupsToLoad = GetModeSingleResultsGroups(snapshot.RegistrationMode);
            retRecord = GetResultsRecordXmlModel(snapshot, groupsToLoad);
            if (retRecord != null)
            {
                foreach (Telbetor.Memory.ResultsXmlModel.ResultsSet resutlsSet in retRecord.ResultsSets)
                {
                    retSnapshot.AddResultsSet(resutlsSet);
                }
            }
            return retSnapshot;
        }

        /// <summary>
        /// Builds a set titled with the mode name and holding only the sample time. A mode at or
        /// beyond Record.Mode.LAST is treated as a corrupt file and raises FetchException with
        /// FILEERROR.
        /// </summary>
        protected static Telbetor.Memory.ResultsXmlModel.ResultsSet GetSnapshotHeaderXmlModel(Snapshot snapshot)
        {
            Telbetor.Memory.ResultsXmlModel.ResultsSet resultsSet = null;
            if (snapshot.RegistrationMode < Record.Mode.LAST)
            {
                resultsSet = new Telbetor.Memory.ResultsXmlModel.ResultsSet(new TextWithSubscripts(snapshot.RegistrationMode.ToString(), null));
                resultsSet.AddTimeResult(new Telbetor.Memory.ResultsXmlModel.TimeResult(new TextWithSubscripts("time", "sample"), snapshot.RegistrationStart, ResultID.MPI530_LOGGER_TIME_SAMPLE));
            }
            else throw new FetchException(ErrorID.FILEERROR);

            return resultsSet;
        }

        /// <summary>
        /// Returns a one-element array: a set titled with the mode name, holding start and stop
        /// times and then AVG, MIN and MAX for each statistics group of that mode. An invalid mode
        /// throws FetchException with FILEERROR.
        /// </summary>
        protected static Telbetor.Memory.ResultsXmlModel.ResultsSet[] GetLoggHeaderXmlModel(Record lastRecord)
        {
            List<Telbetor.Memory.ResultsXmlModel.ResultsSet> resultsSetsList = new List<Telbetor.Memory.ResultsXmlModel.ResultsSet>();

            if (lastRecord.RegistrationMode < Record.Mode.LAST)
            {
                Telbetor.Memory.ResultsXmlModel.ResultsSet resultsSet = new Telbetor.Memory.ResultsXmlModel.ResultsSet(new TextWithSubscripts(lastRecord.RegistrationMode.ToString(), null));
                resultsSet.AddTimeResult(new Telbetor.Memory.ResultsXmlModel.TimeResult(new TextWithSubscripts("registration", "start"), lastRecord.RegistrationStart, ResultID.MPI530_LOGGER_TIME_REGISTRATION_START));
                resultsSet.AddTimeResult(new Telbetor.Memory.ResultsXmlModel.TimeResult(new TextWithSubscripts("registration", "stop"), lastRecord.RegistrationStop, ResultID.MPI530_LOGGER_TIME_REGISTRATION_STOP));

                ResultsGroup[] groupToLoad = GetModeStatisticsResultsGroups(lastRecord.RegistrationMode);
                foreach (ResultsGroup groupIndex in groupToLoad)
                {
                    // Statistics are stored three floats per group in ResultsGroup order, so the
                    // offset is group*3 and IDs are 23260 plus that offset. For ResultsGroup.I (1)
                    // this reads Statistics[3..5], labels them I AVG, I MIN and I MAX, and gives
                    // them IDs 23263..23265.
                    Telbetor.Memory.ResultsXmlModel.NumericResult[] statResults = GetStatisticsNumericResults(lastRecord.Statistics, (int)groupIndex * 3, GroupUnit[(int)groupIndex], GetGroupRanges(groupIndex, lastRecord.Clamps), 23260);
                    foreach (Telbetor.Memory.ResultsXmlModel.NumericResult statResult in statResults)
                    {
                        resultsSet.AddNumericResult(statResult);
                    }
                }
                resultsSetsList.Add(resultsSet);
            }
            else throw new FetchException(ErrorID.FILEERROR);


            return resultsSetsList.ToArray();
        }

        protected enum StatIndex
        {
            UAVG, UMIN, UMAX, IAVG, IMIN, IMAX, PAVG, PMIN, PMAX, Q1AVG, Q1MIN, Q1MAX, SAVG, SMIN, SMAX, SNAVG, SNMIN, SNMAX, THDAVGU, THDMINU, THDMAXU, THDAVGI, THDMINI, THDMAXI, LAST
        }

        /// <summary>
        /// Indexed by the ResultsGroup ordinal, so its order must match that enum: U gives "V", S
        /// and SN both give "VA", and the THD groups, cosφ and PF have no unit.
        /// </summary>
        protected static string[] GroupUnit = { "V", "A", "W", "var", "VA", "VA", "", "", "Hz", "", "" };

        /// <summary>
        /// Three labels per group in AVG, MIN, MAX order, indexed by the same offset as the
        /// Statistics array. Only the first eight groups (U to THDI) have entries, which matches
        /// the groups that GetModeStatisticsResultsGroups can return.
        /// </summary>
        protected static TextWithSubscripts[] StatText = {
              new TextWithSubscripts("U", "AVG"), new TextWithSubscripts("U", "MIN"), new TextWithSubscripts("U", "MAX"),
              new TextWithSubscripts("I", "AVG"), new TextWithSubscripts("I", "MIN"), new TextWithSubscripts("I", "MAX"),
              new TextWithSubscripts("P", "AVG"), new TextWithSubscripts("P", "MIN"), new TextWithSubscripts("P", "MAX"),
              new TextWithSubscripts("Q1", "AVG"), new TextWithSubscripts("Q1", "MIN"), new TextWithSubscripts("Q1", "MAX"),
              new TextWithSubscripts("S", "AVG"), new TextWithSubscripts("S", "MIN"), new TextWithSubscripts("S", "MAX"),
              new TextWithSubscripts("SN", "AVG"), new TextWithSubscripts("SN", "MIN"), new TextWithSubscripts("SN", "MAX"),
              new TextWithSubscripts("THD U", "AVG"), new TextWithSubscripts("THD U", "MIN"), new TextWithSubscripts("THD U", "MAX"),
              new TextWithSubscripts("THD I", "AVG"), new TextWithSubscripts("THD I", "MIN"), new TextWithSubscripts("THD I", "MAX")
            };

        /// <summary>
        /// The ordinal values act as indexes into GroupUnit and as the group*3 offset into the
        /// statistics arrays, so inserting or reordering members shifts every lookup.
        /// </summary>
        protected enum ResultsGroup
        {
            U, I, P, Q1, S, SN, THDU, THDI, f, cosφ, PF
        }

        /// <summary>
        /// Groups with stored AVG, MIN and MAX statistics for each mode. f, cosφ and PF never
        /// appear here because they have no statistics slots. The table is rebuilt on each call,
        /// and a mode missing from it makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        protected static ResultsGroup[] GetModeStatisticsResultsGroups(Record.Mode mode)
        {
            Dictionary<Record.Mode, ResultsGroup[]> statGroups = new Dictionary<Record.Mode, ResultsGroup[]>();

            statGroups.Add(Record.Mode.UrmsVpp, new ResultsGroup[] { ResultsGroup.U });
            statGroups.Add(Record.Mode.I, new ResultsGroup[] { ResultsGroup.I });
            statGroups.Add(Record.Mode.HarmonicsTHD, new ResultsGroup[] { ResultsGroup.THDU, ResultsGroup.THDI });
            statGroups.Add(Record.Mode.Multi, new ResultsGroup[] { ResultsGroup.U, ResultsGroup.I, ResultsGroup.P, ResultsGroup.Q1, ResultsGroup.S, ResultsGroup.SN });
            statGroups.Add(Record.Mode.MultiTHD, new ResultsGroup[] { ResultsGroup.U, ResultsGroup.I, ResultsGroup.P, ResultsGroup.Q1, ResultsGroup.S, ResultsGroup.SN, ResultsGroup.THDU, ResultsGroup.THDI });

            return (statGroups[mode]);
        }

        /// <summary>
        /// Groups decoded for each record or snapshot in that mode. Their order sets the order of
        /// values in the single results set and of the harmonics sets. A mode missing from the
        /// table throws KeyNotFoundException.
        /// </summary>
        protected static ResultsGroup[] GetModeSingleResultsGroups(Record.Mode mode)
        {
            Dictionary<Record.Mode, ResultsGroup[]> recGroups = new Dictionary<Record.Mode, ResultsGroup[]>();
            
            recGroups.Add(Record.Mode.UrmsVpp, new ResultsGroup[] { ResultsGroup.U, ResultsGroup.f });
            recGroups.Add(Record.Mode.I, new ResultsGroup[] { ResultsGroup.I });
            recGroups.Add(Record.Mode.HarmonicsTHD, new ResultsGroup[] { ResultsGroup.THDU, ResultsGroup.THDI });
            recGroups.Add(Record.Mode.Multi, new ResultsGroup[] { ResultsGroup.U, ResultsGroup.I, ResultsGroup.P, ResultsGroup.Q1, ResultsGroup.S, ResultsGroup.SN, ResultsGroup.f, ResultsGroup.cosφ, ResultsGroup.PF });
            recGroups.Add(Record.Mode.MultiTHD, new ResultsGroup[] { ResultsGroup.U, ResultsGroup.I, ResultsGroup.P, ResultsGroup.Q1, ResultsGroup.S, ResultsGroup.SN, ResultsGroup.f, ResultsGroup.cosφ, ResultsGroup.PF, ResultsGroup.THDU, ResultsGroup.THDI });

            return (recGroups[mode]);
        }

        /// <summary>
        /// Produces the AVG, MIN and MAX results for one group, starting at index. FormatPlusMinus
        /// is used so signed values such as a negative P keep their sign. Each ID is id + index +
        /// i, so IDs follow the statistics layout one to one.
        /// </summary>
        protected static Telbetor.Memory.ResultsXmlModel.NumericResult[] GetStatisticsNumericResults(float[] values, int index, string unit, NumericResultRangeFormat[] ranges, int id)
        {
            Telbetor.Memory.ResultsXmlModel.NumericResult[] ret = new Telbetor.Memory.ResultsXmlModel.NumericResult[3];
            for (int i = 0; i < 3; i++)
            {
                float val = values[index + i];
                NumericResultFormat format = ResultFormater.FormatPlusMinus(ranges, val);
                if (format.Value == "UFL") format.Value = "---";
                ret[i] = new Telbetor.Memory.ResultsXmlModel.NumericResult(StatText[index + i], val, unit, format, id + index + i);
            }
            return (ret);
        }

        protected static Telbetor.Logging.ResultsXmlModel.ResultsRecord GetResultsRecordXmlModel(Record record, ResultsGroup[] groupsToGet)
        {
            Telbetor.Logging.ResultsXmlModel.ResultsRecord ret = new Telbetor.Logging.ResultsXmlModel.ResultsRecord(record.RecordNumber);

            ret.AddResultsSet(GetSingleResults(record, groupsToGet));

            Telbetor.Memory.ResultsXmlModel.ResultsSet set = null;

            Telbetor.Memory.ResultsXmlModel.ResultsSet oscillogramSet = new Telbetor.Memory.ResultsXmlModel.ResultsSet(new TextWithSubscripts("oscillogram", null));

            foreach (ResultsGroup group in groupsToGet)
            {
                switch (group)
                {
                    case ResultsGroup.THDU:
                        set = new Telbetor.Memory.ResultsXmlModel.ResultsSet(new TextWithSubscripts("harmonics", "U"));
                        // Voltage harmonics take IDs from 23295 upward, one per harmonic, and
                        // always use the voltage range table.
                        Telbetor.Memory.ResultsXmlModel.NumericResult[] harmToAddU = GetHarmonics(record.UH1_40, "U", "V", MPI530Ranges.MPI530LoggerVoltageRanges, 23295);
                        foreach (Telbetor.Memory.ResultsXmlModel.NumericResult harm in harmToAddU)
                        {
                            set.AddNumericResult(harm);
                        }
                        ret.AddResultsSet(set);
                        break;

                    case ResultsGroup.THDI:
                        set = new Telbetor.Memory.ResultsXmlModel.ResultsSet(new TextWithSubscripts("harmonics", "I"));
                        // Current harmonics use the range table for the clamps recorded with this
                        // record, so the same value may format differently under different clamps.
                        Telbetor.Memory.ResultsXmlModel.NumericResult[] harmToAddI = GetHarmonics(record.IH1_40, "I", "A", GetGroupRanges(ResultsGroup.I, record.Clamps), 23335);
                        foreach (Telbetor.Memory.ResultsXmlModel.NumericResult harm in harmToAddI)
                        {
                            set.AddNumericResult(harm);
                        }
                        ret.AddResultsSet(set);
                        break;
                        
                    case ResultsGroup.U:
                        List<Telbetor.Logging.ResultsXmlModel.WaveformSample> uSamples = new List<Telbetor.Logging.ResultsXmlModel.WaveformSample>();
                        // Each oscillogram point becomes one WaveformSample in stored order, so
                        // sample order and count follow the record's array.
                        foreach (float oscilValue in record.UO1_128)
                        {
                            float val = ((float)oscilValue);
                            uSamples.Add(new Telbetor.Logging.ResultsXmlModel.WaveformSample(val));
                        }
                        oscillogramSet.AddWaveformResult(new Telbetor.Logging.ResultsXmlModel.WaveformResult(new TextWithSubscripts("U", null), "V", uSamples.ToArray(), 23375));
                        break;

                    case ResultsGroup.I:
                        List<Telbetor.Logging.ResultsXmlModel.WaveformSample> iSamples = new List<Telbetor.Logging.ResultsXmlModel.WaveformSample>();
                        foreach (float oscilValue in record.IO1_128)
                        {
                            float val = ((float)oscilValue);
                            iSamples.Add(new Telbetor.Logging.ResultsXmlModel.WaveformSample(val));
                        }
                        oscillogramSet.AddWaveformResult(new Telbetor.Logging.ResultsXmlModel.WaveformResult(new TextWithSubscripts("I", null), "A", iSamples.ToArray(), 23376));
                        break;
                }
            }

            if (oscillogramSet.WaveformResults != null) ret.AddResultsSet(oscillogramSet);

            return (ret);
        }

        /// <summary>
        /// Derives power values from the stored RMS values, phase angle and fundamentals. SN has no
        /// case of its own: it is emitted together with S, so a mode list without S gives no SN.
        /// </summary>
        protected static Telbetor.Memory.ResultsXmlModel.ResultsSet GetSingleResults(Record record, ResultsGroup[] groupsToGet)
        {
            Telbetor.Memory.ResultsXmlModel.ResultsSet resultsSet = new Telbetor.Memory.ResultsXmlModel.ResultsSet(new TextWithSubscripts("single results", null));

            NumericResultFormat format = null;

            // Product of the fundamental voltage and current (index 0 of each harmonics array),
            // shared by Q1 and SN. For example, U1 = 229 and I1 = 1.9 give 435.1.
            float q1Base = record.UH1_40[0] * record.IH1_40[0];

            foreach (ResultsGroup group in groupsToGet)
            {
                switch (group)
                {
                    case ResultsGroup.U:
                        format = ResultFormater.Format(MPI530Ranges.MPI530LoggerVoltageRanges, record.U);
                        if (format.Value == "UFL") format.Value = "---";
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("U", null), record.U, "V", format, 23284));
                        break;

                    case ResultsGroup.I:
                        format = ResultFormater.Format(GetGroupRanges(ResultsGroup.I, record.Clamps), record.I);
                        if (format.Value == "UFL") format.Value = "---";
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("I", null), record.I, "A", format, 23285));
                        break;

                    case ResultsGroup.P:
                        format = ResultFormater.FormatPlusMinus(MPI530Ranges.MPI530LoggerPRanges, record.P);
                        if (format.Value == "UFL") format.Value = "---";
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("P", null), record.P, "W", format, 23288));
                        break;

                    case ResultsGroup.Q1:
                        // Reactive power of the fundamental: q1Base times the sine of φ, with φ
                        // taken in radians as Math.Sin expects. With q1Base 435.1 and φ = 0.5, Q1
                        // ≈ 435.1 × 0.479 ≈ 208.6.
                        float q1 = q1Base * (float)Math.Sin(record.φ);
                        format = ResultFormater.FormatPlusMinus(MPI530Ranges.MPI530LoggerQ1Ranges, q1);
                        if (format.Value == "UFL") format.Value = "---";
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("Q", "1"), q1, "var", format, 23289));
                        break;

                    case ResultsGroup.S:
                        // Apparent power comes from the RMS values. With U = 230 and I = 2, S =
                        // 460.
                        float s = (record.U * record.I);
                        format = ResultFormater.Format(MPI530Ranges.MPI530LoggerSSNRanges, s);
                        if (format.Value == "UFL") format.Value = "---";
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("S", null), s, "VA", format, 23290));

                        // SN is sqrt(S² − q1Base²). With S = 460 and q1Base = 435.1, that is
                        // sqrt(211600 − 189312) ≈ 149.3. When q1Base exceeds S the root argument
                        // is negative and Math.Sqrt returns NaN.
                        float sn = (float)Math.Sqrt(s * s - q1Base * q1Base);
                        format = ResultFormater.Format(MPI530Ranges.MPI530LoggerSSNRanges, sn);
                        if (format.Value == "UFL") format.Value = "---";
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("S", "N"), sn, "VA", format, 23291));
                        break;

                    case ResultsGroup.THDU:
                        float sumThdU = CalculateTHD(record.UH1_40);
                        format = ResultFormater.Format(MPI530Ranges.MPI530LoggerTHDRanges, sumThdU);
                        if (format.Value == "UFL") format.Value = "---";
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("THD", "U"), sumThdU, "%", format, 23293));
                        break;

                    case ResultsGroup.THDI:
                        float sumThdI = CalculateTHD(record.IH1_40);
                        format = ResultFormater.Format(MPI530Ranges.MPI530LoggerTHDRanges, sumThdI);
                        if (format.Value == "UFL") format.Value = "---";
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("THD", "I"), sumThdI, "%", format, 23294));
                        break;

                    case ResultsGroup.f:
                        format = ResultFormater.Format(MPI530Ranges.MPI530LoggerFrequencyRanges, record.f);
                        if (format.Value == "UFL") format.Value = "---";
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("f", null), record.f, "Hz", format, 23286));
                        break;

                    case ResultsGroup.cosφ:
                        float cosφ = (float)Math.Cos(record.φ);
                        format = ResultFormater.FormatPlusMinus(MPI530Ranges.MPI530LoggercosfiRanges, cosφ);
                        if (format.Value == "UFL") format.Value = "---";
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("cosφ", null), cosφ, " ", format, 23287));
                        break;

                    case ResultsGroup.PF:
                        // Power factor is active power over apparent power. With P = 400, U = 230
                        // and I = 2, PF = 400/460 ≈ 0.87. With U·I = 0 the result is NaN (P = 0)
                        // or infinity, and the else branch shows "---".
                        float pf = record.P / (record.U * record.I);
                        if ((float.IsNaN(pf) == false) && (float.IsInfinity(pf) == false))
                        {
                            format = ResultFormater.FormatPlusMinus(MPI530Ranges.MPI530LoggerPFRanges, pf);
                            if (format.Value == "UFL") format.Value = "---";
                        }
                        else
                        {
                            // The fallback format shows "---" without consulting any range table;
                            // the raw NaN or infinite pf is still stored in the result.
                            format = new NumericResultFormat("---", "", 1.0f);
                        }
                        resultsSet.AddNumericResult(new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts("PF", null), pf, " ", format, 23292));
                        break;
                }
            }
            return (resultsSet);
        }

        /// <summary>
        /// Returns THD as a percentage of the fundamental at index 0: the square root of the sum of
        /// squares of all higher harmonics, divided by the fundamental. For example, h1 = 230, h3 =
        /// 4.6 and h5 = 2.3 give sqrt(26.45)/230 × 100 ≈ 2.24. A zero fundamental gives infinity or
        /// NaN, and an empty array throws on harmonics[0].
        /// </summary>
        protected static float CalculateTHD(float[] harmonics)
        {
            float tempSum = 0.0f;
            // Starting at 1 leaves the fundamental out of the distortion sum.
            for (int i = 1; i < harmonics.Length; i++)
            {
                tempSum += harmonics[i] * harmonics[i];
            }

            return (((float)Math.Sqrt(tempSum)) / harmonics[0]) * 100.0f;
        }

        /// <summary>
        /// Produces one result per array element. Labels run h01, h02 and so on, one-based and
        /// zero-padded to two digits by "D2". IDs are id + i, so each harmonic needs its own slot
        /// after the base ID.
        /// </summary>
        protected static Telbetor.Memory.ResultsXmlModel.NumericResult[] GetHarmonics(float[] data, string name, string baseUnit, NumericResultRangeFormat[] ranges, int id)
        {
            Telbetor.Memory.ResultsXmlModel.NumericResult[] retval = new Telbetor.Memory.ResultsXmlModel.NumericResult[data.Length];
            NumericResultFormat format = null;
            for (int i = 0; i < data.Length; i++)
            {
                format = ResultFormater.Format(ranges, data[i]);
                if (format.Value == "UFL") format.Value = "---";
                retval[i] = new Telbetor.Memory.ResultsXmlModel.NumericResult(new TextWithSubscripts(name, "h" + (i + 1).ToString("D2")), data[i], baseUnit, format, id + i);
            }

            return (retval);
        }

        /// <summary>
        /// Selects the formatting range table for a group. Only current depends on the clamps.
        /// Clamp types other than C3, C6 and F1 return null for current, as does any group without
        /// a case.
        /// </summary>
        protected static NumericResultRangeFormat[] GetGroupRanges(ResultsGroup group, Record.ClampsType clamps)
        {
            switch (group)
            {
                case ResultsGroup.U:
                    return (MPI530Ranges.MPI530LoggerVoltageRanges);

                case ResultsGroup.I:
                    switch (clamps)
                    {
                        case Record.ClampsType.C3: return (MPI530Ranges.MPI530LoggerI_ClampsC3_Ranges);
                        case Record.ClampsType.C6: return (MPI530Ranges.MPI530LoggerI_ClampsC6_Ranges);
                        // F1 shares the F123 current range table.
                        case Record.ClampsType.F1: return (MPI530Ranges.MPI530LoggerI_ClampsF123_Ranges);
                        default: return (null);
                    }

                case ResultsGroup.P:
                    return (MPI530Ranges.MPI530LoggerPRanges);

                case ResultsGroup.Q1:
                    return (MPI530Ranges.MPI530LoggerQ1Ranges);

                case ResultsGroup.S:
                case ResultsGroup.SN:
                    return (MPI530Ranges.MPI530LoggerSSNRanges);

                case ResultsGroup.THDU:
                case ResultsGroup.THDI:
                    return (MPI530Ranges.MPI530LoggerTHDRanges);

                case ResultsGroup.f:
                    return (MPI530Ranges.MPI530LoggerFrequencyRanges);

                case ResultsGroup.cosφ:
                    return (MPI530Ranges.MPI530LoggercosfiRanges);

                case ResultsGroup.PF:
                    return (MPI530Ranges.MPI530LoggerPFRanges);

                default:
                    return (null);
            }
        }
    }
}
