/*
 * Turns one stored MZC310S memory cell into XML results. GenerateCellResults gets the
 * bank-and-cell fetcher from the device factory, reports empty or unreadable cells as comments,
 * and otherwise passes the bytes of the cell's first slot to GenerateCellResults_MZC310S. That
 * method decodes flag bytes followed by seven floats and adds one result set. The results it
 * appends, with their labels, ranges and IDs, depend on the nominal voltage and on whether the
 * record is a 2P or a 4P measurement. The voltage class found while decoding is carried forward in
 * isSll to choose the current ranges in the 4P branch.
 */
using System;

namespace Telbetor.Memory.MZC310S
{
    class ResultsGeneratorMZC310S : ICellResultsGenerator
    {
        /// <summary>
        /// Emptiness is checked twice: first through the fetcher's IsEmpty, before any cell data is
        /// read, and then through the fetched CellData's own IsEmpty. A null CellData is reported
        /// as a warning comment rather than thrown, and only Slots[0] is ever decoded.
        /// </summary>
        public void GenerateCellResults(int bankNumber, int cellNumber, int totalCellsToFetchCount, DeviceID deviceID, FetcherXmlDocument xmlDocument, Telbetor.Device.IDeviceFactory deviceFactory)
        {
            // The factory result is cast directly, so a factory that returns some other fetcher
            // type for BANKSANDCELLS raises InvalidCastException here.
            BankCell.ICellDataFetcher cellFetcher = (BankCell.ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.BANKSANDCELLS);
            if (cellFetcher.IsEmpty(bankNumber, cellNumber))
            {
                xmlDocument.AddCellComment("Empty cell");
            }
            else
            {
                BankCell.CellData cellData = cellFetcher.FetchCell(bankNumber, cellNumber);
                if (cellData != null)
                {
                    if (!cellData.IsEmpty())
                    {
                        GenerateCellResults_MZC310S(cellData.Slots[0].Data, xmlDocument);
                    }
                    else
                    {
                        xmlDocument.AddCellComment("Empty cell");
                    }
                }
                else
                {
                    xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                }
            }
        }

        /// <summary>
        /// A one-byte reply is a status: 0xFF means empty and any other value is a warning.
        /// Otherwise the layout is: data[0] bit 0 picks the noise subscript and bit 1 marks noise;
        /// data[1] bit 0 marks 2P and bit 1 marks 4P; data[2] bit 0 picks the reference voltage
        /// text; data[3] holds the noise voltage; bytes 4 to 31 hold seven 4-byte floats.
        /// </summary>
        protected static void GenerateCellResults_MZC310S(byte[] data, FetcherXmlDocument xmlDocument)
        {
            // Set in the voltage switch below: false for 220 or 230 (LN), true for 380 or 400
            // (LL), and null for any other voltage. The 4P branch reads it to choose the Ik range
            // table.
            bool? isSll;
            if (data.Length == 1 && data[0] == 0xff)
            {
                xmlDocument.AddCellComment("Empty cell");
            }
            else if (data.Length == 1 && data[0] != 0xff)
            {
                xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
            }
            else
            {
                // Each float is 4 bytes, starting at offset 4, so a multi-byte reply must hold at
                // least 32 bytes.
                int voltageREF      = (data[2] & 0x1);
                int noise           = data[3];
                float voltage       = Fetcher.MsbBytesToFloat(data, 4);
                float voltageLLorLN = Fetcher.MsbBytesToFloat(data, 8);
                float frequency     = Fetcher.MsbBytesToFloat(data, 12);
                float ik            = Fetcher.MsbBytesToFloat(data, 16);
                float zs            = Fetcher.MsbBytesToFloat(data, 20);
                float rs            = Fetcher.MsbBytesToFloat(data, 24);
                float xs            = Fetcher.MsbBytesToFloat(data, 28);

                xmlDocument.AddResultSet(new TextWithSubscripts("Z", "S"));

                // The reference text comes only from data[2] bit 0 and does not depend on the
                // measured voltage decoded above.
                xmlDocument.AddLogicalResult(new TextWithSubscripts("U", null), (voltageREF == 0x00 ? "220/380V" : "230/400V"), null, null, null, 11000);

                NumericResultFormat voltageFormat;
                // Only an exact float match to one of the four nominal values gets a range-based
                // format. Any other value is shown with the error/unknown format and multiplicity
                // 0.
                if (voltage == 220.0f || voltage == 230.0f || voltage == 380.0f || voltage == 400.0f)
                {
                    voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SVoltageRanges, voltage);
                }
                else
                {
                    voltageFormat = new NumericResultFormat("error", "unknown", 0.0f);
                }

                xmlDocument.AddNumericResult(new TextWithSubscripts("U", "n"), voltage, "V", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11001);
                voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SVoltageRanges, voltageLLorLN);
                // The cast truncates, so 230.6 selects case 230 even though it failed the exact
                // match above. The case picks the LN or LL label and result ID; any other value is
                // written under an "unknown" label with ID 0.
                switch ((int)voltage)
                {
                    case 220:
                    case 230:
                        xmlDocument.AddNumericResult(new TextWithSubscripts("U", "LN"), voltageLLorLN, "V", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11002);
                        isSll = false;
                        break;
                    case 380:
                    case 400:
                        xmlDocument.AddNumericResult(new TextWithSubscripts("U", "LL"), voltageLLorLN, "V", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11003);
                        isSll = true;
                        break;
                    default:
                        xmlDocument.AddNumericResult(new TextWithSubscripts("unknown", null), voltageLLorLN, "V", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 0);
                        isSll = null;
                        break;
                }

                // voltageFormat is reused for every later format, so each Add call has to follow
                // its own Format call.
                voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SFrequencyRanges, frequency);
                xmlDocument.AddNumericResult(new TextWithSubscripts("f", null), frequency, "Hz", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11004);

                // Bit 0 is tested first, so a record with both bits set is treated as 2P. With
                // neither bit set, only the voltage and frequency results are written.
                if ((data[1] & 0x1) != 0)
                {//2P
                    voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SIk2PRanges, ik);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), ik, "A", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11005);

                    voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs2PRanges, zs);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("Z", null), zs, "Ω", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11006);

                    voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs2PRanges, rs);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", null), rs, "Ω", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11007);

                    voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs2PRanges, xs);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), xs, "Ω", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11008);
                }
                else if ((data[1] & 0x2) != 0)
                {//4P
                    // A noise byte of 255 suppresses the noise result completely.
                    if (noise != 255)
                    {
                        string subscript;
                        int resultID;
                        if ((data[0] & 0x1) == 0)
                        {
                            subscript = "ST";
                            resultID = 11014;
                        }
                        else
                        {
                            subscript = "T";
                            resultID = 11013;
                        }
                        // With data[0] bit 1 clear, the raw noise byte is shown as volts: for
                        // example, 12 gives value 12 and text "12". With the bit set, the value is
                        // written as 0 and the text as NOISE!.
                        if ((data[0] & 0x2) == 0)
                        {
                            xmlDocument.AddNumericResult(new TextWithSubscripts("U", subscript), noise, "V", noise.ToString(), "V", 1.0f, resultID);
                        }
                        else
                        {
                            xmlDocument.AddNumericResult(new TextWithSubscripts("U", subscript), 0, "V", "NOISE!", null, 1.0f, resultID);
                        }
                    }

                    // LL and LN records use separate Ik tables, and an unrecognised voltage gets
                    // the error format instead of a range lookup.
                    if (isSll == null)
                    {
                        voltageFormat = new NumericResultFormat("error", "unknown", 0.0f);
                    }
                    else if (isSll == true)
                    {
                        voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SIk4PUllRanges, ik);
                    }
                    else
                    {
                        voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SIk4PUlnRanges, ik);
                    }
                    xmlDocument.AddNumericResult(new TextWithSubscripts("I", "K"), ik, "A", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11009);

                    voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs4PRanges, zs);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("Z", null), zs, "Ω", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11010);

                    voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs4PRanges, rs);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("R", null), rs, "Ω", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11011);

                    voltageFormat = ResultFormater.Format(MZC310SRanges.MZC310SZsRsXs4PRanges, xs);
                    xmlDocument.AddNumericResult(new TextWithSubscripts("X", "L"), xs, "Ω", voltageFormat.Value, voltageFormat.Unit, voltageFormat.Multiplicity, 11012);
                }
            }
        }
    }
}
