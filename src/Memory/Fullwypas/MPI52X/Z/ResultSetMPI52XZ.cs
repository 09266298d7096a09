/*
 * Decodes a raw loop-impedance record into fields. The constructor reads a 10-bit nominal voltage
 * and six floats at offsets 2 to 22, so the data must be at least 26 bytes long. The L-PE subclass
 * adds a noise flag and exposes the protected Z and U under L-PE names.
 */
using System;

namespace Telbetor.Memory.Fullwypas.MPI52X.Z
{
  internal abstract class ResultSetMPI52XZ : Common.ResultSet
  {
    public ResultSetMPI52XZ(byte[] data, int timeStamp, string softwareVersion)
      : base(timeStamp, softwareVersion)
    {
      // The mask keeps the low 10 bits, a range of 0 to 1023. On a little-endian host, bytes 0xE6,
      // 0x04 give 0x04E6 & 0x3FF = 230.
      UN = BitConverter.ToUInt16(data, 0) & 0x3FF;
      Z = BitConverter.ToSingle(data, 2);
      U = BitConverter.ToSingle(data, 6);
      Ik = BitConverter.ToSingle(data, 10);
      f = BitConverter.ToSingle(data, 14);
      R = BitConverter.ToSingle(data, 18);
      X = BitConverter.ToSingle(data, 22);
    }

    public float UN;
    public float Ik;
    public float f;
    public float R;
    public float X;
    protected float Z;
    protected float U;
  }

  internal class ResultSetMPI52XZL_PE : ResultSetMPI52XZ
  {
    public NoiseMPI52X Noise;

    public ResultSetMPI52XZL_PE(byte[] data, int timeStamp, string softwareVersion)
      : base(data, timeStamp, softwareVersion)
    {
      // Bit 0x04 of byte 1 is the same bit that the 0x3FF mask strips from UN, so the noise flag
      // and UN share the first two bytes.
      Noise = ((data[1] & 0x04) > 0) ? NoiseMPI52X.Detected : NoiseMPI52X.NotDetected;
    }

    public float ZL_PE
    {
      get
      {
        return Z;
      }
    }

    public float UL_PE
    {
      get
      {
        return U;
      }
    }
  }
}
