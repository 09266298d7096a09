/*
 * Computes a 16-bit CRC and uses it to frame byte packets: Add appends the checksum to a copy of
 * the buffer, and CheckAndTrim verifies it and strips it off. The CRC starts at zero, uses
 * polynomial 0x1021 and takes each byte most significant bit first. The two stored bytes go low
 * byte first, so Add and CheckAndTrim share one layout.
 */
using System;

namespace Telbetor
{
    class Crc
    {
        public static ushort Calculate(byte[] Data)
        {
            return Calculate(Data, 0, Data.Length);
        }

        public static ushort Calculate(byte[] Data, int Offset, int Length)
        {
            // A window that runs past the array end is shortened to what remains: with 10 bytes,
            // Offset 4 and Length 10, Length becomes 6.
            Length = Offset + Length > Data.Length ? Data.Length - Offset : Length;
            ushort i, TempCRC = 0;
            byte iData;
            for (int j = Offset; j < Offset + Length; j++)
            {
                iData = Data[j];
                for (int iByte = 0; iByte <= 7; iByte++)
                {
                    // i is 1 when the CRC's top bit differs from the data byte's current top bit,
                    // and only then is the polynomial XORed in after the shift.
                    i = (ushort)(((TempCRC & (0x8000)) == 0 ? (byte)0 : 1) ^
                                            ((iData & (0x80)) == 0 ? (byte)0 : 1));
                    TempCRC <<= 1;
                    TempCRC ^= (ushort)(0x1021 * i);
                    iData <<= 1;
                }
            }

            return (ushort)(TempCRC & 0xffff);
        }

        public static byte[] Add(params byte[] Data)
        {
            return Add(Data, 0, Data.Length);
        }

        public static byte[] Add(byte[] Data, int Offset, int Length)
        {
            Length = Offset + Length > Data.Length ? Data.Length - Offset : Length;
            byte[] DataWithCrc = new byte[Data.Length + 2];
            Data.CopyTo(DataWithCrc, 0);
            ushort crc = Calculate(Data, Offset, Length);
            DataWithCrc[Length] = (byte)(crc & 0xff);
            DataWithCrc[Length + 1] = (byte)(crc >> 8);
            return DataWithCrc;
        }

        public static byte[] CheckAndTrim(byte[] DataWithCrc, int Offset, int Length)
        {
            Length = Offset + Length > DataWithCrc.Length ? DataWithCrc.Length - Offset : Length;
            if (Length < 3)
                return null;
            else
            {
                byte[] Data = null;
                ushort crc, calculatedCrc;
                calculatedCrc = Calculate(DataWithCrc, Offset, Length - 2);
                // The last two bytes of the window are the stored CRC, low byte first. For a
                // 139-byte frame the CRC covers bytes 0 to 136 and is read from 137 and 138, and
                // the 137 payload bytes come back on a match, null otherwise.
                crc = (ushort)(DataWithCrc[Length + Offset - 1] << 8 | DataWithCrc[Length + Offset - 2]);
                if (crc == calculatedCrc)
                {
                    Data = new byte[Length - 2];
                    for (int i = 0, j = Offset; i < Length - 2; i++, j++)
                    {
                        Data[i] = DataWithCrc[j];
                    }
                }
                return Data;
            }
        }
    }
}
