/*
 * Decodes one raw Riso record into ten wire-pair results, then groups the pairs that belong to the
 * recorded cable layout. Bytes 0 and 1 carry Cable and Up, and bytes 2 to 5 carry three status
 * bits per pair. Bytes 6 to 85 hold ten float pairs, Riso then Uiso. The constructor fills at most
 * one of the five cable fields, chosen by Cable, and leaves the rest null.
 */
using System;
using System.Collections;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.Fullwypas.MPI520.Riso
{
	internal class ResultSetMPI520Riso: ResultSet
	{
		public RisoWiresMPI520 Cable;
		public float Up;
		
		public RisoCable2WiresMPI520		Cable2Wires;
		public RisoCableUnishukoMPI520		CableUnishuko;
		public RisoCableISO3WiresMPI520		Cable3Wires;
		public RisoCableISO4WiresMPI520		Cable4Wires;
		public RisoCableISO5WiresMPI520		Cable5Wires;
		
		public ResultSetMPI520Riso( byte[] data, int timeStamp, string softwareVersion ) : base( timeStamp, softwareVersion )
		{
			// Null data throws at once, while data shorter than 86 bytes fails later inside
			// BitConverter.
			if( data == null ) { throw new NullReferenceException( "Null data in Riso result set!" ); }
			
			Cable2Wires		= null;
			Cable3Wires		= null;
			Cable4Wires		= null;
			Cable5Wires		= null;
			CableUnishuko	= null;
			
			// Cable is the low three bits of byte 0, and Up is the upper 13 bits of the first
			// 16-bit word. For example, bytes 0x2B, 0x01 give word 0x012B = 299, so Cable is 3 and
			// Up is 299 >> 3 = 37.
			Cable = (RisoWiresMPI520)(data[0] & 0x07);
			Up    = BitConverter.ToUInt16( data, 0 ) >> 3;
			
			int flags1 = BitConverter.ToInt32( data, 2 );
			
			// A BitArray over one int puts the least significant bit of flags1 at index 0, so
			// indices 0 to 29 cover the ten pairs.
			BitArray ba = new BitArray( new int[]{ flags1 } );
			
			RisoWiresPairMPI520[] wiresPairResults = new RisoWiresPairMPI520[10];
			
			// Each pair record is 8 bytes, Riso then Uiso, and the first starts right after the
			// flag word.
			int baIndex = 6;
			int flagsIndex = 0;
			for( int index = 0; index < wiresPairResults.Length; index++ )
			{
				float Riso = BitConverter.ToSingle( data, baIndex + 0 );
				float Uiso = BitConverter.ToSingle( data, baIndex + 4 );
				
				// Pair index takes flag bits 3*index, 3*index+1 and 3*index+2 as noise, limit and
				// overflow. For example, pair 2 reads bits 6, 7 and 8.
				wiresPairResults[index] = new RisoWiresPairMPI520( Riso, Uiso, ba[flagsIndex], ba[flagsIndex+1], ba[flagsIndex+2], ResultID.EMPTY );
			
				baIndex   += 8;
				flagsIndex += 3;
			}
			
			switch( Cable )
			{
				// Cable values with no case below leave all five cable fields null.
				default:
					break;
					
				case RisoWiresMPI520.WIRE_2WIRE:
					Cable2Wires = new RisoCable2WiresMPI520(
						new RisoWiresPairMPI520[]{wiresPairResults[(int)WireIndex.AUTOISO_RL1N]});
					break;
					
				case RisoWiresMPI520.UNISHUKO:
					// The UNISHUKO and 3-wire layouts take the same three pairs in the same order:
					// RNPE, RL1PE, RL1N.
					CableUnishuko = new RisoCableUnishukoMPI520(
						new RisoWiresPairMPI520[]
						{
							wiresPairResults[(int)WireIndex.AUTOISO_RNPE],
							wiresPairResults[(int)WireIndex.AUTOISO_RL1PE],
							wiresPairResults[(int)WireIndex.AUTOISO_RL1N]
						});
					break;
					
				case RisoWiresMPI520.ISO1000_3WIRE:
					Cable3Wires = new RisoCableISO3WiresMPI520(
						new RisoWiresPairMPI520[]
						{
							wiresPairResults[(int)WireIndex.AUTOISO_RNPE],
							wiresPairResults[(int)WireIndex.AUTOISO_RL1PE],
							wiresPairResults[(int)WireIndex.AUTOISO_RL1N]
						});
					break;
					
				case RisoWiresMPI520.ISO1000_4WIRE:
					Cable4Wires = new RisoCableISO4WiresMPI520(
						new RisoWiresPairMPI520[]
						{
							wiresPairResults[(int)WireIndex.AUTOISO_RL1N],
							wiresPairResults[(int)WireIndex.AUTOISO_RL2N],
							wiresPairResults[(int)WireIndex.AUTOISO_RL3N],
							wiresPairResults[(int)WireIndex.AUTOISO_RL1L2],
							wiresPairResults[(int)WireIndex.AUTOISO_RL1L3],
							wiresPairResults[(int)WireIndex.AUTOISO_RL2L3]
						});
					break;
					
				case RisoWiresMPI520.ISO1000_5WIRE:
					Cable5Wires = new RisoCableISO5WiresMPI520(
						new RisoWiresPairMPI520[]
						{
							wiresPairResults[(int)WireIndex.AUTOISO_RNPE],
							wiresPairResults[(int)WireIndex.AUTOISO_RL1PE],
							wiresPairResults[(int)WireIndex.AUTOISO_RL1N],
							wiresPairResults[(int)WireIndex.AUTOISO_RL2N],
							wiresPairResults[(int)WireIndex.AUTOISO_RL3N],
							wiresPairResults[(int)WireIndex.AUTOISO_RL1L2],
							wiresPairResults[(int)WireIndex.AUTOISO_RL1L3],
							wiresPairResults[(int)WireIndex.AUTOISO_RL2L3],
							wiresPairResults[(int)WireIndex.AUTOISO_RL2PE],
							wiresPairResults[(int)WireIndex.AUTOISO_RL3PE],
						});
					break;
			}
		}

		/// <summary>
		/// These values are the positions of the pair records in data, not the order in which the
		/// cable constructors receive them.
		/// </summary>
		private enum WireIndex
		{
			AUTOISO_RL1N	= 0,
			AUTOISO_RL1PE	= 1,
			AUTOISO_RNPE	= 2,
			AUTOISO_RL2N	= 3,
			AUTOISO_RL3N	= 4,
			AUTOISO_RL1L2	= 5,
			AUTOISO_RL1L3	= 6,
			AUTOISO_RL2L3	= 7,
			AUTOISO_RL2PE	= 8,
			AUTOISO_RL3PE	= 9
		}
	}
}
