using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC50XX.Basic
{
    /// <summary>
    /// Класс, представляющий набор данных crc для поля записи на мегаомметрах MIC-50XX
    /// </summary>
    internal class ResultSetMIC50XXBasicCrc : ResultSet
    {
        public UInt16 CRC;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="data">Данные для набора результатов</param>
        /// <exception cref="FetchException">Входной массив пуст</exception>
        public ResultSetMIC50XXBasicCrc(byte[] data, int timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            // Only null becomes FetchException; an array shorter than two bytes makes BitConverter
            // throw its own argument exception instead.
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            // Reads bytes 0–1 in host byte order; any later bytes are ignored.
            CRC = BitConverter.ToUInt16(data, 0);
        }
    }
}
