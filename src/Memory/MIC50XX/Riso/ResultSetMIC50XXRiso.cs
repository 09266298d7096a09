/*
 * Decodes a cell's insulation-resistance record from raw bytes. MeasurementPoint reads one 16-byte
 * block. ResultSetMIC50XXRiso slices the record into a main block and a mode-dependent number of
 * point blocks, then reads the trailing limit, one-minute average current and nominal voltage from
 * fixed offsets. The basic flags passed in decide whether a capacitance is read from the first
 * bytes and how many points are decoded.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.MIC50XX.Riso
{
	internal class MeasurementPoint
	{
		private UInt16 m_Flags;
		private UInt16 m_Time;
		private float m_Resistance;
		private float m_Current;
		private float m_Voltage;

		/// <summary>
		/// The block holds flags at 0, time at 2, resistance at 4, current at 8 and voltage at 12,
		/// read by BitConverter in the machine's byte order. A null or non-16-byte array leaves
		/// every field at 0.
		/// </summary>
		public MeasurementPoint(byte[/*16*/] data)
		{
			if (data != null && data.Length == 16)
			{
				m_Flags = BitConverter.ToUInt16(data, 0);
				m_Time = BitConverter.ToUInt16(data, 2);
				m_Resistance = BitConverter.ToSingle(data, 4);
				m_Current = BitConverter.ToSingle(data, 8);
				m_Voltage = BitConverter.ToSingle(data, 12);
			}
		}

		/// <summary>
		/// Gets measurement flags
		/// </summary>
		public UInt16 Flags { get { return m_Flags; } }

		/// <summary>
		/// Gets measurement time
		/// </summary>
		public UInt16 Time { get { return m_Time; } }

		/// <summary>
		/// Gets resistance
		/// </summary>
		public float Resistance { get { return m_Resistance; } }

		/// <summary>
		/// Gets current
		/// </summary>
		public float Current { get { return m_Current; } }

		/// <summary>
		/// Gets voltage
		/// </summary>
		public float Voltage { get { return m_Voltage; } }
	}

	internal class ResultSetMIC50XXRiso : ResultSet
	{	
		public RisoFlags Flags;
		public UInt16 Time;
		public float Resistance;
		public float Current;
		public float Voltage;
		public float LimitResistance;

		public RisoPoint[] Points;

		public float Capacitance;
		public float CurrentOneMinAvg;
		public UInt16 NominalVoltage;

		public ResultSetMIC50XXRiso(byte[] data, int timeStamp, string softwareVersion, Basic.ResultSetMIC50XXBasicFlags basicFlags)
			: base(timeStamp, softwareVersion)
		{
			if (data == null)
				throw new FetchException(ErrorID.INVALIDPARAMETERS);

			// The first four bytes are read as capacitance only in this mode, and a NaN there
			// becomes float.MaxValue.
			if (basicFlags.RisoWithCapacitanceState)
			{
				Capacitance = BitConverter.ToSingle(data, 0);
				Capacitance = (float.IsNaN(Capacitance) ? float.MaxValue : Capacitance);
			}

			int MESSAGE_LENGTH = 16; // Length of each portion of the transmitted data (16 bytes)
			byte[] array = new byte[MESSAGE_LENGTH];
			// The main measurement always starts at offset 4, so the data must reach at least byte
			// 19 here.
			Array.Copy(data, 4, array, 0, MESSAGE_LENGTH);
			MeasurementPoint An = new MeasurementPoint(array);

			Flags = new RisoFlags(An.Flags);
			Time = An.Time;
			Resistance = An.Resistance;
			Current = An.Current;
			Voltage = An.Voltage;

			// In DD mode no points are decoded and Points stays null.
			if (!basicFlags.RisoDDState)
			{
				int MAX_ELEMENTS = 3; /// Defalut (5 || 60s)
				if (basicFlags.RisoSVState)
					MAX_ELEMENTS = 5; /// mic5000N2new (1 - 10s || 10 - 60s)

				Points = new RisoPoint[MAX_ELEMENTS];
				byte[] portion = new byte[MESSAGE_LENGTH];
				for (int i = 0; i < MAX_ELEMENTS; i++)
				{
					// Point i starts at 4 + 16 × (i + 1), so the first three points start at 20,
					// 36 and 52.
					Array.Copy(data, 4 + MESSAGE_LENGTH * (i + 1), portion, 0, MESSAGE_LENGTH/*16*/); // length of portions of the transmitted data are 16 bytes
					MeasurementPoint An0 = new MeasurementPoint(portion);

					Points[i] = new RisoPoint(An0);
				}
			}

			// The trailer is read at offsets 100, 104 and 108 whatever the point count, so the
			// array must hold at least 110 bytes.
			LimitResistance = BitConverter.ToSingle(data, 4 + MESSAGE_LENGTH * 6);
			CurrentOneMinAvg = BitConverter.ToSingle(data, 4 + MESSAGE_LENGTH * 6 + 4);
			NominalVoltage = BitConverter.ToUInt16(data, 4 + MESSAGE_LENGTH * 6 + 8);
		}
	}
}
