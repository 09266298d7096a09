/*
 * Reads how full stored results are from a bitmap that follows a header in the metadata bytes,
 * with one bit per measurement and seven measurements per memory cell.
 */
namespace Telbetor.Memory.Fullwypas.MPI52X
{
    using System;

    internal class ResultsFileMetadataMPI52X : ResultsFileMetadata
    {
        public ResultsFileMetadataMPI52X(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// A cell is OCCUPIED when all seven measurement bits are set and PARTIALLY_OCCUPIED when
        /// one to six are set. It is EMPTY when none are set or there is no data.
        /// </summary>
        public override State GetState(int bank, int cell)
        {
            if (m_Data != null)
            {
                int NumberOfMeasurements = 0;
                for (int offset = 0; offset < 7; ++offset)
                {
                    if(GetState(bank, cell, offset) != State.EMPTY)
                    {
                        NumberOfMeasurements++;
                    }
                }
                if (NumberOfMeasurements == 7)
                {
                    return State.OCCUPIED;
                }
                if (NumberOfMeasurements > 0)
                {
                    return State.PARTIALLY_OCCUPIED;
                }
            }
            return State.EMPTY;
        }

        public State GetState(int bank, int cell, int measurement)
        {
            if (m_Data != null)
            {
                // Banks and cells are 1-based, with 99 cells per bank. For example, bank 2, cell
                // 3, measurement 4 gives (99+2)*7+4 = 711 bits past the header, which is byte 88,
                // bit 7 counted from the low end.
                int num = (m_HeaderSize * 8) + (((bank - 1) * 99) + (cell - 1)) * 7 + measurement;
                int num2 = num / 8;
                if ((m_Data[num2] & (((int)1) << (num % 8))) > 0)
                {
                    return State.OCCUPIED;
                }
            }
            return State.EMPTY;
        }
    }
}
