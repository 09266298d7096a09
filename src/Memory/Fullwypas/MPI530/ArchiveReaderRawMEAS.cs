/*
 * Splits one MEAS measurement record into eight fixed-size blocks read back to back, and turns
 * each non-empty block into result sets of the XML results model. Each block goes to a converter
 * inherited from ArchiveReaderMEASBase. The first three blocks share one Z converter and differ
 * only in the ResultFlag passed. The RCD and RISO blocks can each yield several sets. A block that
 * counts as empty is skipped, and the reader still moves past its bytes, so the next block starts
 * at the right offset.
 */
using Telbetor.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Memory.Fullwypas.ArchiveReadersRawTreeMemory;
using Telbetor.Memory.ResultsXmlModel;
using System;
using System.Collections.Generic;
using System.IO;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    /// <summary>
    /// Klasa dekodująca dane z plików w formacie MEAS
    /// Poszczególne wyniki są zapisane kolejno w blokach o stałej wielkości
    /// </summary>
    internal class ArchiveReaderRawMEAS : ArchiveReaderMEASBase, IArchiveReaderRawResultsSetGetter
    {
        /// <summary>
        /// Metoda pobierająca wyniki z pliku MEAS i zwracająca je w postaci modelu XML wyników
        /// </summary>
        public ResultsSet[] GetResultsSetsXmlModel(byte[] measurementData, string discPath, IRaw raw)
        {
            List<ResultsSet> sets = new List<ResultsSet>();

            MemoryStream input = new MemoryStream(measurementData);
            BinaryReader reader = new BinaryReader(input);

            byte[] resultData = null;

            // Blocks are read strictly in this order and size: 37+37+37+215+32+95+21+13 = 487
            // bytes. Changing one size or swapping two reads shifts every later block.
            resultData = reader.ReadBytes(37);
            if (IsResultEmpty(resultData) == false)
            {
                sets.Add(ConvertZResults(resultData, ResultFlag.ZLN));
            }
            resultData = reader.ReadBytes(37);
            if (IsResultEmpty(resultData) == false)
            {
                sets.Add(ConvertZResults(resultData, ResultFlag.ZLPE));
            }
            resultData = reader.ReadBytes(37);
            if (IsResultEmpty(resultData) == false)
            {
                sets.Add(ConvertZResults(resultData, ResultFlag.ZLPERCD));
            }
            resultData = reader.ReadBytes(215);
            if (IsResultEmpty(resultData) == false)
            {
                // The RCD converter returns a collection, so its sets are appended one by one; the
                // RISO block below is handled the same way.
                sets.AddRange(ConvertRCDResults(resultData));
            }
            resultData = reader.ReadBytes(32);
            if (IsResultEmpty(resultData) == false)
            {
                sets.Add(ConvertREResults(resultData));
            }
            resultData = reader.ReadBytes(95);
            if (IsResultEmpty(resultData) == false)
            {
                sets.AddRange(ConvertRISOResults(resultData));
            }
            resultData = reader.ReadBytes(21);
            if (IsResultEmpty(resultData) == false)
            {
                sets.Add(ConvertRCONTResults(resultData));
            }
            resultData = reader.ReadBytes(13);
            if (IsResultEmpty(resultData) == false)
            {
                sets.Add(ConvertLXResults(resultData));
            }

            reader.Close();

            return sets.ToArray();
        }

        /// <summary>
        /// A block whose first four bytes are all 0xFF marks an unused slot. The value is read in
        /// the platform's byte order. A block shorter than four bytes, which ReadBytes returns once
        /// the input runs out, makes ToUInt32 throw.
        /// </summary>
        protected static bool IsResultEmpty(byte[] resultData)
        {
            return (BitConverter.ToUInt32(resultData, 0) == uint.MaxValue);
        }
    }
}
