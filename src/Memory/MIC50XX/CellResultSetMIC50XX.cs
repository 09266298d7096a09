/*
 * Builds the typed results of one memory cell from its slots, chosen by array index: 0 is flags, 1
 * is Rcont, 2 is Riso and 3 is CRC. The flags object decoded from slot 0 decides whether slots 1
 * and 2 are parsed, so slot 0 must be first in the array. Slots that are null, have null Data, or
 * sit at index 4 or above are skipped. Their fields stay null.
 */
using System;
using Telbetor.Memory.MIC50XX.Basic;
using Telbetor.Memory.MIC50XX.Rcont;
using Telbetor.Memory.MIC50XX.Riso;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC50XX
{
    /// <summary>
    /// Набор результатов ячейки памяти мегаомметров MIC-50XX
    /// </summary>
    internal class CellResultSet
    {
        public ResultSetMIC50XXBasicFlags    BASIC_FLAGS;
        public ResultSetMIC50XXBasicCrc      BASIC_CRC;
        public ResultSetMIC50XXRcont         RCONT;
        public ResultSetMIC50XXRiso          RISO;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="slots">Данные для набора результатов</param>
        /// <exception cref="FetchException">Входной массив пуст</exception>
        public CellResultSet(ResultsSetData[] slots, string softwareVersion)
        {
            if (slots == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            for (int i = 0; i < slots.Length; i++)
            {
                if (slots[i] != null && slots[i].Data != null)
                {
                    switch (i)
                    {
                        case 0: BASIC_FLAGS   = new ResultSetMIC50XXBasicFlags(slots[i].Data, slots[i].TimeStamp, softwareVersion); break;
                        case 1: 
                            // Rcont is parsed only when the flags slot set RcontState. If flags
                            // are absent, RCONT stays null.
                            if(BASIC_FLAGS != null && BASIC_FLAGS.RcontState)
                            {

                                RCONT = new ResultSetMIC50XXRcont(slots[i].Data, slots[i].TimeStamp, softwareVersion);
                            }
                            break;
                        case 2:
                            // Riso is parsed when flags exist and either Rcont is not flagged or
                            // any of the three Riso bits is set. For example, RcontState true with
                            // those bits clear leaves RISO null. The flags object is passed on to
                            // the Riso parser.
                            if ((BASIC_FLAGS != null) && ((!BASIC_FLAGS.RcontState) || (BASIC_FLAGS.RisoDDState || BASIC_FLAGS.RisoState || BASIC_FLAGS.RisoSVState)))
                            {
                                RISO = new ResultSetMIC50XXRiso(slots[i].Data, slots[i].TimeStamp, softwareVersion, BASIC_FLAGS);
                            }
                            break;
                        case 3: BASIC_CRC     = new ResultSetMIC50XXBasicCrc(slots[i].Data, slots[i].TimeStamp, softwareVersion); break;

                    }
                }
            }
        }       
    }                    
}
