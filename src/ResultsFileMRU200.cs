/*
 * Reads a results layout where each cell holds one 32-byte result set after a 16-byte header.
 * Ranged reads are never used: the whole results file is downloaded once and cached by the base
 * class, and each cell is sliced from that copy. Occupancy comes from a one-bit-per-cell metadata
 * map.
 */
namespace Telbetor
{
    class ResultsFileMRU200 : ResultsFile
    {
        private readonly int RESULT_SET_SIZE = 32;

        private readonly int HEADER_SIZE = 16;

        public ResultsFileMRU200(QueryDelegate query, QueryDelegateWithProgress queryWithProgress, DeviceID deviceID) : base(query, queryWithProgress, deviceID)
        {
        }

        #region PublicProperties
        public override string PathToResultsFile
        {
            get { return "A2:/Measures/measures.arch"; }
        }

        public override string PathToMetadataFile
        {
            get { return "A2:/Measures/.metadata"; }
        }

        public override int FirstCell
        {
            get { return 1; }
        }

        public override int LastCell
        {
            get { return 99; }
        }
        #endregion PublicProperties

        public override bool SupportsRapidFileSeek()
        {
            return false;
        }

        #region PublicMethods
        public override byte[][] GetCellResults(int bank, int cell)
        {
            // A cell whose metadata bit is clear returns null without downloading the results
            // file.
            if (IsEmpty(bank, cell))
            {
                return null;
            }
            
            byte[][] ResultsArray = null;
            
            // ѕрочитать массив данных. ƒанные в m_ResultsDataList.
            if (FetchResultsFile())
            {
                // ѕолучить границы искомого массива данных.
                int expectedDataCount = GetExpectedDataCount(bank, cell);

                ResultsArray = new byte[1][];
                ResultsArray[0] = new byte[RESULT_SET_SIZE];

                // —косим по началу на RESULT_SET_SIZE. » копируем данные.
                for (int i = 0; i < RESULT_SET_SIZE; i++)
                {
                    // expectedDataCount is the end of the cell, so backing off 32 gives its start;
                    // bank 1 cell 1 reads bytes 16 to 47.
                    ResultsArray[0][i] = m_ResultsDataList[expectedDataCount - RESULT_SET_SIZE + i];
                }

                return ResultsArray;
            }

            // Null here means the results file could not be fetched.
            return ResultsArray;
        }
        #endregion PublicMethods

        #region ProtectedMethods
        protected override int GetExpectedDataCount(int bank, int cell)
        {
            // Bank 2 cell 1 gives 16 + 100 * 32 = 3216, so its set spans bytes 3184 to 3215.
            return HEADER_SIZE + (99 * (bank - 1) + cell) * RESULT_SET_SIZE;
        }

        protected override ResultsFileMetadata CreateMetadata(byte[] data)
        {
            return new ResultsFileMetadataMRU200(data);
        }
        #endregion ProtectedMethods
    }
}
