/*
 * Decodes one fixed-layout binary record into floats. The record holds five scalar readings, then
 * four blocks, each a float scale followed by raw samples that are multiplied by that scale: 40
 * UInt16 values, another 40 UInt16 values, then 128 bytes and another 128 bytes.
 */
using System.Text;
using System.IO;

namespace Telbetor.Logging.MPI530
{
    struct RecordStruct
    {
        public float U;
        public float f;
        public float I;
        public float P;
        public float φ;
        public float[] UH1_40;
        public float[] IH1_40;
        public float[] UO1_128;
        public float[] IO1_128;

        /// <summary>
        /// The data must hold at least 452 bytes (20 scalar + 84 + 84 + 132 + 132), or a read
        /// throws EndOfStreamException; extra bytes after that are ignored.
        /// </summary>
        public RecordStruct(byte[] data)
        {
            MemoryStream mem = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(mem, System.Text.Encoding.ASCII);

            U = reader.ReadSingle();
            f = reader.ReadSingle();
            I = reader.ReadSingle();
            P = reader.ReadSingle();
            φ = reader.ReadSingle();

            // Each block's scale precedes its samples, so a raw sample of 230 with a scale of 0.5
            // is stored as 115.
            float UH1_scale = reader.ReadSingle();
            UH1_40 = new float[40];
            for (int i = 0; i < 40; i++)
            {
                UH1_40[i] = UH1_scale * reader.ReadUInt16();
            }

            float IH1_scale = reader.ReadSingle();
            IH1_40 = new float[40];
            for (int i = 0; i < 40; i++)
            {
                IH1_40[i] = IH1_scale * reader.ReadUInt16();
            }

            float UO1_scale = reader.ReadSingle();
            UO1_128 = new float[128];
            for (int i = 0; i < 128; i++)
            {
                // These samples are single bytes, so before scaling each value is in the range 0
                // to 255.
                UO1_128[i] = UO1_scale * reader.ReadByte();
            }


            float IO1_scale = reader.ReadSingle();
            IO1_128 = new float[128];
            for (int i = 0; i < 128; i++)
            {
                IO1_128[i] = IO1_scale * reader.ReadByte();
            }

        }
    }
}
