using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC50XX.Rcont
{
    /// <summary>
    /// Класс, представляющий набор результатов Rcont мегаомметров MIC-50XX
    /// </summary>
    internal class ResultSetMIC50XXRcont : ResultSet
    {
        public RcontFlags Flags;
        public float Resistance;
        public float LimitResistance;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="data">Данные для набора результатов</param>
        /// <exception cref="FetchException">Входной массив пуст</exception>
        public ResultSetMIC50XXRcont(byte[] data, int timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            // Only null throws; an array not exactly 10 bytes long yields all-false flags and zero
            // resistances through MeasurementPoint.
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            MeasurementPoint point = new MeasurementPoint(data);
            // Keeps only bits 0–2 of the raw flags word.
            Flags              = new RcontFlags(point.Flags);
            Resistance         = point.Resistance;
            LimitResistance    = point.LimitResistance;
        }
    }
}
