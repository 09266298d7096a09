using System;

namespace Telbetor.Memory.MIC50XX.Riso
{
	/// <summary>
	/// Decodes a 16-bit flag word. If bit 0x4000 or 0x8000 is set, the record counts as empty and
	/// every other flag stays false. For example, 0xFFFF gives Empty, and 0x0028 gives Hile and
	/// ControlLimit.
	/// </summary>
	internal class RisoFlags
	{
		private bool m_RisoOutOfMaximumRange;
		private bool m_LimitI;
		private bool m_Noise;
		private bool m_Hile;
		private bool m_Coefficient;
		private bool m_ControlLimit;
		private bool m_CanceledDD;
		private bool m_Empty;

		public RisoFlags(UInt16 flagsData)
		{
			if ((flagsData & 0x4000) == 0 && (flagsData & 0x8000) == 0)
			{
				m_RisoOutOfMaximumRange	= ((flagsData & 0x0001) > 0 ? true : false); /// riso_max
				m_LimitI				= ((flagsData & 0x0002) > 0 ? true : false);
				m_Noise					= ((flagsData & 0x0004) > 0 ? true : false);
				m_Hile					= ((flagsData & 0x0008) > 0 ? true : false);
				m_Coefficient			= ((flagsData & 0x0010) > 0 ? true : false); // Coef_R60_True
				m_ControlLimit			= ((flagsData & 0x0020) > 0 ? true : false);
				m_CanceledDD			= ((flagsData & 0x0040) > 0 ? true : false);
				m_Empty					= false;
			}
			else
			{
				m_Empty = true;
			}
		}

		public bool RisoOutOfMaximumRange { get { return m_RisoOutOfMaximumRange; } }
		public bool LimitI { get { return m_LimitI; } }
		public bool Noise { get { return m_Noise; } }
		public bool Hile { get { return m_Hile; } }
		public bool Coefficient { get { return m_Coefficient; } }
		public bool ControlLimit { get { return m_ControlLimit; } }
		public bool CanceledDD { get { return m_CanceledDD; } }
		public bool Empty { get { return m_Empty; } }
	}

	/// <summary>
	/// One stored measurement point, with its flags decoded once at construction.
	/// </summary>
	internal class RisoPoint
	{
		private RisoFlags m_Flags;
		private UInt16 m_Time;
		private float m_Resistance;
		private float m_Current;
		private float m_Voltage;
		private bool m_Empty;

		public RisoPoint(MeasurementPoint dataRisoPoint)
		{
			m_Flags = new RisoFlags(dataRisoPoint.Flags);
			m_Time = dataRisoPoint.Time;
			m_Resistance = dataRisoPoint.Resistance;
			m_Current = dataRisoPoint.Current;
			m_Voltage = dataRisoPoint.Voltage;
			// Empty is a copy, so assigning Flags later does not update it.
			m_Empty = m_Flags.Empty;
		}

		/// <summary>
		/// Measurement point flags
		/// </summary>
		public RisoFlags Flags { get { return m_Flags; } set { m_Flags = value; } }

		/// <summary>
		/// Gets or sets measurement point time
		/// </summary>
		public UInt16 Time { get { return m_Time; } set { m_Time = value; } }

		/// <summary>
		/// Gets or sets measurement point resistance value of insulation
		/// </summary>
		public float Resistance { get { return m_Resistance; } set { m_Resistance = value; } }

		/// <summary>
		/// Gets or sets measurement point current value
		/// </summary>
		public float Current { get { return m_Current; } set { m_Current = value; } }

		/// <summary>
		/// Gets or sets measurement point voltage
		/// </summary>
		public float Voltage { get { return m_Voltage; } set { m_Voltage = value; } }

		/// <summary>
		/// Gets or sets whether this point is empty
		/// </summary>
		public bool Empty { get { return m_Empty; } set { m_Empty = value; } }
	}
}
