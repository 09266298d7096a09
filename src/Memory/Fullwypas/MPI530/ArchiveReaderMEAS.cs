using System;
using System.IO;
using System.Text;
using Telbetor.Common.FileSystem;
using Telbetor.Memory.Fullwypas.MPI520;

namespace Telbetor.Memory.Fullwypas.MPI530
{
    /// <summary>
    /// Reads one fixed-layout record: a header, then the ZLN, ZLPE, ZLPERCD, RCD, RE, RISO, RCONT
    /// and LX blocks, in that fixed order.
    /// </summary>
    class ArchiveReaderMEAS
    {
        public enum ResultFlag : int
        {
            ZLN = 0x01,
            ZLPE = 0x02,
            ZLPERCD = 0x04,
            RCD = 0x08,
            RE = 0x10,
            RISO = 0x20,
            RCONT = 0x40,
            LX = 0x80
        }

        protected enum Verdict : int
        {
            NO_VERDICT = 0,
            GOOD = 1,
            BAD = 2
        }

        protected enum DataSize : int
        {
            HEADER = 0x0010,
            ZLN = 0x0025,
            ZLPE = 0x0025,
            ZLPERCD = 0x0025,
            RCD = 0x00D7,
            RE = 0x0020,
            RISO = 0x005F,
            RCONT = 0x0015,
            LX = 0x000D
        }



        /// <summary>
        /// Only the first existing path is read. Null comes back when no path exists or the read
        /// throws. The try covers only the file read. A short file yields short blocks, which fail
        /// later, inside a converter that reads past them.
        /// </summary>
        public static ResultsXmlModel.ResultsSet[] GetResultsSetsXmlModel(byte resultsFlags, string[] paths, IFile file)
        {
            byte[] data = null;

            try
            {
                foreach (string path in paths)
                {
                    if (file.Exists(path))
                    {
                        data = file.ReadAllBytes(path);
                        break;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }

            if (data == null)
            {
                return null;
            }

            ResultsXmlModel.ResultsSet[] sets;

            // There is one slot per flag value, not one per block. LX is 0x80, so the array has
            // 128 slots. Each block goes to its flag value minus one (ZLN 0, RCD 7, LX 127), and
            // all other slots stay null.
            sets = new ResultsXmlModel.ResultsSet[(int)ResultFlag.LX];

            MemoryStream mem = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(mem, System.Text.Encoding.ASCII);

            // załadowanie nagłówka 
            reader.ReadBytes((int)DataSize.HEADER);
            // załadowanie bloków z pomiarami


            byte[] dataBytes = null;

            // załadowanie bloku ZLN 
            dataBytes = reader.ReadBytes((int)DataSize.ZLN);
            // Every block is read even when its flag is clear. This keeps the stream aligned on
            // the next block. Skipping a read would shift every later block.
            if ((resultsFlags & (int)ResultFlag.ZLN) > 0)
            {
                sets[(int)ResultFlag.ZLN - 1] = ConvertZLNResluts(dataBytes);
            }

            // załadowanie bloku ZLPE
            dataBytes = reader.ReadBytes((int)DataSize.ZLPE);
            if ((resultsFlags & (int)ResultFlag.ZLPE) > 0)
            {
                sets[(int)ResultFlag.ZLPE - 1] = ConvertZLPEResluts(dataBytes);
            }

            // załadowanie bloku ZLPERCD
            dataBytes = reader.ReadBytes((int)DataSize.ZLPERCD);
            if ((resultsFlags & (int)ResultFlag.ZLPERCD) > 0)
            {
                sets[(int)ResultFlag.ZLPERCD - 1] = ConvertZLPERCDResluts(dataBytes);
            }

            // zaladowanie bloku RCD
            dataBytes = reader.ReadBytes((int)DataSize.RCD);
            if ((resultsFlags & (int)ResultFlag.RCD) > 0)
            {
                sets[(int)ResultFlag.RCD - 1] = ConvertRCDResluts(dataBytes);
            }

            // załadowanie bloku RE
            dataBytes = reader.ReadBytes((int)DataSize.RE);
            if ((resultsFlags & (int)ResultFlag.RE) > 0)
            {
                sets[(int)ResultFlag.RE - 1] = ConvertREResluts(dataBytes);
            }

            // załadowanie bloku RISO
            dataBytes = reader.ReadBytes((int)DataSize.RISO);
            if ((resultsFlags & (int)ResultFlag.RISO) > 0)
            {
                sets[(int)ResultFlag.RISO - 1] = ConvertRISOResluts(dataBytes);
            }

            // załadowanie bloku RCONT
            dataBytes = reader.ReadBytes((int)DataSize.RCONT);
            if ((resultsFlags & (int)ResultFlag.RCONT) > 0)
            {
                sets[(int)ResultFlag.RCONT - 1] = ConvertRCONTResluts(dataBytes);
            }

            // załadowanie bloku LUX
            dataBytes = reader.ReadBytes((int)DataSize.LX);
            if ((resultsFlags & (int)ResultFlag.LX) > 0)
            {
                sets[(int)ResultFlag.LX - 1] = ConvertLXResluts(dataBytes);
            }

            // Closing the BinaryReader also closes the MemoryStream under it.
            reader.Close();
            return sets;
        }


        protected static ResultsXmlModel.ResultsSet ConvertZLNResluts(byte[] data)
        {
            return new ResultsXmlModel.ResultsSet() { Name = "ZLN" };
        }

        protected static ResultsXmlModel.ResultsSet ConvertZLPEResluts(byte[] data)
        {
            return new ResultsXmlModel.ResultsSet() { Name = "ZLPE" };
        }

        protected static ResultsXmlModel.ResultsSet ConvertZLPERCDResluts(byte[] data)
        {
            return new ResultsXmlModel.ResultsSet() { Name = "ZLPERCD" };
        }

        protected static ResultsXmlModel.ResultsSet ConvertRCDResluts(byte[] data)
        {
            return new ResultsXmlModel.ResultsSet() { Name = "RCD"};
        }

        protected static ResultsXmlModel.ResultsSet ConvertREResluts(byte[] data)
        {
            return new ResultsXmlModel.ResultsSet() { Name = "RE" };
        }

        protected static ResultsXmlModel.ResultsSet ConvertRISOResluts(byte[] data)
        {
            return new ResultsXmlModel.ResultsSet() { Name = "RISO" };
        }

        protected static ResultsXmlModel.ResultsSet ConvertRCONTResluts(byte[] data)
        {
            // RCONT block: 4-byte timestamp, 1 flag byte, then four floats (RA, R, RF, RR). That
            // is 21 bytes, DataSize.RCONT 0x15.
            ResultsXmlModel.ResultsSet set = new ResultsXmlModel.ResultsSet();
            set.Name = "RCONT";

            MemoryStream mem = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(mem, System.Text.Encoding.ASCII);

            set.AddTimeResult(new ResultsXmlModel.TimeResult(reader.ReadUInt32(), ResultID.MPI530_RCONT_MEASUREMENT_TIME_STAMP));

            byte flag = reader.ReadByte();
            bool noise = ((flag & 0x01) > 0);
            bool limit = ((flag & 0x02) > 0);
            // Bit 0 is noise, bit 1 is limit, bits 2-3 are the verdict. Flag 0x0A gives limit set
            // and verdict 0x08/4 = 2, BAD.
            Verdict vVerdict = (Verdict)((flag & 0x0C) / 4);

            string noiseVerdict = noise ? "YES" : "NO";
            string limitVerdict = limit ? "YES" : "NO";
            // The verdict text appears only when limit is set, and "---" otherwise. Any value
            // other than GOOD, including NO_VERDICT, shows as BAD.
            string vVerdictTxt = limit ? vVerdict == Verdict.GOOD ? "GOOD" : "BAD" : "---";

            set.AddLogicalResult(new ResultsXmlModel.LogicalResult("Noise", noiseVerdict, "YES", "NO", "", 23214));
            set.AddLogicalResult(new ResultsXmlModel.LogicalResult("Limit", limitVerdict, "YES", "NO", "", 23216));

            set.AddLogicalResult(new ResultsXmlModel.LogicalResult("Verdict", vVerdictTxt, "GOOD", "BAD", "---", 23217));


            float result = reader.ReadSingle();

            NumericResultFormat format = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, result);
            set.AddNumericResult(new ResultsXmlModel.NumericResult("RA", result, "Ω", format.Value, format.Unit, format.Multiplicity, 23215));


            result = reader.ReadSingle();

            format = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, result);
            set.AddNumericResult(new ResultsXmlModel.NumericResult("R", result, "Ω", format.Value, format.Unit,format.Multiplicity, 23211));

            result = reader.ReadSingle();

            format = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, result);
            set.AddNumericResult(new ResultsXmlModel.NumericResult("RF", result, "Ω", format.Value, format.Unit, format.Multiplicity, 23212));

            result = reader.ReadSingle();

            format = ResultFormater.Format(MPI520Ranges.MPI520RcontRanges, result);
            set.AddNumericResult(new ResultsXmlModel.NumericResult("RR", result, "Ω", format.Value, format.Unit, format.Multiplicity, 23213));

            reader.Close();
            return set;
        }

        /// <summary>
        /// LX block: 4-byte timestamp, 1 flag byte, two floats (LA, LX). That is 13 bytes,
        /// DataSize.LX 0x0D.
        /// </summary>
        protected static ResultsXmlModel.ResultsSet ConvertLXResluts(byte[] data)
        {
            ResultsXmlModel.ResultsSet set = new ResultsXmlModel.ResultsSet();
            set.Name = "LUX";

            MemoryStream mem = new MemoryStream(data);
            BinaryReader reader = new BinaryReader(mem, System.Text.Encoding.ASCII);

            set.AddTimeResult(new ResultsXmlModel.TimeResult(reader.ReadUInt32(), ResultID.MPI530_LUX_MEASUREMENT_TIME_STAMP));


            byte flag = reader.ReadByte();
            bool limit = ((flag & 0x01) > 0);
            // Bit 0 is limit and bits 1-2 are the verdict. Flag 0x03 gives limit set and verdict
            // 0x02/2 = 1, GOOD.
            Verdict vVerdict  = (Verdict)((flag & 0x06) / 2);

            string limitVerdict = limit ? "YES" : "NO";
            string vVerdictTxt = limit ? vVerdict == Verdict.GOOD ? "GOOD" : "BAD" : "---";
            set.AddLogicalResult(new ResultsXmlModel.LogicalResult("Limit", limitVerdict, "YES", "NO", "", 23221));
            set.AddLogicalResult(new ResultsXmlModel.LogicalResult("Verdict", vVerdictTxt, "GOOD", "BAD", "---", 23222));


            float result = reader.ReadSingle();

            NumericResultFormat format = ResultFormater.Format(MPI530Ranges.MPI530LuxRanges, result);
            set.AddNumericResult(new ResultsXmlModel.NumericResult("LA", result, "lx", format.Value.ToString(), format.Unit, format.Multiplicity, 23220));

            result = reader.ReadSingle();

            format = ResultFormater.Format(MPI530Ranges.MPI530LuxRanges, result);
            set.AddNumericResult(new ResultsXmlModel.NumericResult("LX", result, "lx", format.Value.ToString(), format.Unit, format.Multiplicity, 23219));

            reader.Close();

            return set;
        }
    }

}
