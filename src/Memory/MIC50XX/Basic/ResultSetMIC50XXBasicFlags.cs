/*
 * Decodes the flags slot of a MIC-50XX memory cell into five booleans. It reads an unsigned 16-bit
 * word from the first two bytes through BitConverter, in host byte order, and tests its low five
 * bits.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC50XX.Basic
{
    /// <summary>
    /// Класс, представляющий набор данных flags для поля записи на мегаомметрах MIC-50XX
    /// </summary>
    internal class ResultSetMIC50XXBasicFlags : ResultSet
    {
        public bool RisoState;
        public bool RisoDDState;
        public bool RisoSVState;
        public bool RcontState;
        public bool RisoWithCapacitanceState;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="data">Данные для набора результатов</param>
        /// <exception cref="FetchException">Входной массив пуст</exception>
        public ResultSetMIC50XXBasicFlags(byte[] data, int timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            ushort flagsData = BitConverter.ToUInt16(data, 0);
            // If either top bit (0x4000 or 0x8000) is set, all five flags keep their default
            // false. For example, 0xC001 leaves RisoState false, while 0x0009 sets RisoState and
            // RcontState.
            if (((flagsData & 0x4000) == 0) &&
               ((flagsData & 0x8000) == 0))
            {
                RisoState  = ((flagsData & 0x0001) > 0);
                RisoDDState = ((flagsData & 0x0002) > 0);
                RisoSVState = ((flagsData & 0x0004) > 0);
                RcontState = ((flagsData & 0x0008) > 0);
                RisoWithCapacitanceState = ((flagsData & 0x0010) > 0);
            }          
        }
    }
}
