namespace Telbetor.Memory.MIC2510.Temp
{
    using System;
	using Telbetor.Memory.Common;

    /// <summary>
    /// Result set of Temp measurement.
    /// </summary>
    internal class ResultSetMIC2510Temp : ResultSet
    {
        public float Degrees;
        public TemperatureScale Scale;       

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultSetMIC2510Temp"/> class.
        /// </summary>
        /// <param name="data">Measurement frame.</param>
        /// <param name="timeStamp">The time stamp.</param>
        public ResultSetMIC2510Temp(byte[] data, int timeStamp, string softwareVersion, TemperatureScale scale) : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
            // The first two bytes are a signed 16-bit value in tenths of a degree, e.g. 235 gives
            // 23.5 and -50 gives -5.0. Byte order follows the platform.
            Degrees = BitConverter.ToInt16(data, 0);
            Degrees /= 10f;
            this.Scale = scale;
        }
    }
}
