/*
 * Parses a measurement-mode archive into the results XML model, either as a registration with
 * header statistics and a range of records or as a snapshot with a header and one record. The
 * archive may span several files, which are joined into one byte buffer. Both entry points skip
 * the 16-byte archive header. They then decode a packed 32-bit header word with BitVector32
 * sections to get the record count and the recorder mode, and turn the mode into a list of result
 * groups. That group list drives every later step: which AVG/MIN/MAX statistics are taken from the
 * header, and which single values, harmonics and oscillograms are built from each fixed-size
 * record. Enum order acts as shared state, because ResultsGroup values index GroupUnit,
 * GroupRanges and the StatIndex triples, so all of these must stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Telbetor.Logging.ResultsXmlModel;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Memory.ResultsXmlModel;
using Telbetor.Memory.MPI51X;
using static Telbetor.Common.Progress;

namespace Telbetor.Logging.MPI530
{
    /// <summary>
    /// Структура для чтения данных архива режима измерений ArchiveMEAS
    /// </summary>
    internal class ArchiveReaderMEAS
    {
        #region Перечисления

        /// <summary>
        /// Размеры блоков данных
        /// </summary>
        protected enum DataSize
        {
            /// <summary>Заголовок архива</summary>
            ARCHIVE_HEADER = 0x10,
            /// <summary>Заголовок регистрации</summary>
            REGISTRATION_HEADER = 0x6C,
            /// <summary>Заголовок снэпшота</summary>
            SNAPSHOT_HEADER = 0x08,
            /// <summary>Запись</summary>
            RECORD = 0x1C4
        }

        /// <summary>
        /// Тип клещей
        /// </summary>
        protected enum ClampsType
        {
            C3,
            C6,
            F1
        }

        /// <summary>
        /// Режим работы регистратора
        /// </summary>
        protected enum Mode
        {
            /// <summary>
            /// Numeric values 0 to 4 are the codes stored in the 3-bit mode field of a header.
            /// NOT_SET (5) marks no valid mode, and decoded field values from 5 to 7 make the
            /// header readers throw FetchException.
            /// </summary>
            UIPQ1SSNfcosφPF,
            Uf,
            I,
            HarmonicsTHD,
            All,
            NOT_SET
        }

        /// <summary>
        /// Группа результатов
        /// </summary>
        protected enum ResultsGroup
        {
            /// <summary>
            /// Order is significant: the value indexes GroupUnit and GroupRanges, and the value
            /// times three is the first StatIndex of the group, so P = 2 gives PAVG = 6.
            /// </summary>
            U,
            I,
            P,
            Q1,
            S,
            SN,
            THDU,
            THDI
        }

        /// <summary>
        /// Индексы статистических значений
        /// </summary>
        protected enum StatIndex
        {
            /// <summary>
            /// There are three values per ResultsGroup, always in AVG, MIN, MAX order, matching the
            /// 24 floats stored in the registration header. LAST (24) is the number of floats read.
            /// </summary>
            UAVG,
            UMIN,
            UMAX,
            IAVG,
            IMIN,
            IMAX,
            PAVG,
            PMIN,
            PMAX,
            Q1AVG,
            Q1MIN,
            Q1MAX,
            SAVG,
            SMIN,
            SMAX,
            SNAVG,
            SNMIN,
            SNMAX,
            THDAVGU,
            THDMINU,
            THDMAXU,
            THDAVGI,
            THDMINI,
            THDMAXI,
            LAST
        }
        #endregion

        #region Поля
        /// <summary>
        /// Единицы измерения групп статистических значений результатов измерений
        /// </summary>
        protected static string[] GroupUnit = { "V", "A", "W", "var", "VA", "VA", "", "" };

        /// <summary>
        /// Диапазоны округления групп статистических значений результатов измерений
        /// </summary>
        protected static NumericResultRangeFormat[][] GroupRanges = { 
            MPI51XRanges.MPI51XVoltageRanges, 
            MPI51XRanges.MPI51XLoggerIRanges, 
            MPI51XRanges.MPI51XLoggerPRanges, 
            MPI51XRanges.MPI51XLoggerQRanges, 
            MPI51XRanges.MPI51XLoggerSRanges,
            MPI51XRanges.MPI51XLoggerSRanges, 
            null, 
            null
        };
        #endregion

        #region Методы

        #region Основные методы

        /// <summary>
        /// Получает регистрацию из архива в модели ResultsRegistration
        /// </summary>
        /// <param name="paths">Пути файлов</param>
        /// <param name="file">IFile</param>
        /// <param name="progressUpdater">ProgressCallback</param>
        /// <param name="registrationNumber">Номер регистрации</param>
        /// <param name="recordFrom">Начинать с записи</param>
        /// <param name="recordTo">10000 - значит, читать все данные</param>
        /// <returns>Регистрация</returns>
        public static ResultsRegistration GetResultsRegistrationXmlModel(string[] paths, IFile file, ProgressCallback progressUpdater, int registrationNumber, 
            int recordFrom, int recordTo)
        {
            // Two progress elements of 0..99 are used: the first is fed by file reading, the
            // second by record conversion.
            Progress progress = new Progress(progressUpdater);
            ProgressElement progressReadFiles = new ProgressElement(0, 99);
            ProgressElement progressGetXmlModel = new ProgressElement(0, 99);
            progress.AddProgressElement(progressReadFiles);
            progress.AddProgressElement(progressGetXmlModel);
            
            byte[] data = null;
            try
            {
                List<byte> dataMerged = new List<byte>();
                // Paths are read from last to first, so the bytes of the last path come first in
                // the merged buffer. Paths whose file does not exist are skipped without error.
                for (int i = paths.Length-1; i >= 0 ; i--)
                {
                    if (file.Exists(paths[i]))
                    {
                        // Each file read receives the update callback of the file-reading progress
                        // element.
                        dataMerged.AddRange(file.ReadAllBytes(paths[i], progressReadFiles.Update));
                    }
                }
                data = dataMerged.ToArray();
            }
            catch (Exception)
            {
                // Any exception while checking or reading files yields null instead of a
                // registration. Exceptions raised later during parsing, such as FetchException,
                // are not caught here and reach the caller.
                return null;
            }

            MemoryStream ms = new MemoryStream(data);
            // BinaryReader reads numbers little-endian; the ASCII encoding only matters for
            // character reads, which the code here does not perform.
            BinaryReader br = new BinaryReader(ms, Encoding.ASCII);
            // The 16-byte archive header is skipped and its content is not used.
            br.ReadBytes((int)DataSize.ARCHIVE_HEADER); //Archive header

            //Получить данные заголовка регистрации
            int recordsCount = 0;
            int samplesDistance = 0;
            Mode mode = Mode.NOT_SET;
            // The 108-byte registration header is 4 bytes of packed bits, two 4-byte times and 24
            // four-byte floats (4 + 8 + 96). It throws FetchException if the mode field is not a
            // known mode.
            ResultsSet[] registrationHeader = GetRegistrationHeaderXmlModel(br.ReadBytes((int)DataSize.REGISTRATION_HEADER), out recordsCount, out samplesDistance, out mode);

            // The registration is created with the record count from the header, even when only
            // part of the records is requested.
            ResultsRegistration registration = new ResultsRegistration(registrationNumber, recordsCount);
            registration.Paths = paths;

            if (registrationHeader != null)
            {
                foreach (ResultsSet rs in registrationHeader)
                {
                    registration.AddResultsSet(rs);
                }
            }

            // recordTo is compared with recordFrom before clamping, so a reversed range yields no
            // records, while a range beyond the end is clamped to the last record. With 10
            // records, recordFrom 3 and recordTo 10000 become 3..9, and recordFrom 12 with
            // recordTo 20 become 9..9.
            if (recordsCount > 0 && recordTo > 0 && recordTo >= recordFrom)
            {
                if (recordTo >= recordsCount)
                    recordTo = recordsCount - 1;
                if (recordFrom >= recordsCount)
                    recordFrom = recordsCount - 1;

                //Получить записи
                ResultsRecord rr = null;
                ResultsGroup[] mrg = GetModeResultsGroups(mode);
                ProgressElement peRecord = new ProgressElement(recordFrom, recordTo);
                // Records lie back to back in the stream, so every record from 0 on must be read
                // to keep the reader aligned. Records before recordFrom are parsed but not added.
                for (int i = 0; i <= recordTo; i++)
                {
                    rr = GetResultsRecordXmlModel(br.ReadBytes((int)DataSize.RECORD), i, mrg);
                    if (rr != null && i >= recordFrom)
                    {
                        registration.AddResultsRecord(rr);
                        peRecord.Update(i);
                        // peRecord spans recordFrom..recordTo, and its CurrentProgress is passed
                        // on to the conversion progress element.
                        progressGetXmlModel.Update(peRecord.CurrentProgress);
                    }
                }
            }

            // Closing the BinaryReader also closes the MemoryStream beneath it.
            br.Close();

            return registration;
        }

        /// <summary>
        /// Получает снэпшот из архива в модели ResultsSnapshot
        /// </summary>
        /// <param name="paths">Пути файлов</param>
        /// <param name="file">IFile</param>
        /// <param name="snapshotNumber">Номер снэпшота</param>
        /// <returns>Снэпшот</returns>
        public static ResultsSnapshot GetResultsSnapshotXmlModel(string[] paths, IFile file, int snapshotNumber)
        {
            // Files are merged the same way as for registrations but without progress reporting:
            // last path first, missing files skipped, and any read exception returns null.
            byte[] data = null;
            try
            {
                List<byte> dataMerged = new List<byte>();
                for (int i = paths.Length - 1; i >= 0; i--)
                {
                    if (file.Exists(paths[i]))
                    {
                        dataMerged.AddRange(file.ReadAllBytes(paths[i]));
                    }
                }
                data = dataMerged.ToArray();
            }
            catch (Exception)
            {
                return null;
            }

            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms, Encoding.ASCII);
            br.ReadBytes((int)DataSize.ARCHIVE_HEADER); //Archive header

            Mode mode = Mode.NOT_SET;
            // The 8-byte snapshot header holds the packed bit word and the start time. An unknown
            // mode throws FetchException.
            ResultsSet snapshotHeader = GetSnapshotHeaderXmlModel(br.ReadBytes((int)DataSize.SNAPSHOT_HEADER), out mode);

            ResultsSnapshot snapshot = new ResultsSnapshot(snapshotNumber);
            snapshot.Paths = paths;

            if (snapshotHeader != null)
            {
                snapshot.AddResultsSet(snapshotHeader);
            }

            //Получить записи
            ResultsRecord rr = null;
            ResultsGroup[] mrg = GetModeResultsGroups(mode);
            // Only one record is read, as record 0 right after the header. Its result sets are
            // added directly to the snapshot instead of being kept as a record.
            rr = GetResultsRecordXmlModel(br.ReadBytes((int)DataSize.RECORD), 0, mrg);
            if (rr != null)
            {
                foreach (global::Telbetor.Memory.ResultsXmlModel.ResultsSet rs in rr.ResultsSets)
                {
                    snapshot.AddResultsSet(rs);
                }
            }

            br.Close();
            return snapshot;
        }
        #endregion

        #region Исполняемые методы

        /// <summary>
        /// Получает данные заголовка снэпшота
        /// </summary>
        /// <param name="data">Данные</param>
        /// <returns>Данные заголовка снэпшота</returns>
        protected static ResultsSet GetSnapshotHeaderXmlModel(byte[] data, out Mode registrationMode)
        {
            registrationMode = Mode.NOT_SET;

            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms, Encoding.ASCII);
            // The first 32-bit word packs, from the lowest bit up: records count (14 bits), 2
            // unused bits, a 9-bit delta, a 4-bit limits mode and a 3-bit registration mode. Each
            // CreateSection call places its field directly above the previous section.
            int intBits = br.ReadInt32();
            System.Collections.Specialized.BitVector32 bits32 = new System.Collections.Specialized.BitVector32(intBits);
            System.Collections.Specialized.BitVector32.Section RecordsCountSection = System.Collections.Specialized.BitVector32.CreateSection(BitsMaxValue(14));
            System.Collections.Specialized.BitVector32.Section unusedSection = System.Collections.Specialized.BitVector32.CreateSection(BitsMaxValue(2), RecordsCountSection);
            System.Collections.Specialized.BitVector32.Section DeltaSection = System.Collections.Specialized.BitVector32.CreateSection(BitsMaxValue(9), unusedSection);
            System.Collections.Specialized.BitVector32.Section LimitsModeSection = System.Collections.Specialized.BitVector32.CreateSection(BitsMaxValue(4), DeltaSection);
            System.Collections.Specialized.BitVector32.Section RegistrationModeSection = System.Collections.Specialized.BitVector32.CreateSection(BitsMaxValue(3), LimitsModeSection);

            int recordsCount = bits32[RecordsCountSection];
            int unused = bits32[unusedSection];
            int delta = bits32[DeltaSection];
            registrationMode = (Mode)bits32[RegistrationModeSection];

            ResultsSet snapshotHeader = null;
            // Modes 0 to 4 are accepted. A 3-bit field value of 5, 6 or 7 is treated as a file
            // error.
            if (registrationMode < Mode.NOT_SET)
            {
                snapshotHeader = new ResultsSet(registrationMode.ToString());
                // The start time is read as a raw UInt32 right after the bit word, at byte offset
                // 4.
                snapshotHeader.AddTimeResult(new TimeResult("registration start",
                    br.ReadUInt32(), ResultID.MPI530_LOGGER_TIME_REGISTRATION_START));
            }
            else
            {
                throw new FetchException(ErrorID.FILEERROR);
            }

            br.Close();

            return snapshotHeader;
        }

        /// <summary>
        /// Получает данные заголовка регистрации
        /// </summary>
        /// <param name="data">Данные</param>
        /// <param name="recordsCount">Количество записей</param>
        /// <param name="samplesDistance">Интервал между записями</param>
        /// <returns>Данные заголовка регистрации</returns>
        protected static ResultsSet[] GetRegistrationHeaderXmlModel(byte[] data, out int recordsCount, out int samplesDistance, out Mode registrationMode)
        {
            // On success the returned array has one element; a bad mode throws instead of
            // returning an empty array.
            List<ResultsSet> results = new List<ResultsSet>();

            recordsCount = 0;
            samplesDistance = 0;
            registrationMode = Mode.NOT_SET;
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms, Encoding.ASCII);
            // The bit layout is the same as in the snapshot header, but here the record count and
            // the 4-bit field are also passed out. For example, a word whose low 14 bits are
            // 0x0064 gives recordsCount 100.
            int intBits = br.ReadInt32();
            System.Collections.Specialized.BitVector32 bits32 = new System.Collections.Specialized.BitVector32(intBits);
            System.Collections.Specialized.BitVector32.Section RecordsCountSection = System.Collections.Specialized.BitVector32.CreateSection(BitsMaxValue(14));
            System.Collections.Specialized.BitVector32.Section unusedSection = System.Collections.Specialized.BitVector32.CreateSection(BitsMaxValue(2), RecordsCountSection);
            System.Collections.Specialized.BitVector32.Section DeltaSection = System.Collections.Specialized.BitVector32.CreateSection(BitsMaxValue(9), unusedSection);
            System.Collections.Specialized.BitVector32.Section LimitsModeSection = System.Collections.Specialized.BitVector32.CreateSection(BitsMaxValue(4), DeltaSection);
            System.Collections.Specialized.BitVector32.Section RegistrationModeSection = System.Collections.Specialized.BitVector32.CreateSection(BitsMaxValue(3), LimitsModeSection);

            recordsCount = bits32[RecordsCountSection];
            int unused = bits32[unusedSection];
            int delta = bits32[DeltaSection];
            // samplesDistance is taken from the 4-bit section, so its range is 0 to 15.
            samplesDistance = bits32[LimitsModeSection];
            registrationMode = (Mode)bits32[RegistrationModeSection];

            if (registrationMode < Mode.NOT_SET)
            {
                ResultsSet rs = new ResultsSet(registrationMode.ToString());

                // Start and stop times follow the bit word at byte offsets 4 and 8; the statistics
                // begin at offset 12.
                rs.AddTimeResult(new TimeResult("registration start",
                    br.ReadUInt32(), ResultID.MPI530_LOGGER_TIME_REGISTRATION_START));

                rs.AddTimeResult(new TimeResult("registration stop",
                    br.ReadUInt32(), ResultID.MPI530_LOGGER_TIME_REGISTRATION_STOP));

                // All 24 floats are read whatever the mode, because the header layout is fixed.
                // The mode only selects which triples become results.
                float[] stats = new float[(int)StatIndex.LAST];
                for (int i = 0; i < (int)StatIndex.LAST; i++)
                {
                    stats[i] = br.ReadSingle();
                }

                ResultsGroup[] rgs = GetModeResultsGroups(registrationMode);
                foreach (ResultsGroup rg in rgs)
                {
                    // For group rg the triple starts at stats[rg*3], and the id starts at
                    // MPI530_LOGGER_UAVG + rg*3. For example, THDU = 6 takes stats[18..20]
                    // (THDAVGU, THDMINU, THDMAXU) with unit "" and null ranges.
                    NumericResult[] nrs = GetStatisticsNumericResults(stats,
                        (int)rg * 3, GroupUnit[(int)rg], GroupRanges[(int)rg], (int)ResultID.MPI530_LOGGER_UAVG + (int)rg * 3);
                    foreach (NumericResult nr in nrs)
                    {
                        rs.AddNumericResult(nr);
                    }
                }

                results.Add(rs);
            }
            else
            {
                throw new FetchException(ErrorID.FILEERROR);
            }

            br.Close();

            return results.ToArray();
        }

        /// <summary>
        /// Возвращает массив групп для режима работы регистратора
        /// </summary>
        /// <param name="mode">Режим работы регистратора</param>
        /// <returns>Массив групп результатов для режима работы регистратора</returns>
        protected static ResultsGroup[] GetModeResultsGroups(Mode mode)
        {
            // The map is rebuilt on every call. The order of groups in each array sets the order
            // of the results and result sets built from them.
            Dictionary<Mode, ResultsGroup[]> modeResultsGroups = new Dictionary<Mode, ResultsGroup[]>();
            modeResultsGroups.Add(Mode.Uf, new ResultsGroup[] { ResultsGroup.U });
            modeResultsGroups.Add(Mode.I, new ResultsGroup[] { ResultsGroup.I });
            modeResultsGroups.Add(Mode.HarmonicsTHD, new ResultsGroup[] { ResultsGroup.THDU, ResultsGroup.THDI });
            modeResultsGroups.Add(Mode.UIPQ1SSNfcosφPF, new ResultsGroup[] { ResultsGroup.U, ResultsGroup.I, ResultsGroup.P, ResultsGroup.Q1, ResultsGroup.S, ResultsGroup.SN });
            modeResultsGroups.Add(Mode.All, new ResultsGroup[] { ResultsGroup.U, ResultsGroup.I, ResultsGroup.P, ResultsGroup.Q1, ResultsGroup.S, ResultsGroup.SN, ResultsGroup.THDU, ResultsGroup.THDI});

            // Mode.NOT_SET or any value not in the map makes the indexer throw
            // KeyNotFoundException. The modes passed in by this class come from header readers
            // that throw earlier on such values.
            return modeResultsGroups[mode];
        }

        /// <summary>
        /// Возвращает максимальное значение из указанного количества битов
        /// </summary>
        /// <param name="bitsCount">Количество бит</param>
        /// <returns>Максимальное значение, определяемое количеством бит</returns>
        protected static Int16 BitsMaxValue(int bitsCount)
        {
            // Returns 2^n − 1, the largest value n bits hold and the form
            // BitVector32.CreateSection expects: 14 gives 16383 and 3 gives 7. Counts above 15 do
            // not fit in Int16.
            return (Int16)(Math.Pow(2, (double)bitsCount) - 1);
        }

        /// <summary>
        /// Возвращает статистические значения по данным
        /// </summary>
        /// <param name="values">Данные</param>
        /// <param name="index">Индекс</param>
        /// <param name="unit">Единица измерения</param>
        /// <param name="ranges">Диапазоны округления</param>
        /// <param name="id">Идентификатор первого значения</param>
        /// <returns>Статистические значения по данным</returns>
        protected static NumericResult[] GetStatisticsNumericResults(float[] values, int index, string unit, NumericResultRangeFormat[] ranges, int id)
        {
            // Always produces three results, for AVG, MIN and MAX at values[index], [index+1] and
            // [index+2]. index must be a multiple of three from 0 to 21 for the StatIndex names to
            // match.
            NumericResult[] results = new NumericResult[3];
            for (int i = 0; i < 3; i++)
            {
                Single value = values[index + i];
                if (ranges != null)
                {
                    // With ranges, ResultFormater picks the rounding format for the value. The
                    // result name is the StatIndex name, so index 3 gives IAVG, IMIN and IMAX.
                    NumericResultFormat format = ResultFormater.Format(ranges, value);
                    results[i] = new NumericResult(
                        ((StatIndex)(index + i)).ToString(),
                        value, unit, format, id + i);
                }
                else
                {
                    // Without ranges (the THD groups), the constructor taking preformatted text is
                    // used, with value.ToString() as that text.
                    results[i] = new NumericResult(
                        ((StatIndex)(index + i)).ToString(),
                        value, unit, value.ToString(), unit, 1.0f, id + i);
                }
            }

            return results;
        }

        /// <summary>
        /// Возвращает данные записи
        /// </summary>
        /// <param name="data">Данные</param>
        /// <param name="recordNumber">Порядковый номер записи</param>
        /// <param name="groupsToGet">Необходимые группы записи</param>
        /// <returns>Данные записи</returns>
        protected static ResultsRecord GetResultsRecordXmlModel(byte[] data, int recordNumber, ResultsGroup[] groupsToGet)
        {
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms, Encoding.ASCII);

            ResultsRecord record = null;

            record = new ResultsRecord(recordNumber);
            // RecordStruct decodes the raw 452-byte record, and every value below comes from its
            // fields.
            RecordStruct rs = new RecordStruct(data);
            
            /* profile */
            record.AddResultsSet(GetSingleResults(rs, groupsToGet));

            /* harmonics */
            ResultsSet harmonics = null;
            foreach (ResultsGroup rg in groupsToGet)
            {
                switch (rg)
                {
                    case ResultsGroup.THDU:
                        harmonics = new ResultsSet("U harmonics");
                        // Harmonic ids run upward from MPI530_LOGGER_UHARM1, one per element of
                        // UH1_40.
                        NumericResult[] ur = GetHarmonics(rs.UH1_40, "UH", "V", MPI51XRanges.MPI51XVoltageRanges, (int)ResultID.MPI530_LOGGER_UHARM1);
                        foreach (NumericResult r in ur)
                        {
                            harmonics.AddNumericResult(r);
                        }
                        record.AddResultsSet(harmonics);
                        break;
                    case ResultsGroup.THDI:
                        harmonics = new ResultsSet("I harmonics");
                        NumericResult[] ir = GetHarmonics(rs.IH1_40, "IH", "A", MPI51XRanges.MPI51XLoggerIRanges, (int)ResultID.MPI530_LOGGER_IHARM1);
                        foreach (NumericResult r in ir)
                        {
                            harmonics.AddNumericResult(r);
                        }
                        record.AddResultsSet(harmonics);
                        break;
                }
            }

            /* oscillogram */
            ResultsSet oscillogram = new ResultsSet("oscillogram");
            foreach (ResultsGroup rg in groupsToGet)
            {
                switch (rg)
                {
                    case ResultsGroup.U:
                        oscillogram.AddWaveformResult(new WaveformResult("U oscillogram", "V", rs.UO1_128, (int)ResultID.MPI530_LOGGER_UOSC));
                        break;
                    case ResultsGroup.I:
                        oscillogram.AddWaveformResult(new WaveformResult("I oscillogram", "A", rs.IO1_128, (int)ResultID.MPI530_LOGGER_IOSC));
                        break;
                }
            }

            // The oscillogram set is attached to the record only when its WaveformResults is not
            // null.
            if (oscillogram.WaveformResults != null)
                record.AddResultsSet(oscillogram);

            br.Close();

            return record;
        }

        /// <summary>
        /// Возвращает profile-результаты
        /// </summary>
        /// <param name="record">Запись</param>
        /// <param name="groupsToGet">Группы</param>
        /// <returns>profile-результаты</returns>
        protected static ResultsSet GetSingleResults(RecordStruct record, ResultsGroup[] groupsToGet)
        {
            // Builds the per-record values for each selected group, in group order. The set is
            // returned even if no group adds anything.
            ResultsSet profile = new ResultsSet("single results");
            NumericResultFormat format = null;

            /* calculated results */
            float S0 = record.UH1_40[0] * record.IH1_40[0];

            /* profile */
            foreach (ResultsGroup rg in groupsToGet)
            {
                // S0 is the product of element 0 of the voltage and current harmonic arrays,
                // computed once for Q1 and SN. For example, UH1_40[0] = 230 and IH1_40[0] = 5 give
                // S0 = 1150.
                switch (rg)
                {
                    case ResultsGroup.U:
                        // The U group also carries the frequency f, which is formatted with the
                        // frequency ranges.
                        format = ResultFormater.Format(MPI51XRanges.MPI51XVoltageRanges, record.U);
                        profile.AddNumericResult(new NumericResult("U", record.U, "V", format, (int)ResultID.MPI530_LOGGER_U));

                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerFrequencyRanges, record.f);
                        profile.AddNumericResult(new NumericResult("f", record.f, "Hz", format, (int)ResultID.MPI530_LOGGER_FREQUENCY));
                        break;
                    case ResultsGroup.I:
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerIRanges, record.I);
                        profile.AddNumericResult(new NumericResult("I", record.I, "A", format, (int)ResultID.MPI530_LOGGER_I));
                        break;
                    case ResultsGroup.P:
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerPRanges, record.P);
                        profile.AddNumericResult(new NumericResult("P", record.P, "W", format, (int)ResultID.MPI530_LOGGER_P));
                        break;
                    case ResultsGroup.Q1:
                        // Q1 = S0 · sin(φ), with φ passed to Math.Sin as radians. For example, S0
                        // = 1150 and φ = 0.5236 give about 575 var.
                        Single Q1 = S0 * (float)Math.Sin(record.φ);
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerQRanges, Q1);
                        profile.AddNumericResult(new NumericResult("Q1", Q1, "var", format, (int)ResultID.MPI530_LOGGER_Q1));
                        break;
                    case ResultsGroup.S:
                        // The S group also yields SN and PF; the SN group itself has no case here
                        // and adds nothing.
                        Single S = record.U * record.I;
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerSRanges, S);
                        profile.AddNumericResult(new NumericResult("S", S, "VA", format, (int)ResultID.MPI530_LOGGER_S));
                        // SN = sqrt(S² − S0²), so S = 1200 and S0 = 1150 give about 343. When S is
                        // smaller than S0, the square root of a negative number gives NaN.
                        Single SN = (float)Math.Sqrt(S * S - S0 * S0);
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggerSRanges, SN);
                        profile.AddNumericResult(new NumericResult("SN", SN, "VA", format, (int)ResultID.MPI530_LOGGER_SN));
                        // PF = P / S in float arithmetic, so S = 0 yields infinity or NaN rather
                        // than an exception.
                        Single PF = record.P / S;
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggercosfiRanges, PF);
                        profile.AddNumericResult(new NumericResult("PF", PF, "", format, (int)ResultID.MPI530_LOGGER_PF));
                        break;
                    case ResultsGroup.THDU:
                        // THD values are formatted with the cos φ ranges and carry no unit.
                        Single THDU = CalculateTHD(record.UH1_40);
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggercosfiRanges, THDU);
                        profile.AddNumericResult(new NumericResult("THDU", THDU, "", format, (int)ResultID.MPI530_LOGGER_THDU));
                        break;
                    case ResultsGroup.THDI:
                        Single THDI = CalculateTHD(record.IH1_40);
                        format = ResultFormater.Format(MPI51XRanges.MPI51XLoggercosfiRanges, THDI);
                        profile.AddNumericResult(new NumericResult("THDI", THDI, "", format, (int)ResultID.MPI530_LOGGER_THDI));
                        break;
                }
            }

            return profile;
        }

        /// <summary>
        /// Рассчитывает THD гармоник до 40 порядка
        /// </summary>
        /// <param name="harmonics">Гармоники до 40 порядка</param>
        /// <returns>Рассчитанный THD гармоник</returns>
        protected static Single CalculateTHD(Single[] harmonics)
        {
            // Element 0 is the fundamental, and the squares of elements 1 onward are summed. For
            // [10, 3, 4] the root is 5, and THD = 5 / 10 · 100 = 50 percent.
            Single sum = 0;
            for (int i = 1; i < harmonics.Length; i++)
            {
                sum += harmonics[i] * harmonics[i];
            }

            // A zero fundamental makes the float division give infinity or NaN, and an empty array
            // throws IndexOutOfRangeException.
            return (float)Math.Sqrt((double)sum) / harmonics[0] * 100;
        }

        /// <summary>
        /// Возвращает гармоники до 40 порядка
        /// </summary>
        /// <param name="data">Гармоники до 40 порядка</param>
        /// <param name="name">Имя результата</param>
        /// <param name="baseUnit">Единица измерения</param>
        /// <param name="ranges">Диапазоны округления</param>
        /// <param name="id">Идентификатор первого результата</param>
        /// <returns>Гармоники до 40 порядка</returns>
        protected static NumericResult[] GetHarmonics(Single[] data, string name, string baseUnit, NumericResultRangeFormat[] ranges, int id)
        {
            // One result is made per array element, each formatted with the given ranges.
            NumericResult[] result = new NumericResult[data.Length];
            NumericResultFormat format = null;

            for (int i = 0; i < data.Length; i++)
            {
                format = ResultFormater.Format(ranges, data[i]);
                // Names use the zero-based index, so element 0 becomes "UH0" with the base id and
                // element 1 becomes "UH1" with base id + 1.
                result[i] = new NumericResult(name + i.ToString(), data[i], baseUnit, format, id + i);
            }

            return result;
        }
        #endregion

        #endregion
    }
}
