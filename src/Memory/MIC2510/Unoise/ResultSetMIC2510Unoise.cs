namespace Telbetor.Memory.MIC2510.Unoise
{
    using System;
	using Telbetor.Memory.Common;

    /// <summary>
    /// Result set of Unoise measurement frame. No flags.
    /// </summary>
    internal class ResultSetMIC2510Unoise : ResultSet
    {
        public float Unoise;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultSetMIC2510Unoise"/> class.
        /// </summary>
        /// <param name="data">Result frame.</param>
        /// <param name="timeStamp">The time stamp.</param>
        public ResultSetMIC2510Unoise(byte[] data, int timeStamp, string softwareVersion) : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            // The first four bytes are read as a float in platform byte order; fewer than four
            // bytes throws ArgumentException.
            this.Unoise = BitConverter.ToSingle(data, 0);
        }
    }
}
