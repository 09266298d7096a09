using System.Collections.Generic;

namespace Telbetor.Common
{
    /// <summary>
    /// Progress of one operation made of several steps (progress elements).
    /// The total, in percent, is the mean of the elements' progress; it is reported through the callback.
    /// </summary>
    public class Progress
    {
        /// <summary>
        /// Reports progress in percent; returns false when the operation is to stop.
        /// </summary>
        public delegate bool ProgressCallback(int progress);

        #region Fields

        private string m_Name;
        private ProgressCallback m_ProgressCallback;
        private List<ProgressElement> m_Elements = new List<ProgressElement>();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a progress that reports through the callback.
        /// </summary>
        public Progress(ProgressCallback progressCallback)
            : this(string.Empty, progressCallback)
        {
        }

        /// <summary>
        /// Creates a named progress that reports through the callback.
        /// </summary>
        public Progress(string name, ProgressCallback progressCallback)
        {
            m_Name = name;
            m_ProgressCallback = progressCallback;
        }

        #endregion

        #region Public methods and properties

        /// <summary>
        /// Adds a step whose progress counts towards the total.
        /// </summary>
        public void AddProgressElement(ProgressElement element)
        {
            m_Elements.Add(element);
            element.Owner = this;
        }

        /// <summary>
        /// Name of the operation.
        /// </summary>
        public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// Total progress in percent: the mean of the elements' progress.
        /// </summary>
        public int CurrentProgress
        {
            get
            {
                if (m_Elements.Count == 0)
                {
                    return 0;
                }
                int sum = 0;
                foreach (ProgressElement element in m_Elements)
                {
                    sum += element.CurrentProgress;
                }
                return sum / m_Elements.Count;
            }
        }

        #endregion

        /// <summary>
        /// Called by an element when it moves; reports the total.
        /// </summary>
        internal bool ElementUpdated()
        {
            if (m_ProgressCallback == null)
            {
                return true;
            }
            return m_ProgressCallback(CurrentProgress);
        }
    }
}
