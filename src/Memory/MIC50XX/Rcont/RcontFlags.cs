using System;

namespace Telbetor.Memory.MIC50XX.Rcont
{
    /// <summary>
    /// Флаги RCONT-метода
    /// </summary>
    internal class RcontFlags
    {
        /// <summary>
        /// Признак повторной инициализации электродов
        /// </summary>
        private bool m_WiresReset;

        /// <summary>
        /// Признак превышения диапазона сопротивлений
        /// </summary>
        private bool m_ResistanceOutOfRange;

        /// <summary>
        /// Признак выставления уставки сопротивления
        /// </summary>
        private bool m_ResistanceLimitSet;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="flagsData">Закодированные данные о флагах результата</param>
        public RcontFlags(ushort flagsData)
        {
            // Only bits 0–2 are used; other bits are ignored. Example: 0x0005 sets WiresReset and
            // ResistanceLimitSet and leaves ResistanceOutOfRange false. Values are fixed here, as
            // the class has no setters.
            m_WiresReset           = ((flagsData & 0x0001) > 0);
            m_ResistanceOutOfRange = ((flagsData & 0x0002) > 0);
            m_ResistanceLimitSet   = ((flagsData & 0x0004) > 0);
        }

        /// <summary>
        /// Свойство возвращает признак того, что тестер повторил инициализацию электродов
        /// </summary>
        public bool WiresReset
        {
            get
            {
                return m_WiresReset;
            }
        }

        /// <summary>
        /// Свойство возвращает признак превышения диапазона сопротивлений
        /// </summary>
        public bool ResistanceOutOfRange
        {
            get
            {
                return m_ResistanceOutOfRange;
            }
        }

        /// <summary>
        /// Свойство возвращает признак выставления тестером уставки сопротивления
        /// </summary>
        public bool ResistanceLimitSet
        {
            get
            {
                return m_ResistanceLimitSet;
            }
        }
    }
}
