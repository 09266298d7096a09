using System.IO.Ports;

namespace Telbetor
{
    /// <summary>
    /// What the fetcher knows about each meter model: name, memory layout, serial line settings,
    /// protocol details, and the timeouts and delays of its queries.
    /// The per-meter tables are indexed [meter ID - 1], over every <see cref="MeterModel"/> value in enum order.
    /// The range tables of the results stand in the per-meter *Ranges classes.
    /// </summary>
    internal static class MeterParams
    {
        #region Types

        /// <summary>
        /// Lengths of the meters' replies, CRC included.
        /// </summary>
        public enum AnswerLength
        {
            /// <summary>
            /// Reply to the 'V' query: 16 characters and the CRC.
            /// </summary>
            V = 18
        }

        #endregion

        #region Names and memory

        /// <summary>
        /// Meter names as the product writes them.
        /// </summary>
        public static readonly string[] Names = new string[]
        {
            "MIC-1000", "MIC-2500", "MIC-5000", "MIE-500", "MMR-600",       //  1 -  5
            "MMR-610", "MPI-510", "MRP-120", "MRP-200", "MRU-101",          //  6 - 10
            "MZC-300", "MZC-303E", "MZC-310S", "MPI-511", "MPI-505",        // 11 - 15
            "MRU-103", "MRU-200", "MPI-520", "MPI-525", "MPI-530",          // 16 - 20
            "PQM-701", "MIC-2505", "MIC-2510", "MMR-620", "MPI-508",        // 21 - 25
            "MRU-120", "MRU-105", "MRU-106", "MMR-630", "MPI-502",          // 26 - 30
            "MRU-21", "MZC-304", "PQM-702", "PAT-800", "PAT-805",           // 31 - 35
            "MMR-621", "MMR-631", "MIC-5010", "MIC-5050", "MIC-10k1",       // 36 - 40
            "MZC-305", "MZC-306", "MIC-30", "MRP-201", "MIC-20",            // 41 - 45
            "MZC-303S", "PEM-01", "PRT-01", "PRT-02", "PRT-03",             // 46 - 50
            "PZM-01"                                                        // 51
        };

        /// <summary>
        /// Memory each meter keeps its results in. MMR-621/631, PQM-701/702 and the meters after MRP-201
        /// are read by no branch of the fetcher.
        /// </summary>
        public static readonly MemoryType[] MemoryTypes = new MemoryType[]
        {
            MemoryType.CELLS, MemoryType.CELLS, MemoryType.CELLS, MemoryType.CELLS, MemoryType.BANKSANDCELLS,                     //  1 -  5
            MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.CELLS, MemoryType.CELLS, MemoryType.CELLS,             //  6 - 10
            MemoryType.CELLS, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS,     // 11 - 15
            MemoryType.CELLS, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.TREE,      // 16 - 20
            MemoryType.NOMEMORY, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS,  // 21 - 25
            MemoryType.BANKSANDCELLS, MemoryType.CELLS, MemoryType.CELLS, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS,     // 26 - 30
            MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.NOMEMORY, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS,  // 31 - 35
            MemoryType.NOMEMORY, MemoryType.NOMEMORY, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.TREE,        // 36 - 40
            MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.BANKSANDCELLS, MemoryType.NOMEMORY,  // 41 - 45
            MemoryType.NOMEMORY, MemoryType.NOMEMORY, MemoryType.NOMEMORY, MemoryType.NOMEMORY, MemoryType.NOMEMORY,              // 46 - 50
            MemoryType.NOMEMORY                                                                                                  // 51
        };

        /// <summary>
        /// Number of banks; 0 for a meter without banks. The bank readers hold 10 banks.
        /// </summary>
        public static readonly int[] BankCounts = new int[]
        {
            0, 0, 0, 0, 10,         //  1 -  5
            10, 10, 0, 0, 0,        //  6 - 10
            0, 10, 10, 10, 10,      // 11 - 15
            0, 10, 10, 10, 0,       // 16 - 20
            0, 10, 10, 10, 10,      // 21 - 25
            10, 0, 0, 10, 10,       // 26 - 30
            10, 10, 0, 10, 10,      // 31 - 35
            0, 0, 10, 10, 0,        // 36 - 40
            10, 10, 10, 10, 0,      // 41 - 45
            0, 0, 0, 0, 0,          // 46 - 50
            0                       // 51
        };

        /// <summary>
        /// Number of cells: in a bank for a meter with banks, in the memory for a meter without.
        /// The bank readers hold 99 cells a bank (MZC-303E numbers its cells 100 * bank + cell).
        /// The meters without banks take 16-bit cell numbers and the code gives no count:
        /// 990 is chosen, the size of a 10 x 99 bank memory.
        /// </summary>
        public static readonly int[] CellCounts = new int[]
        {
            990, 990, 990, 990, 99,     //  1 -  5
            99, 99, 990, 990, 990,      //  6 - 10
            990, 99, 99, 99, 99,        // 11 - 15
            990, 99, 99, 99, 0,         // 16 - 20
            0, 99, 99, 99, 99,          // 21 - 25
            99, 990, 990, 99, 99,       // 26 - 30
            99, 99, 0, 99, 99,          // 31 - 35
            0, 0, 99, 99, 0,            // 36 - 40
            99, 99, 99, 99, 0,          // 41 - 45
            0, 0, 0, 0, 0,              // 46 - 50
            0                           // 51
        };

        /// <summary>
        /// Number the protocol gives the first bank. MZC-303E and MRP-201 count their banks from 0
        /// (their cell fetchers keep bank b at [b] of a 10-bank table); the others from 1.
        /// </summary>
        public static readonly int[] BankProtocolStartIndexes = new int[]
        {
            0, 0, 0, 0, 1,      //  1 -  5
            1, 1, 0, 0, 0,      //  6 - 10
            0, 0, 1, 1, 1,      // 11 - 15
            0, 1, 1, 1, 0,      // 16 - 20
            0, 1, 1, 1, 1,      // 21 - 25
            1, 0, 0, 1, 1,      // 26 - 30
            1, 1, 0, 1, 1,      // 31 - 35
            0, 0, 1, 1, 0,      // 36 - 40
            1, 1, 1, 0, 0,      // 41 - 45
            0, 0, 0, 0, 0,      // 46 - 50
            0                   // 51
        };

        /// <summary>
        /// Number the user sees on the first bank.
        /// </summary>
        public static readonly int[] BankUserStartIndexes = new int[]
        {
            0, 0, 0, 0, 1,      //  1 -  5
            1, 1, 0, 0, 0,      //  6 - 10
            0, 1, 1, 1, 1,      // 11 - 15
            0, 1, 1, 1, 0,      // 16 - 20
            0, 1, 1, 1, 1,      // 21 - 25
            1, 0, 0, 1, 1,      // 26 - 30
            1, 1, 0, 1, 1,      // 31 - 35
            0, 0, 1, 1, 0,      // 36 - 40
            1, 1, 1, 1, 0,      // 41 - 45
            0, 0, 0, 0, 0,      // 46 - 50
            0                   // 51
        };

        /// <summary>
        /// True for the meters with a logger (registrations): MPI-510, MPI-511, MPI-508 and MPI-530.
        /// </summary>
        public static readonly bool[] HasLogger = new bool[]
        {
            false, false, false, false, false,      //  1 -  5
            false, true, false, false, false,       //  6 - 10
            false, false, false, true, false,       // 11 - 15
            false, false, false, false, true,       // 16 - 20
            false, false, false, false, true,       // 21 - 25
            false, false, false, false, false,      // 26 - 30
            false, false, false, false, false,      // 31 - 35
            false, false, false, false, false,      // 36 - 40
            false, false, false, false, false,      // 41 - 45
            false, false, false, false, false,      // 46 - 50
            false                                   // 51
        };

        #endregion

        #region Serial line

        /// <summary>
        /// The serial line settings the meters use. The code gives no speeds besides the port's default of
        /// 9600 8N1 and the 2400 baud at which autodetection first wakes the meter with 0xFF; 2400 is chosen
        /// for the double-byte meters.
        /// </summary>
        public static readonly TransmissionParams[] TransmissionParamsSet = new TransmissionParams[]
        {
            new TransmissionParams(9600, 8, StopBits.One, Parity.None),
            new TransmissionParams(2400, 8, StopBits.One, Parity.None)
        };

        /// <summary>
        /// Index in <see cref="TransmissionParamsSet"/> of each meter's settings. The double-byte meters
        /// share the settings of MRU-101, the only ones autodetection sends the double-byte query with.
        /// </summary>
        public static readonly int[] TransmissionSelection = new int[]
        {
            0, 0, 0, 0, 0,      //  1 -  5
            0, 0, 0, 0, 1,      //  6 - 10
            1, 1, 0, 0, 0,      // 11 - 15
            1, 0, 0, 0, 0,      // 16 - 20
            0, 0, 0, 0, 0,      // 21 - 25
            0, 1, 1, 0, 0,      // 26 - 30
            0, 0, 0, 0, 0,      // 31 - 35
            0, 0, 0, 0, 0,      // 36 - 40
            0, 0, 0, 0, 0,      // 41 - 45
            0, 0, 0, 0, 0,      // 46 - 50
            0                   // 51
        };

        /// <summary>
        /// True for the meters that take every byte as two (MRU-101/103/105/106, MZC-300, MZC-303E:
        /// the meters <c>EnableMeter</c> and the last-cell query treat as one family).
        /// </summary>
        public static readonly bool[] DoubleByteProtocol = new bool[]
        {
            false, false, false, false, false,      //  1 -  5
            false, false, false, false, true,       //  6 - 10
            true, true, false, false, false,        // 11 - 15
            true, false, false, false, false,       // 16 - 20
            false, false, false, false, false,      // 21 - 25
            false, true, true, false, false,        // 26 - 30
            false, false, false, false, false,      // 31 - 35
            false, false, false, false, false,      // 36 - 40
            false, false, false, false, false,      // 41 - 45
            false, false, false, false, false,      // 46 - 50
            false                                   // 51
        };

        /// <summary>
        /// True for the meters whose multi-byte values come least significant byte first
        /// (read with the Lsb and MSP430 helpers); false for those read with the Msb helpers
        /// (MMR-6x0, MPI-51x, MZC-310S) and for the meters the code reads nothing from.
        /// </summary>
        public static readonly bool[] LsbToMsb = new bool[]
        {
            true, true, true, true, false,          //  1 -  5
            false, false, true, true, true,         //  6 - 10
            true, true, false, false, true,         // 11 - 15
            true, true, true, true, true,           // 16 - 20
            false, true, true, false, false,        // 21 - 25
            true, true, true, false, true,          // 26 - 30
            true, true, false, true, true,          // 31 - 35
            false, false, true, true, true,         // 36 - 40
            true, true, true, true, false,          // 41 - 45
            false, false, false, false, false,      // 46 - 50
            false                                   // 51
        };

        #endregion

        #region Identification and security

        /// <summary>
        /// Start of each meter's reply to the 'V' query. MRP-200 answers with a shorter name that an MRP-120
        /// reply also starts with (autodetection tells them apart by "MRP-120").
        /// </summary>
        public static readonly string[] VersionReplies = new string[]
        {
            "MIC-1000", "MIC-2500", "MIC-5000", "MIE-500", "MMR-600",       //  1 -  5
            "MMR-610", "MPI-510", "MRP-120", "MRP", "MRU-101",              //  6 - 10
            "MZC-300", "MZC-303E", "MZC-310S", "MPI-511", "MPI-505",        // 11 - 15
            "MRU-103", "MRU-200", "MPI-520", "MPI-525", "MPI-530",          // 16 - 20
            "PQM-701", "MIC-2505", "MIC-2510", "MMR-620", "MPI-508",        // 21 - 25
            "MRU-120", "MRU-105", "MRU-106", "MMR-630", "MPI-502",          // 26 - 30
            "MRU-21", "MZC-304", "PQM-702", "PAT-800", "PAT-805",           // 31 - 35
            "MMR-621", "MMR-631", "MIC-5010", "MIC-5050", "MIC-10k1",       // 36 - 40
            "MZC-305", "MZC-306", "MIC-30", "MRP-201", "MIC-20",            // 41 - 45
            "MZC-303S", "PEM-01", "PRT-01", "PRT-02", "PRT-03",             // 46 - 50
            "PZM-01"                                                        // 51
        };

        /// <summary>
        /// Layout of each meter's reply to the 'V' query: the name of <see cref="VersionReplies"/>,
        /// then, as PAT-805 writes it ("PAT-805  V" and the version), 'V' at index 9 and the version in the last 6 characters.
        /// </summary>
        public static readonly VersionReplyFormat[] VersionReplyFormats = CreateVersionReplyFormats(VersionReplies);

        /// <summary>
        /// True for the meters that must be enabled with a security code made of their serial number
        /// (the meters <c>EnableMeter</c> reads it from with its own query form).
        /// </summary>
        public static readonly bool[] MeterSecured = new bool[]
        {
            false, false, false, false, false,      //  1 -  5
            false, false, false, false, true,       //  6 - 10
            true, true, false, false, false,        // 11 - 15
            true, false, false, false, false,       // 16 - 20
            false, false, false, false, false,      // 21 - 25
            false, true, true, false, false,        // 26 - 30
            false, false, false, false, false,      // 31 - 35
            false, false, false, false, false,      // 36 - 40
            false, false, false, false, false,      // 41 - 45
            false, false, false, false, false,      // 46 - 50
            false                                   // 51
        };

        /// <summary>
        /// Address of the serial number in each meter's memory (for MIC-2510 and MIC-50xx its offset in the
        /// 'R' reply). The code gives no address for any meter: 0, which the factories take as "no serial number".
        /// </summary>
        public static readonly ushort[] SerialNumberAddresses = new ushort[Names.Length];

        #endregion

        #region Replies and commands

        /// <summary>
        /// Length of the reply to the last-written-cell query, CRC included: 4 for the meters whose
        /// reply the code reads as a 16-bit number, 3 for those it reads as one byte.
        /// </summary>
        public static readonly int[] OCommandReplyLength = new int[]
        {
            4, 4, 4, 4, 3,      //  1 -  5
            3, 3, 4, 4, 4,      //  6 - 10
            4, 4, 3, 3, 3,      // 11 - 15
            4, 3, 3, 3, 0,      // 16 - 20
            0, 3, 3, 3, 3,      // 21 - 25
            3, 4, 4, 3, 3,      // 26 - 30
            3, 3, 0, 3, 3,      // 31 - 35
            0, 0, 3, 3, 0,      // 36 - 40
            3, 3, 3, 3, 0,      // 41 - 45
            0, 0, 0, 0, 0,      // 46 - 50
            0                   // 51
        };

        /// <summary>
        /// Length of the short reply to the 'D' (read cell) query, CRC included, for the meters that may give one;
        /// 0 for the others.
        /// </summary>
        public static readonly int[] OPartCommandReplyLength = new int[]
        {
            3, 3, 3, 4, 3,      //  1 -  5
            3, 3, 4, 0, 0,      //  6 - 10
            0, 0, 3, 3, 0,      // 11 - 15
            0, 0, 0, 0, 0,      // 16 - 20
            0, 0, 0, 3, 3,      // 21 - 25
            0, 0, 0, 3, 0,      // 26 - 30
            0, 0, 0, 0, 0,      // 31 - 35
            0, 0, 0, 0, 0,      // 36 - 40
            0, 0, 0, 0, 0,      // 41 - 45
            0, 0, 0, 0, 0,      // 46 - 50
            0                   // 51
        };

        /// <summary>
        /// Length of the full reply to the 'D' (read cell) query, CRC included; 0 for the meters
        /// read through other queries.
        /// </summary>
        public static readonly int[] FetchCellReplyDataLength = new int[]
        {
            26, 26, 40, 56, 18,     //  1 -  5
            18, 18, 16, 8, 8,       //  6 - 10
            10, 10, 34, 18, 0,      // 11 - 15
            8, 0, 0, 0, 0,          // 16 - 20
            0, 0, 0, 18, 18,        // 21 - 25
            0, 8, 8, 18, 0,         // 26 - 30
            0, 0, 0, 0, 0,          // 31 - 35
            0, 0, 0, 0, 0,          // 36 - 40
            0, 0, 0, 0, 0,          // 41 - 45
            0, 0, 0, 0, 0,          // 46 - 50
            0                       // 51
        };

        /// <summary>
        /// Last-written-cell query ('O') of MIE-500.
        /// </summary>
        public const byte LastWrittenCellQueryByte = 0x4F;

        /// <summary>
        /// Read-cell query ('D') of MIE-500.
        /// </summary>
        public const byte ReadCellsCommand = 0x44;

        /// <summary>
        /// Shortest reply of MIE-500 to the read-cell query (empty cell), CRC included.
        /// </summary>
        public const int ReadCellsFirstReplyLength = 4;

        /// <summary>
        /// Second reply length of MIE-500 to the read-cell query, CRC included.
        /// </summary>
        public const int ReadCellsSecondReplyLength = 8;

        /// <summary>
        /// Highest result type of an MPI-51x cell (the cell holds 36 result slots).
        /// </summary>
        public const int MPI51xLastResultType = 36;

        /// <summary>
        /// Longest insulation test time T1..T3 of the MIC meters, in seconds; longer times are errors.
        /// The code gives no value: 600 s is chosen.
        /// </summary>
        public const int MICxxxxTmax = 600;

        #endregion

        #region Timeouts and delays (ms; the code gives no values, these are chosen)

        /// <summary>
        /// Time to wait for a reply.
        /// </summary>
        public const int ReadTimeout = 1000;

        /// <summary>
        /// Time to wait for the reply to the last-written-cell query.
        /// </summary>
        public const int LastWrittenCellQueryTimeout = 3000;

        /// <summary>
        /// Time to wait for a reply while autodetecting.
        /// </summary>
        public const double AutodetectionReadTimeout = 500.0;

        /// <summary>
        /// Pause before a query.
        /// </summary>
        public const int DefaultQueryDelay = 50;

        /// <summary>
        /// Pause before a query through the OR-1 radio dongle.
        /// </summary>
        public const int DongleOR1DefaultQueryDelay = 100;

        /// <summary>
        /// Pause before a query to MIC-1000/2500 after an empty cell.
        /// </summary>
        public const int MIC10002500ShorterQueryDelay = 50;

        /// <summary>
        /// Time to wait for MMR-6x0 to acknowledge reinitialization.
        /// </summary>
        public const int ReinitializeMMR6XXTimeout = 3000;

        /// <summary>
        /// Time to wait for an MPI-5xx to list the result types of a cell.
        /// </summary>
        public const int ResultTypesMPI5XXQueryTimeout = 2000;

        /// <summary>
        /// Pause before a query to each meter; MIC-1000/2500 take a longer one, which they shorten
        /// after an empty cell (<see cref="MIC10002500ShorterQueryDelay"/>).
        /// </summary>
        public static readonly int[] QueryDelay = new int[]
        {
            300, 300, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay,                                  //  1 -  5
            DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay,      //  6 - 10
            DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay,      // 11 - 15
            DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay,      // 16 - 20
            DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay,      // 21 - 25
            DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay,      // 26 - 30
            DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay,      // 31 - 35
            DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay,      // 36 - 40
            DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay,      // 41 - 45
            DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay, DefaultQueryDelay,      // 46 - 50
            DefaultQueryDelay                                                                                   // 51
        };

        #endregion

        #region Serial numbers

        /// <summary>
        /// Serial number prefixes that name a model. The code gives one: MPI-520 numbers start with "AH".
        /// </summary>
        private static readonly string[] m_SerialNumberPrefixes = new string[] { "AH" };

        /// <summary>
        /// Models named by <see cref="m_SerialNumberPrefixes"/>.
        /// </summary>
        private static readonly MeterModel[] m_SerialNumberPrefixModels = new MeterModel[] { MeterModel.MPI520 };

        /// <summary>
        /// Model of the meter with the given serial number, or UNKNOWN when its prefix names none.
        /// </summary>
        public static MeterModel GetMeterModelFromSerialNumber(string serialNumber)
        {
            if (serialNumber != null)
            {
                for (int i = 0; i < m_SerialNumberPrefixes.Length; i++)
                {
                    if (serialNumber.StartsWith(m_SerialNumberPrefixes[i], System.StringComparison.OrdinalIgnoreCase))
                    {
                        return m_SerialNumberPrefixModels[i];
                    }
                }
            }
            return MeterModel.UNKNOWN;
        }

        #endregion

        #region Helpers

        private static VersionReplyFormat[] CreateVersionReplyFormats(string[] versionReplies)
        {
            VersionReplyFormat[] formats = new VersionReplyFormat[versionReplies.Length];
            for (int i = 0; i < versionReplies.Length; i++)
            {
                formats[i] = new VersionReplyFormat(versionReplies[i].Length, 10, 6);
            }
            return formats;
        }

        #endregion
    }
}
