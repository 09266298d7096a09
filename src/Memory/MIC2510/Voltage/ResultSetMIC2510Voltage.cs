/*
 * Result set holding one voltage, read with BitConverter as a signed 16-bit integer from the first
 * two bytes of data and stored as a float without scaling.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC2510.Voltage
{
    class ResultSetMIC2510Voltage : ResultSet
    {
        public float Voltage;

        public ResultSetMIC2510Voltage(byte[] data, int timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            // Null data throws FetchException; data shorter than two bytes makes BitConverter
            // throw instead.
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }

            this.Voltage = BitConverter.ToInt16(data, 0);
        }        
    }
}
