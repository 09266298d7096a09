/*
 * Decodes one RCD test record from a raw byte array into public fields. Byte 0 packs mode flags,
 * bytes 1 to 5 form a bit field shared by all four shape sets, and fixed offsets hold the nominal
 * current and the measured voltages and resistance. Four 48-byte blocks, starting at offset 20,
 * are each turned into an RCDShapeSetMPI52X tagged with its own result ID.
 */
namespace Telbetor.Memory.Fullwypas.MPI52X.RCD
{
    using Telbetor.Memory.Common;
    using System;
    using System.Collections;

    internal class ResultSetMPI52XRCD : ResultSet
    {
        public bool Auto;
        public uint Idn;
        public float Re;
        public RCDShapeSetMPI52X DCShape;
        public RCDShapeSetMPI52X PulseDCShape;
        public RCDShapeSetMPI52X PulseShape;
        public RCDShapeSetMPI52X SinusShape;
        public RCDTypeMPI52X RCDType;
        public float Ub;
        public float Ulpe;
        public ULVoltageMPI52X ULVoltage;
        public VerdictMPI52X? Verdict;

        public ResultSetMPI52XRCD(byte[] data, int timeStamp, string softwareVersion) : base(timeStamp, softwareVersion)
        {
            if (data != null)
            {
                // Byte 0 layout: bit 0 is Auto, bits 1 to 2 are ULVoltage, bits 3 to 4 are RCDType
                // and bits 5 to 6 are Verdict.
                this.Auto = (data[0] & 1) > 0;
                this.ULVoltage = (ULVoltageMPI52X) ((data[0] >> 1) & 3);
                this.RCDType = (RCDTypeMPI52X) ((data[0] >> 3) & 3);
                // Verdict is only decoded in Auto mode. Otherwise it stays null.
                if (this.Auto)
                {
                    this.Verdict = new VerdictMPI52X?((VerdictMPI52X) ((data[0] >> 5) & 3));
                }
                // Idn is read as a 16-bit value at offset 6, after the five flag bytes.
                this.Idn = BitConverter.ToUInt16(data, 6);
                this.Ub = BitConverter.ToSingle(data, 8);
                this.Re = BitConverter.ToSingle(data, 12);
                this.Ulpe = BitConverter.ToSingle(data, 16);
                // Bytes 1 to 5 become a 40-bit BitArray, passed unchanged to every shape set.
                byte[] value = new byte[5];
                Array.Copy(data, 1, value, 0, 5);
                BitArray results = new BitArray(value);
                // The shape blocks sit at offsets 20, 68, 116 and 164, each 48 bytes long, so data
                // must hold at least 212 bytes. One buffer is refilled for each block.
                byte[] dst = new byte[0x30];
                Array.Copy(data, 20, dst, 0, 0x30);
                this.SinusShape = new RCDShapeSetMPI52X(ResultID.MPI520_RCD_TA05XIDNSINPLUS, dst, results, this.Auto);
                Array.Copy(data, 0x44, dst, 0, 0x30);
                this.PulseShape = new RCDShapeSetMPI52X(ResultID.MPI520_RCD_TA05XIDNPULSPLUS, dst, results, this.Auto);
                Array.Copy(data, 0x74, dst, 0, 0x30);
                this.PulseDCShape = new RCDShapeSetMPI52X(ResultID.MPI520_RCD_TA05XIDNPULSDCPLUS, dst, results, this.Auto);
                Array.Copy(data, 0xa4, dst, 0, 0x30);
                this.DCShape = new RCDShapeSetMPI52X(ResultID.MPI520_RCD_TA05XIDNDCPLUS, dst, results, this.Auto);
            }
            else
            {
                // A null data array is reported as a FetchException with INVALIDPARAMETERS.
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
        }
    }
}
