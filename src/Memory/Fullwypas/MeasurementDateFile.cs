/*
 * Decodes the packed 32-bit measurement dates that are stored per bank, cell and slot, and turns
 * them into seconds since the Unix epoch. A caller either locates a date inside a date table with
 * the offset helpers or passes its four bytes directly.
 */
using System;

namespace Telbetor.Memory.Fullwypas
{
    internal class MeasurementDateFile
    {
        public const int HEADER_SIZE = 16;
        public const int DATE_SET_SIZE = 4;

        protected MeasurementDateFile()
        {
        }

        /// <summary>
        /// Returns 0 for null input, a length other than 4, an all-zero word, a date not after the
        /// epoch, or any exception, such as a span too large for Int32.
        /// </summary>
        public static int GetMeasurementTimeStamp(byte[] data)
        {
            try
            {
                DateTime currentSystemTime = new DateTime(1970, 1, 1, 0, 0, 0);
                if (data != null && data.Length == DATE_SET_SIZE)
                {
                    uint measDate = BitConverter.ToUInt32(data, 0);
                    if (measDate != 0)
                    {
                        DateTime measDateTime = GetMeasurementDateTime(measDate);
                        if (measDateTime > currentSystemTime)
                        {
                            return Convert.ToInt32((measDateTime - currentSystemTime).TotalSeconds);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return 0;
        }
        /// <summary>
        /// No header is added to this offset, so data must be the table without its 16-byte header.
        /// When fewer than 4 bytes remain at the offset, 0 is returned.
        /// </summary>
        public static int GetMeasurementTimeStamp(byte[] data, int bank, int cell, int slot, int maxCells, int slotsCount)
        {
            int offset = GetDataOffset(bank, cell, slot, maxCells, slotsCount);
            if (offset <= (data.Length - DATE_SET_SIZE))
            {
                byte[] measDateData = new byte[DATE_SET_SIZE];
                Array.Copy(data, offset, measDateData, 0, DATE_SET_SIZE);
                return GetMeasurementTimeStamp(measDateData);
            }
            return 0;
        }
        public static int GetDataOffsetInFile(int bank, int cell, int slot, int maxCells, int slotsCount)
        {
            return HEADER_SIZE + GetDataOffset(bank, cell, slot, maxCells, slotsCount);
        }
        protected static int GetDataOffset(int bank, int cell, int slot, int maxCells, int slotsCount)
        {
            // Bank and cell count from 1 and slot from 0. For bank 2, cell 3, slot 1, 10 cells and
            // 7 slots, the offset is ((10+2)*7+1)*4 = 340, or 356 in the file.
            return (((bank - 1) * maxCells + (cell - 1)) * slotsCount + slot) * DATE_SET_SIZE;
        }

        static protected DateTime GetMeasurementDateTime(uint measDate)
        {
            // Bits 0-11 hold the year, 12-15 the month, 16-20 the day, 21-25 the hour and 26-31
            // the minute. Each field is added to year 1, month 1, day 1, so a year field of Y
            // yields year Y; seconds are always zero.
            DateTime dateResult = new DateTime(0);
            if (measDate > 0)
            {
                dateResult = dateResult.AddYears(Convert.ToInt32(measDate & 0xFFF) - 1); measDate >>= 12;
                dateResult = dateResult.AddMonths(Convert.ToInt32(measDate & 0xF) - 1); measDate >>= 4;
                dateResult = dateResult.AddDays(Convert.ToDouble(measDate & 0x1F) - 1); measDate >>= 5;
                dateResult = dateResult.AddHours(Convert.ToDouble(measDate & 0x1F)); measDate >>= 5;
                dateResult = dateResult.AddMinutes(Convert.ToDouble(measDate & 0x3F)); measDate >>= 6;
            }
            return dateResult;
        }
    }
}
