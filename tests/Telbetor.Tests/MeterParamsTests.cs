/*
 * Cross-checks the parallel per-model arrays of MeterParams, which are all indexed by model ID
 * minus one. It first requires every table to have the length of Names. It then walks each
 * supported ID and checks three things: the bank and cell counts fit the memory type, the version
 * reply text and its format agree, and the transmission selection is a valid row of
 * TransmissionParamsSet.
 */
using System;
using System.Linq;
using Xunit;

namespace Telbetor.Tests
{
    /// <summary>
    /// The per-meter tables the jobs rest on agree with each other for every supported meter.
    /// </summary>
    public class MeterParamsTests
    {
        [Fact]
        public void EachSupportedMeterHasAgreeingMemoryAndVersionReplyLayout()
        {
            int tableLength = MeterParams.Names.Length;
            // IDs start at 1, so the largest enum value N is read at index N - 1, and a length of
            // at least N leaves room for it.
            Assert.True(tableLength >= Enum.GetValues<MeterModel>().Cast<int>().Max());
            Array[] tables = { MeterParams.MemoryTypes, MeterParams.BankCounts, MeterParams.CellCounts, MeterParams.BankProtocolStartIndexes,
                MeterParams.BankUserStartIndexes, MeterParams.HasLogger, MeterParams.TransmissionSelection, MeterParams.QueryDelay,
                MeterParams.DoubleByteProtocol, MeterParams.VersionReplies, MeterParams.VersionReplyFormats, MeterParams.MeterSecured,
                MeterParams.SerialNumberAddresses, MeterParams.LsbToMsb, MeterParams.OCommandReplyLength };
            // A table one entry short would make the lookups below throw for the last model
            // instead of failing this assertion.
            Assert.All(tables, table => Assert.Equal(tableLength, table.Length));

            // GetSupportedMeters: every ID of 1..44 but PQM-701/702, MMR-621/631, MIC-5010/5050 and MIC-10k1
            int[] supported = Enumerable.Range(1, 44).Except(new[] { 21, 33, 36, 37, 38, 39, 40 }).ToArray();
            foreach (int id in supported)
            {
                int i = id - 1;
                string meter = MeterParams.Names[i];
                int banks = MeterParams.BankCounts[i];
                int cells = MeterParams.CellCounts[i];
                switch (MeterParams.MemoryTypes[i])
                {
                    case MemoryType.CELLS:
                        Assert.True(banks == 0 && cells > 0, meter);
                        break;
                    case MemoryType.BANKSANDCELLS:
                        // the launcher takes protocol banks first..count: the last one, first + count - 1, must pass
                        int first = MeterParams.BankProtocolStartIndexes[i];
                        Assert.True(banks > 0 && cells > 0 && first >= 0 && first + banks - 1 <= banks, meter);
                        Assert.InRange(MeterParams.BankUserStartIndexes[i], 0, banks);
                        break;
                    case MemoryType.TREE:
                    case MemoryType.NOMEMORY:
                        Assert.True(banks == 0 && cells == 0, meter);
                        break;
                    default:
                        Assert.Fail(meter + " has no memory type the jobs serve");
                        break;
                }

                // the reply to 'V' is AnswerLength.V bytes: 16 characters and the CRC
                VersionReplyFormat format = MeterParams.VersionReplyFormats[i];
                Assert.Equal(MeterParams.VersionReplies[i].Length, format.ModelNameStringLength);
                // The model name must end before the version field starts, and the version field
                // must end within the reply text, before the two CRC bytes.
                Assert.True(format.ModelNameStringLength <= format.SoftwareVersionStringOffset
                    && format.SoftwareVersionStringOffset + format.SoftwareVersionStringLength <= (int)MeterParams.AnswerLength.V - 2, meter);
                // The value picks a row of TransmissionParamsSet, so it has to be a valid index
                // into that array.
                Assert.InRange(MeterParams.TransmissionSelection[i], 0, MeterParams.TransmissionParamsSet.Length - 1);
            }
        }
    }
}
