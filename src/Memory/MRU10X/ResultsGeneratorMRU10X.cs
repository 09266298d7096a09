/*
 * Turns one stored cell of an earth-resistance meter into result entries in a FetcherXmlDocument.
 * GenerateCellResults gets the cell fetcher from the device factory and writes a comment and stops
 * for an empty cell or a null reply. Otherwise it picks the result-ID table for the model and
 * hands the cell's first slot to GenerateCellResults_MRU10X. That method decodes the resistance,
 * the mode byte and the distance byte, then either records a plain R_E value or derives
 * resistivity and records it together with the distance.
 */
using System;
using Telbetor.Device;
using Telbetor.Enums;

namespace Telbetor.Memory.MRU10X
{
    internal class ResultsGeneratorMRU10X : Telbetor.Memory.BankCell.ICellResultsGenerator
    {
        /// <summary>
        /// Positions within both result-ID arrays, so the arrays must list their IDs in this order.
        /// </summary>
        private enum IDIndex
        {
            RE_RE2P = 0,
            RE_RE3P = 1,
            RE_RE3PC = 2,
            RE_RE4P = 3,
            RE_RO = 4,
            RE_DIST = 5
        }
        
        private static readonly ResultID[] MRU101_105ResultIDs = new ResultID[]
		  {
		    ResultID.MRU101_RE_RE2P,
		    ResultID.MRU101_RE_RE3P,
		    ResultID.MRU101_RE_RE3PC,
		    ResultID.MRU101_RE_RE4P,
		    ResultID.MRU101_RE_RO,
		    ResultID.MRU101_RE_DIST
		  };

        private static readonly ResultID[] MRU103_106ResultIDs = new ResultID[]
		  {
		    ResultID.MRU103_RE_RE2P,
		    ResultID.MRU103_RE_RE3P,
		    ResultID.MRU103_RE_RE3PC,
		    ResultID.MRU103_RE_RE4P,
		    ResultID.MRU103_RE_RO,
		    ResultID.MRU103_RE_DIST
		  };

				public void GenerateCellResults(int bankNumber, int cellNumber, int totalCellsToFetchCount, DeviceID deviceID, FetcherXmlDocument xmlDocument, Telbetor.Device.IDeviceFactory deviceFactory)
				{
					Telbetor.Memory.BankCell.ICellDataFetcher cellDataFetcher = (Telbetor.Memory.BankCell.ICellDataFetcher)deviceFactory.GetDataFetcher(MemoryType.CELLS);
					
					if (cellDataFetcher.IsEmpty(bankNumber, cellNumber))
          {
            xmlDocument.AddCellComment("Empty cell");
            return;
          }

					Telbetor.Memory.BankCell.CellData cellData = cellDataFetcher.FetchCell(bankNumber, cellNumber);

					if (cellData == null)
					{
						xmlDocument.AddCellComment("Warning: Unexpected meter's response!");
						return;
					}

					if (cellData.IsEmpty())
					{
						xmlDocument.AddCellComment("Empty cell");
						return;
					}

					// Any other model adds nothing for the cell.
					switch ((MeterModel)deviceID.ID)
          {
            case MeterModel.MRU101:
            case MeterModel.MRU105:
              GenerateCellResults_MRU10X(MRU101_105ResultIDs, cellData.Slots[0].Data, xmlDocument);
              break;
            case MeterModel.MRU103:
            case MeterModel.MRU106:
              GenerateCellResults_MRU10X(MRU103_106ResultIDs, cellData.Slots[0].Data, xmlDocument);
              break;
          }
				}

        #region ICellResultGenerator Internals

        /// <summary>
        /// Needs at least six bytes: a float at offset 0, a mode byte at offset 4 and a distance
        /// byte at offset 5.
        /// </summary>
        protected static void GenerateCellResults_MRU10X(ResultID[] IDs, byte[] data, FetcherXmlDocument m_XmlDocument)
        {
          if (data[0] == 255 && data[1] == 255 && data[2] == 255 && data[3] == 255)
          {
            m_XmlDocument.AddCellComment("Empty cell");
            return;
          }

          NumericResultFormat resultFormat;

          float re = Fetcher.MSP430ToFloat(data, 0);
          // A stored byte of 0 gives 1 m, and a stored byte of 9 gives 10 m.
          float distance = data[5] + 1;

          ResultID ID = ResultID.EMPTY;

          // Only these five mode codes are recognised. RE_DIST is never chosen here and serves
          // only as the ID of the distance result.
          switch (data[4])
          {
            case 0x06: ID = IDs[(int)IDIndex.RE_RE2P]; break;
            case 0x0d: ID = IDs[(int)IDIndex.RE_RE3P]; break;
            case 0x1d: ID = IDs[(int)IDIndex.RE_RE3PC]; break;
            case 0x0f: ID = IDs[(int)IDIndex.RE_RE4P]; break;
            case 0x2f: ID = IDs[(int)IDIndex.RE_RO]; break;
          }

          if (ID == ResultID.EMPTY)
          {
            m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
            return;
          }

          // The set header is added only once the mode is known, so an unrecognised code leaves a
          // warning comment and no empty set.
          m_XmlDocument.AddResultSet(new TextWithSubscripts("R", "E"));
          if (ID == IDs[(int)IDIndex.RE_RO])
          {
            // Resistivity is 2π times distance times resistance, so 10 m and 3 Ω give about 188.5
            // Ωm.
            re = (float)(2 * Math.PI * distance * re);
            resultFormat = ResultFormater.Format(MRU10XRanges.MRU10XRoRanges, re);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("ρ", null), re, "Ωm", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)IDs[(int)IDIndex.RE_RO]);
            resultFormat = ResultFormater.Format(MRU10XRanges.MRU10XElectrodeDistance, distance);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("Distance"), distance, "m", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)IDs[(int)IDIndex.RE_DIST]);
          }
          else
          {
            // Every other recognised mode gives a single R_E value, shown in Ω or kΩ.
            resultFormat = ResultFormater.Format(MRU10XRanges.MRU10XEarthResistanceRanges, re);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), re, "Ω", resultFormat.Value, resultFormat.Unit, resultFormat.Multiplicity, (int)ID);
          }
        }

        #endregion
    }
}
