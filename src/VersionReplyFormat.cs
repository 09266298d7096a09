namespace Telbetor
{
    /// <summary>
    /// Layout of a meter's 16-character reply to the 'V' query: the model name at the start,
    /// then the software version at a fixed offset (e.g. "PAT-805  V1.09 ").
    /// </summary>
    internal class VersionReplyFormat
    {
        #region Fields

        private readonly int m_ModelNameStringLength;
        private readonly int m_SoftwareVersionStringOffset;
        private readonly int m_SoftwareVersionStringLength;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a reply layout.
        /// </summary>
        public VersionReplyFormat(int modelNameStringLength, int softwareVersionStringOffset, int softwareVersionStringLength)
        {
            m_ModelNameStringLength = modelNameStringLength;
            m_SoftwareVersionStringOffset = softwareVersionStringOffset;
            m_SoftwareVersionStringLength = softwareVersionStringLength;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Number of characters of the model name at the start of the reply.
        /// </summary>
        public int ModelNameStringLength
        {
            get { return m_ModelNameStringLength; }
        }

        /// <summary>
        /// Index of the first character of the software version.
        /// </summary>
        public int SoftwareVersionStringOffset
        {
            get { return m_SoftwareVersionStringOffset; }
        }

        /// <summary>
        /// Number of characters of the software version.
        /// </summary>
        public int SoftwareVersionStringLength
        {
            get { return m_SoftwareVersionStringLength; }
        }

        #endregion
    }
}
