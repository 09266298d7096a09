using System;

namespace Telbetor.Memory.MIC50XX
{
    /// <summary>
    /// Класс описывает запись в памяти
    /// </summary>
    internal class CellsInformation
    {        
        private int m_LastWrittenCell;
        private int[] m_Cells;

        /// <summary>
        /// Последняя записанная ячейка
        /// </summary>
        public int LastWrittenCell
        {
            get
            {
                return m_LastWrittenCell;
            }

            set
            {
                // Stored as given, with no range check against Cells.Length.
                m_LastWrittenCell = value;
            }
        }

        /// <summary>
        /// Ячейки памяти
        /// </summary>
        public int[] Cells
        {
            get
            {
                return m_Cells;
            }

            set
            {
                // Replaces the array as given, with no check against the count passed to the
                // constructor.
                m_Cells = value;
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="cellsNumber">Количество ячеек</param>
        public CellsInformation(int cellsNumber)
        {
            m_LastWrittenCell = 0;
            // All cells start at zero; a negative cellsNumber throws OverflowException.
            m_Cells = new int[cellsNumber];
        }
    }
}
