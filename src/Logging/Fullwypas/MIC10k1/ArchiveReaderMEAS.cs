/*
 * Decodes one MIC-10k1 registration into a results model. It collects the registration's pages
 * through a Bagel and strips each page's header. It then reads per-record foot structures from the
 * end of the joined data and sample blocks from the start, and builds resistance and current
 * waveforms for each record. The three-argument registration overload and the snapshot method are
 * not supported and throw FetchException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Telbetor.Logging.ResultsXmlModel;
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Common.Fullwypas.ArchiveSystem;
using Telbetor.Logging.Fullwypas.ArchiveBagel;

namespace Telbetor.Logging.Fullwypas.MIC10k1
{
    /// <summary>
    /// Represents a MIC-10k1 (Fullwypas) measurement archive
    /// </summary>    
    class ArchiveReaderMEAS : IArchiveReaderMEAS
    {
        public ResultsRegistration GetResultsRegistrationXmlModel(Bagel bagel, Telbetor.Common.Progress.ProgressCallback progressUpdater, int registrationLastPageNumber)
        {
            throw new FetchException(ErrorID.FUNCTIONNOTSUPPORTED);
        }

        /// <summary>
        /// numberOfWirePairs sets how many bytes at the end of the joined page data are taken as
        /// 55-byte foot structs. The data must hold at least numberOfWirePairs × 55 bytes, or
        /// Array.Copy throws on the negative start.
        /// </summary>
        public ResultsRegistration GetResultsRegistrationXmlModel(Bagel bagel, Telbetor.Common.Progress.ProgressCallback progressUpdater, int registrationLastPageNumber, int unused, int numberOfWirePairs)
        {
            Telbetor.Common.Progress progress = new Telbetor.Common.Progress(progressUpdater);
            ProgressElement progressMeas = new ProgressElement(0, 99);
            progress.AddProgressElement(progressMeas);

            // The int is cast to ushort and used as the registration's last node number.
            Registration registration = bagel.GetRegistrationStartingOnPage((ushort)registrationLastPageNumber);
            int recordPagesCount = registration.GetRecordPagesCount();

            ResultsRegistration resultsRegistration = new ResultsRegistration(registrationLastPageNumber, recordPagesCount);

            List<byte> dataFromAllpages = new List<byte>();

            if (recordPagesCount > 0)
            {
                ProgressElement progressMeasPages = new ProgressElement(0, recordPagesCount);
                for (int i = 0; i < recordPagesCount; i++)
                {
                    List<byte> pageDataWithHeader = new List<byte>(registration.GetRecordPageData((ushort)i));
                    //remove 32 bytes header from page data
                    pageDataWithHeader.RemoveRange(0, 32);
                    dataFromAllpages.AddRange(pageDataWithHeader);

                    progressMeasPages.Update(i);
                    progressMeas.Update(progressMeasPages.CurrentProgress);
                }

            }

            ////////////// Fetch WirePairs 
            /// Remove unused data
            int wirepairSizeInBytes = numberOfWirePairs * 55;
            // Example: 1000 bytes of joined data and 2 wire pairs give 110 bytes of foot data,
            // copied from offset 890.
            int wirepairStartInMemory = dataFromAllpages.Count - wirepairSizeInBytes;
            byte[] wirepairDataWithoutHeader = new byte[wirepairSizeInBytes];
            byte[] allPagesData = dataFromAllpages.ToArray();
            Array.Copy(allPagesData, wirepairStartInMemory, wirepairDataWithoutHeader, 0, wirepairSizeInBytes);

            List<FootRawStruct> wirePairs = new List<FootRawStruct>();
            
            /// Convert to struct object
            StructConverter.BytesToStruct<List<FootRawStruct>, FootRawStruct>(wirePairs, wirepairDataWithoutHeader);


            ////////////// Fetch Samples of all records
            /// Note: Stored data are in reversed order (last rec.), hence the for
            int samplesStartInMemory = 0;

            if (wirePairs.Count > 0)
            {
                // Each foot's SamplesCount sizes a block of 8-byte samples read from the front.
                // Example: feet with 10, 20 and 30 samples give bytes 0–239 to record 3, 240–399
                // to record 2 and 400–479 to record 1.
                for (int recordNo = wirePairs.Count; recordNo > 0; recordNo--)
                {
                    int recordSamplesCount = wirePairs[recordNo - 1].SamplesCount;
                    byte[] samplesPackedForOneRecord = new byte[recordSamplesCount * 8];
                    ///Remove unused data
                    
                    
                    Array.Copy(allPagesData, samplesStartInMemory, samplesPackedForOneRecord, 0, recordSamplesCount * 8);

                    ///Convert to legacy 
                    List<SampleRawStruct> samplesOfOneRecord = new List<SampleRawStruct>();
                    StructConverter.BytesToStruct<List<SampleRawStruct>, SampleRawStruct>(samplesOfOneRecord, samplesPackedForOneRecord);

                    ResultsRecord resultsRecord = new ResultsRecord(recordNo);
                    GetOscillogramWaveforms(samplesOfOneRecord.ToArray(), wirePairs[recordNo - 1], resultsRecord);
                    resultsRegistration.AddResultsRecord(resultsRecord);

                    ///////////take another record
                    samplesStartInMemory += recordSamplesCount * 8;

                }

            }

            return resultsRegistration;
        }

        public ResultsSnapshot GetResultsSnapshotXmlModel(Bagel bagel, int snapshotNumber)
        {
            throw new FetchException(ErrorID.FUNCTIONNOTSUPPORTED);
        }

        /// <summary>
        /// Timestamps start at 0 and grow by 5 per sample, so a first sample with no matching pair
        /// gets 5. At an index listed in the foot's IndexOffsetPairs, the time is reset to index ×
        /// 5 − Offset. Example: a pair {Index 100, Offset 20} after plain samples gives sample 99
        /// time 500, sample 100 time 480 and sample 101 time 485.
        /// </summary>
        protected void GetOscillogramWaveforms(SampleRawStruct[] samples, FootRawStruct footStruct, ResultsRecord record)
        {
            long time_ms = 0;


            WaveformResult waveformR = new WaveformResult(new TextWithSubscripts("R", "ISO"), "Ω", (short)ResultType.RESISTANCE);
            WaveformResult waveformIL = new WaveformResult(new TextWithSubscripts("I", "L"), "A", (short)ResultType.I_L);
            for (uint i = 0; i < samples.Length; i++)
            {
                bool isKeyValuePair = false;

                foreach (IndexOffsetPairRawStruct indexOffsetPair in footStruct.IndexOffsetPairs)
                {
                    if (i == indexOffsetPair.Index)
                    {
                        time_ms = (i * 5) - indexOffsetPair.Offset;
                        isKeyValuePair = true;
                        break;
                    }
                }

                if (isKeyValuePair == false)
                {
                    time_ms += 5;
                }

                //we are only interested in samples that have both riso and il values.
                if (!float.IsNaN(samples[i].Riso) && !float.IsNaN(samples[i].IL))
                {
                    // Skipped samples still advance the time, which leaves gaps rather than
                    // shifting later samples.
                    waveformR.AddWaveformSample(new WaveformSample(samples[i].Riso, time_ms));
                    waveformIL.AddWaveformSample(new WaveformSample(samples[i].IL, time_ms));
                }
            }

            // Both waveforms share one results set titled Oscillogram, which is added to the
            // record passed in.
            Telbetor.Memory.ResultsXmlModel.ResultsSet resultsSet = new Telbetor.Memory.ResultsXmlModel.ResultsSet(new TextWithSubscripts("Oscillogram", null));
            resultsSet.AddWaveformResult(waveformR);
            resultsSet.AddWaveformResult(waveformIL);

            record.AddResultsSet(resultsSet);
        }
    }
}
