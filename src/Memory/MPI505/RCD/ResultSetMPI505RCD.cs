/*
 * Decodes an MPI505 RCD result from an array of slots. Slot 0 holds status bits and measured
 * values, slots 1 to 5 feed the sine-shape set and slots 6 to 10 the pulse-shape set. Status
 * fields come from byte 1 of slot 0 through the bit masks below.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MPI505.RCD
{
	class ResultSetMPI505RCD : ResultSet
	{
		internal enum RCDType
		{
			SELECTIVE = 0,
			GENERAL_PURPOSE = 1
		}
		internal enum Overflow
		{
			DETECTED = 0,
			NOT_DETECTED = 1
		}
		internal enum ULVoltage
		{
			UL12_5 = 0,
			UL25V = 1,
			UL50V = 2
		}
		internal enum Verdict
		{
			BAD = 0,
			GOOD = 1,
			NOT_SET = 2
		}

		// bit masks
		private const byte m_SEBitMask = 0x20;
		private const byte m_OFLBitMask = 0x10;
		private const byte m_AutoBitMask = 0x08;
		private const byte m_VerdictBitMask = 0x04;
		private const byte m_ULBitMask = 0x03;

		public bool m_Auto;

		public Overflow m_Overflow;
		public ULVoltage m_ULVoltage;
		public RCDType m_RCDType; //selective / general purpose (RCD type)
		public Verdict m_Verdict;

		public uint m_Idn;
		public float m_Ub;
		public float m_Re;
		public float m_ULPE;

		/// <summary>
		/// 5 fields
		/// </summary>
		public RCDShapeSetMPI505 m_SinusShape;
		/// <summary>
		/// 5 fields
		/// </summary>
		public RCDShapeSetMPI505 m_PulseShape;

		public ResultSetMPI505RCD(ResultsSetData[] slots, int timeStamp, string softwareVersion)
			: base(timeStamp, softwareVersion)
		{
			// With null slots every field keeps its default. A null slot 0 skips only the status
			// decoding, and the shape sets are still built.
			if (slots != null)
			{
				if (slots[0] != null)
				{
					byte[] data1 = slots[0].Data;
					if (data1 == null)
					{
						throw new FetchException(ErrorID.INVALIDPARAMETERS);
					}

					m_RCDType = (RCDType)((data1[1] & m_SEBitMask) >> 5);
					m_Overflow = (Overflow)((data1[1] & m_OFLBitMask) >> 4);
					// Auto is true when bit 0x08 is clear, and only then is the verdict bit read.
					// For example, byte 0x25 gives GENERAL_PURPOSE, DETECTED, auto, GOOD and
					// UL25V.
					m_Auto = ((data1[1] & m_AutoBitMask) <= 0) ? true : false;
					if (m_Auto)
					{
						m_Verdict = (Verdict)((data1[1] & m_VerdictBitMask) >> 2);
					}
					else
					{
						m_Verdict = Verdict.NOT_SET;
					}
					// The two UL bits can also be 3, which casts to an unnamed ULVoltage value.
					m_ULVoltage = (ULVoltage)(data1[1] & m_ULBitMask);
					// The numbers are read from slot 0 at offsets 2, 6, 10 and 12.
					m_Ub = Fetcher.LsbBytesToFloat(data1, 2);
					m_Re = Fetcher.LsbBytesToFloat(data1, 6);
					m_ULPE = (float)Fetcher.LsbBytesToUshort(data1, 10);
					m_Idn = Fetcher.LsbBytesToUshort(data1, 12);
				}
				ResultsSetData[] shapeSet = new ResultsSetData[5];
				// The slots array needs at least 11 entries, or Array.Copy throws.
				Array.Copy(slots, 1, shapeSet, 0, 5);
				m_SinusShape = new RCDShapeSetMPI505(ResultID.MPI505_RCD_TA05XIDNSINPLUS, shapeSet);
				
				Array.Copy(slots, 6, shapeSet, 0, 5);
				m_PulseShape = new RCDShapeSetMPI505(ResultID.MPI505_RCD_TA05XIDNPULSPLUS, shapeSet);
			}
		}
	}
}
