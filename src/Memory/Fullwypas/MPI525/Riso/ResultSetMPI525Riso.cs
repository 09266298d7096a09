/*
 * Decodes one stored insulation-resistance record into a cable layout and its measured wire pairs.
 * The constructor reads a packed header and a 32-bit flag word, then ten fixed-size pair blocks of
 * five floats each, and attaches each block's three flags. The low bits of the header select
 * exactly which one of the seven cable fields is filled, and with which pairs. The nested enum
 * lists the pair positions that the switch uses for each layout.
 */
using System;
using System.Collections;
using Telbetor.Settings;

namespace Telbetor.Memory.Fullwypas.MPI525.Riso
{
    internal class ResultSetMPI525Riso : Telbetor.Memory.Common.ResultSet
    {
        /// <summary>
        /// Low three bits of byte 0, so the raw value ranges from 0 to 7; the switch in the
        /// constructor uses it to pick the single cable field to fill.
        /// </summary>
        public RisoWiresMPI525 Cable;
        /// <summary>
        /// The upper 13 bits of the first 16-bit word, which is read in host byte order.
        /// </summary>
        public float Up;

        /// <summary>
        /// At most one of these seven layout fields is non-null after construction, chosen by
        /// Cable; callers can find the layout by testing for null.
        /// </summary>
        public RisoCable2WiresMPI525 Cable2Wires;
        public RisoCableISO3WiresMPI525 Cable3Wires;
        public RisoCableISO4WiresMPI525 Cable4Wires;
        public RisoCableISO5WiresMPI525 Cable5Wires;

        public RisoGroundedCableISO3WiresMPI525 GroundedCable3Wires;
        public RisoGroundedCableISO4WiresMPI525 GroundedCable4Wires;
        public RisoGroundedCableISO5WiresMPI525 GroundedCable5Wires;

        /// <summary>
        /// The data must hold at least 206 bytes: 6 header bytes plus 10 blocks of 20. Shorter
        /// input makes BitConverter throw part-way through the loop.
        /// </summary>
        public ResultSetMPI525Riso(byte[] data, int timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
            if (data == null)
                throw new FetchException(ErrorID.INVALIDPARAMETERS);

            // If Cable matches none of the switch cases below, all seven fields keep these null
            // values.
            Cable2Wires = null;
            Cable3Wires = null;
            Cable4Wires = null;
            Cable5Wires = null;

            GroundedCable3Wires = null;
            GroundedCable4Wires = null;
            GroundedCable5Wires = null;

            int offset = 0;
            // Example on a little-endian host: bytes 0x2A 0x01 form 0x012A = 298, so Cable = 298 &
            // 7 = 2 and Up = 298 >> 3 = 37. Bytes 0 and 1 are therefore shared by both fields.
            Cable = (RisoWiresMPI525)(data[0] & 0x07);
            Up = (BitConverter.ToUInt16(data, 0) >> 3);

            // Bytes 2 to 5 hold the flag word. BitArray indexes it from the least significant bit,
            // so bits[0] is bit 0 of bitmask.
            int bitmask = BitConverter.ToInt32(data, 2);
            BitArray bits = new BitArray(new int[] { bitmask });

            RisoWiresPairMPI525[] pairs = new RisoWiresPairMPI525[10];
            offset = 6;
            int bitcount = 0;
            // Pair i starts at offset 6 + 20*i and takes flag bits 3*i to 3*i+2. Ten pairs use
            // bytes 6 to 205 and flag bits 0 to 29.
            for (int i = 0; i < pairs.Length; i++)
            {
                float a = BitConverter.ToSingle(data, offset);
                float b = BitConverter.ToSingle(data, offset + 4);
                float c = BitConverter.ToSingle(data, offset + 8);
                float d = BitConverter.ToSingle(data, offset + 12);
                float e = BitConverter.ToSingle(data, offset + 16);

                pairs[i] = new RisoWiresPairMPI525(a, b, c, d, e, bits[bitcount], bits[bitcount + 1], bits[bitcount + 2], ResultID.EMPTY);

                offset += 20;
                bitcount += 3;
            }

            // Each case copies a fixed subset of the ten decoded pairs into its layout. Pairs
            // outside that subset are decoded but not kept.
            switch (this.Cable)
            {
                case RisoWiresMPI525.WIRE_2WIRE:
                    this.Cable2Wires = new RisoCable2WiresMPI525(new RisoWiresPairMPI525[] { pairs[0] });
                    break;

                case RisoWiresMPI525.ISO2500_3WIRE:
                    this.Cable3Wires = new RisoCableISO3WiresMPI525(new RisoWiresPairMPI525[] {pairs[0],
                                                                                            pairs[1], 
                                                                                            pairs[2],
                    });
                    break;

                case RisoWiresMPI525.ISO2500_4WIRE:
                    // Slots 1 and 2 are passed as null, so only pairs 0 and 3 to 7 reach the
                    // four-wire layout. These are the positions that WireIndex gives to RL1PEN,
                    // RL2PEN, RL3PEN, RL1L2, RL1L3 and RL2L3.
                    this.Cable4Wires = new RisoCableISO4WiresMPI525(new RisoWiresPairMPI525[] {pairs[0],
                                                                                            null, 
                                                                                            null,
                                                                                            pairs[3],
                                                                                            pairs[4], 
                                                                                            pairs[5],
                                                                                            pairs[6],
                                                                                            pairs[7],
                    });
                    break;

                case RisoWiresMPI525.ISO2500_5WIRE:
                    this.Cable5Wires = new RisoCableISO5WiresMPI525(new RisoWiresPairMPI525[] {pairs[0],
                                                                                            pairs[1], 
                                                                                            pairs[2],
                                                                                            pairs[3],
                                                                                            pairs[4], 
                                                                                            pairs[5],
                                                                                            pairs[6],
                                                                                            pairs[7],
                                                                                            pairs[8],
                                                                                            pairs[9],
                    });
                    break;

                case RisoWiresMPI525.GROUNDED_ISO2500_3WIRE:
                    // The grounded layouts take the first three, four or five pairs, in the order
                    // that WireIndex lists RL1G, RL2G, RL3G, RNG/RPENG and RPEG.
                    this.GroundedCable3Wires = new RisoGroundedCableISO3WiresMPI525(new RisoWiresPairMPI525[] {pairs[0],
                                                                                            pairs[1], 
                                                                                            pairs[2],
                    });
                    break;

                case RisoWiresMPI525.GROUNDED_ISO2500_4WIRE:
                    this.GroundedCable4Wires = new RisoGroundedCableISO4WiresMPI525(new RisoWiresPairMPI525[] {pairs[0],
                                                                                            pairs[1], 
                                                                                            pairs[2],
                                                                                            pairs[3],
                    });
                    break;

                case RisoWiresMPI525.GROUNDED_ISO2500_5WIRE:
                    this.GroundedCable5Wires = new RisoGroundedCableISO5WiresMPI525(new RisoWiresPairMPI525[] {pairs[0],
                                                                                            pairs[1], 
                                                                                            pairs[2],
                                                                                            pairs[3],
                                                                                            pairs[4],
                    });
                    break;
            }
        }

        /// <summary>
        /// Names share numbers, for example RL1N and RL1PEN are both 0. The grounded group starts
        /// again from 0, so these values act as pair positions inside a layout and are not unique
        /// keys.
        /// </summary>
        private enum WireIndex
	{
		AUTOISO_RL1N		= 0,
        AUTOISO_RL1PEN = 0,
        AUTOISO_RL1PE       = 1,
		AUTOISO_RNPE		= 2,
		AUTOISO_RL2N		= 3,
        AUTOISO_RL2PEN        = 3,
		AUTOISO_RL3N		= 4,
        AUTOISO_RL3PEN        = 4,
		AUTOISO_RL1L2		= 5,
		AUTOISO_RL1L3		= 6,
		AUTOISO_RL2L3		= 7,
		AUTOISO_RL2PE       = 8,
		AUTOISO_RL3PE       = 9,

		AUTOISO_RL1G        = 0,
		AUTOISO_RL2G        = 1,
		AUTOISO_RL3G        = 2,
		AUTOISO_RNG         = 3,
        AUTOISO_RPENG       = 3,
        AUTOISO_RPEG        = 4,
	}
    }
}
