// Stand-in for a meter on a serial port: test support, not product code.
// This file: the version reply (V), the memory read (o), the last written cell (O), the cell reads (D, and T/P of
// the meters that flag occupied cells and slots).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Telbetor.Tests.Stubs
{
    internal partial class MeterStandIn
    {
        #region Types

        /// <summary>
        /// How the two bytes after 'D' address a cell (<c>GetDCommand</c> and the cell fetchers).
        /// </summary>
        public enum CellAddressing
        {
            /// <summary>'D' cellLo cellHi: one run of cells, kept under bank 0 (MIC-1000/2500/5000, MIE-500, MRP-120/200,
            /// MRU-101/103/105/106, MZC-30x); MZC-303E sends 32768 + 100 * bank + cell, which reads that bank's cell.</summary>
            CellLoHi,
            /// <summary>'D' bank cell [slot] (MMR-6x0, MZC-310S, MPI-505, MPI-51x, MZC-305).</summary>
            BankCell,
            /// <summary>'D' cell bank [part] (MIC-2505/2510/30, PAT-80x, MPI-502, MRP-201).</summary>
            CellBank
        }

        #endregion

        #region Fields

        private readonly Dictionary<(int Bank, int Cell), byte[]> m_Cells = new Dictionary<(int, int), byte[]>();
        private readonly Dictionary<(int Bank, int Cell, int Part), byte[]> m_Parts = new Dictionary<(int, int, int), byte[]>();
        private readonly byte[] m_Memory = Erased(0x10000);

        #endregion

        #region Image

        /// <summary>The version text the meter answers to 'V' (and to the Fullwypas 0x01 'V'), in ASCII, e.g. 16 characters.</summary>
        public string Version { get; set; } = string.Empty;

        /// <summary>How 'D' addresses a cell; CellLoHi by default.</summary>
        public CellAddressing Addressing { get; set; }

        /// <summary>The number of bytes (1 or 2, least significant first) of the last-written-cell reply to 'O'
        /// (<c>MeterParams.OCommandReplyLength</c> less the 2 CRC bytes); 1 by default.</summary>
        public int LastCellLength { get; set; } = 1;

        /// <summary>The number of bytes that 'o' addrLo addrHi reads (2 on MIC-1000/2500, whose last cell number it reads
        /// at 0x02FC; 1 on MZC-310S); 4 by default.</summary>
        public int MemoryReadLength { get; set; } = 4;

        /// <summary>The length of the slot flags that 'T' bank cell answers (5 for MPI-51x, 32 for MPI-505/MZC-305);
        /// 0 (default): 'T' bank cell reads the whole cell instead, as on MRU-21.</summary>
        public int SlotFlagsLength { get; set; }

        /// <summary>The slot that flag bit 0 stands for (1 for MPI-51x, 0 for MPI-505/MZC-305).</summary>
        public int FirstFlaggedSlot { get; set; }

        /// <summary>
        /// Stores a cell as a whole, read by a 3-byte 'D' (or 'T' bank cell when <see cref="SlotFlagsLength"/> is 0).
        /// A cell not stored answers the one byte 0xFF; a meter that keeps empty cells as erased bytes gets them from the test.
        /// </summary>
        public void SetCell(int bank, int cell, byte[] data)
        {
            m_Cells[(bank, cell)] = data;
        }

        /// <summary>
        /// Stores one numbered part of a cell, read by a 4-byte 'D' whose last byte is the part: a half (MPI-502),
        /// a quarter (MRP-201) or a result slot (MPI-505, MPI-51x, MZC-305). A part not stored answers the one byte 0xFF.
        /// </summary>
        public void SetCellPart(int bank, int cell, int part, byte[] data)
        {
            m_Parts[(bank, cell, part)] = data;
        }

        /// <summary>Writes bytes into the meter's memory (EEPROM: serial number, last cell pointers) that 'o' reads.</summary>
        public void SetMemory(int address, byte[] data)
        {
            data.CopyTo(m_Memory, address);
        }

        #endregion

        #region Replies

        private byte[] AnswerCells(byte[] c)
        {
            switch ((char)c[0])
            {
                case 'V':
                    return c.Length == 1 ? WithCrc(Encoding.ASCII.GetBytes(Version)) : null;
                case (char)1:
                    return c.Length == 2 && c[1] == 'V' ? WithCrc(Encoding.ASCII.GetBytes(Version)) : null;
                case 'o':
                    // 'o' addrLo addrHi reads MemoryReadLength bytes; 'o' count addrLo addrHi reads count bytes.
                    if (c.Length == 3 || c.Length == 4)
                    {
                        int address = c[c.Length - 2] | (c[c.Length - 1] << 8);
                        return WithCrc(m_Memory.Skip(address).Take(c.Length == 3 ? MemoryReadLength : c[1]));
                    }
                    return null;
                case 'O':
                    // 'O'; 'O' bank; 'O' 0xAA 0x55 (no banks); 'O' bank 0x00.
                    if (c.Length > 3)
                    {
                        return null;
                    }
                    int bank = c.Length == 1 || (c.Length == 3 && c[1] == 0xAA && c[2] == 0x55) ? 0 : c[1];
                    int last = HeldCells(bank).DefaultIfEmpty(0).Max();
                    return WithCrc(BitConverter.GetBytes((ushort)last).Take(LastCellLength));
                case 'D':
                    if (c.Length == 3 || c.Length == 4)
                    {
                        int number = c[1] | (c[2] << 8);
                        (int Bank, int Cell) key = Addressing == CellAddressing.CellLoHi
                            ? (number < 32768 ? (0, number) : ((number - 32768) / 100, (number - 32768) % 100))
                            : Addressing == CellAddressing.BankCell ? (c[1], c[2]) : (c[2], c[1]);
                        byte[] data;
                        bool held = c.Length == 3 ? m_Cells.TryGetValue(key, out data) : m_Parts.TryGetValue((key.Bank, key.Cell, c[3]), out data);
                        return WithCrc(held ? data : new byte[] { 0xFF });
                    }
                    return null;
                case 'T':
                    // 'T' bank cell: the slot flags, or the whole cell where the meter has no slots.
                    if (c.Length != 3)
                    {
                        return null;
                    }
                    if (SlotFlagsLength == 0)
                    {
                        byte[] data;
                        return WithCrc(m_Cells.TryGetValue((c[1], c[2]), out data) ? data : new byte[] { 0xFF });
                    }
                    byte[] flags = new byte[SlotFlagsLength];
                    foreach (int bit in m_Parts.Keys.Where(k => k.Bank == c[1] && k.Cell == c[2]).Select(k => k.Part - FirstFlaggedSlot))
                    {
                        flags[bit / 8] |= (byte)(1 << (bit % 8));
                    }
                    return WithCrc(flags);
                case 'P':
                    // 'P' bank: one bit a cell, cells 1 to 99.
                    if (c.Length != 2)
                    {
                        return null;
                    }
                    byte[] occupancy = new byte[13];
                    foreach (int cell in HeldCells(c[1]).Where(n => n >= 1 && n <= 99))
                    {
                        occupancy[(cell - 1) / 8] |= (byte)(1 << ((cell - 1) % 8));
                    }
                    return WithCrc(occupancy);
            }
            return null;
        }

        /// <summary>The numbers of the cells held in a bank, whole or in parts.</summary>
        private IEnumerable<int> HeldCells(int bank)
        {
            return m_Cells.Keys.Where(k => k.Bank == bank).Select(k => k.Cell)
                .Concat(m_Parts.Keys.Where(k => k.Bank == bank).Select(k => k.Cell));
        }

        #endregion
    }
}
