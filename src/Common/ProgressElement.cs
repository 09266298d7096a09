namespace Telbetor.Common
{
    /// <summary>
    /// One step of a <see cref="Progress"/>: a position that moves from a first to a last value,
    /// seen as a percentage.
    /// </summary>
    public class ProgressElement
    {
        #region Fields

        private int m_From;
        private int m_To;
        private int m_CurrentProgress;
        private Progress.ProgressCallback m_ProgressCallback;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a step that goes from <paramref name="from"/> to <paramref name="to"/>.
        /// </summary>
        public ProgressElement(int from, int to)
        {
            m_From = from;
            m_To = to;
        }

        /// <summary>
        /// Creates a step that also reports its own progress through the callback.
        /// </summary>
        public ProgressElement(int from, int to, Progress.ProgressCallback progressCallback)
            : this(from, to)
        {
            m_ProgressCallback = progressCallback;
        }

        #endregion

        #region Public methods and properties

        /// <summary>
        /// Moves the step to <paramref name="value"/>; returns false when the operation is to stop.
        /// </summary>
        public bool Update(int value)
        {
            if (m_To <= m_From)
            {
                m_CurrentProgress = 100;
            }
            else if (value <= m_From)
            {
                m_CurrentProgress = 0;
            }
            else if (value >= m_To)
            {
                m_CurrentProgress = 100;
            }
            else
            {
                m_CurrentProgress = (int)((long)(value - m_From) * 100 / (m_To - m_From));
            }
            bool goOn = true;
            if (m_ProgressCallback != null)
            {
                goOn = m_ProgressCallback(m_CurrentProgress);
            }
            if (Owner != null)
            {
                goOn = Owner.ElementUpdated() && goOn;
            }
            return goOn;
        }

        /// <summary>
        /// Progress of the step in percent.
        /// </summary>
        public int CurrentProgress
        {
            get { return m_CurrentProgress; }
        }

        #endregion

        /// <summary>
        /// The progress this step belongs to.
        /// </summary>
        internal Progress Owner;
    }
}
