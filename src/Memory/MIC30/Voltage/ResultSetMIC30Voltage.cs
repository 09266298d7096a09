namespace Telbetor.Memory.MIC30.Voltage
{
    using Telbetor.Memory.Common;
    using System;

    /// <summary>
    /// Resultset of LINIA L-N measurement.
    /// </summary>
    internal class ResultSetMIC30Voltage : ResultSet
    {
        public float Voltage;

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultSetMIC30Voltage"/> class.
        /// </summary>
        /// <param name="data">Result frame.</param>
        /// <param name="timeStamp">The time stamp.</param>
        public ResultSetMIC30Voltage(byte[] data, int timeStamp, string softwareVersion) : base(timeStamp, softwareVersion)
        {
            // A null frame is reported as FetchException(INVALIDPARAMETERS) rather than as an
            // exception from BitConverter.
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            // Signed 16-bit value at bytes 0–1, widened to float with no scaling. For example,
            // bytes 0xE6 0x00 give 230 on a little-endian host.
            this.Voltage = BitConverter.ToInt16(data, 0);
        }
    }
}
