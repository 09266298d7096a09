/*
 * Turns the raw per-cell replies that several meter models send over a serial port into result
 * sets in m_XmlDocument. Each GenerateCellResults_ method sends a D command for one cell through
 * QueryMeter. An empty or malformed reply becomes a cell comment and the method returns. Otherwise
 * the method decodes fixed byte offsets, derives further values and adds logical and numeric
 * results, each formatted through ResultFormater with a model-specific range table, always after
 * the AddResultSet call they belong to. The MIC2500 method carries m_SuppressExtraDelay from one
 * call to the next. Reinitialize_MMR6X0 throws FetchException unless its command is answered with
 * 0x06.
 */
using System;
using System.Security.Permissions;
using System.Security.Principal;
using System.Globalization;
using Telbetor.Memory.MICXX00;
using Telbetor.Memory.MMR6X0;
using Telbetor.Memory.MRU10X;
using Telbetor.Memory.MZC30XX;

namespace Telbetor
{
	/// <summary>
	/// Класс выполняет считывание результатов из мегаомметра и выдачу их через интерфейс
	/// <see cref="IFetcher"/>, а также генерацию результирующего файла.
	/// </summary>
	public partial class Fetcher: IFetcher
	{
		#region	--- Private methods used to process responses from meters ---
		/// <summary>
		/// Reads one MIC2500 cell of bank 0 and writes a cell comment, an insulation-resistance set
		/// or a plain resistance set. The reply comes in one of three shapes: a single byte, a
		/// 23-byte form, or any other length, which also carries the nominal voltage in byte 1.
		/// </summary>
		private void GenerateCellResults_MIC2500(int cell, ISerialPort serialPort)
		{
		    // The delay depends on the previous call. After a lone 0xFF reply m_SuppressExtraDelay
		    // is set, and this query uses MIC10002500ShorterQueryDelay instead of QueryDelay[1].
		    // Index 1 of QueryDelay and DoubleByteProtocol belongs to this model.
		    byte[] slave = QueryMeter(serialPort, GetDCommand(0, cell, MeterModel.MIC2500), new[] { 3, 25, 26 }, MeterParams.ReadTimeout,
		                              (m_SuppressExtraDelay)? MeterParams.MIC10002500ShorterQueryDelay : MeterParams.QueryDelay[1],
		                              true, MeterParams.DoubleByteProtocol[1]);

            // Only a one-byte 0xFF reply sets the flag. Every other reply clears it, including a
            // longer one that starts with 0xFF, so the shorter delay lasts only while consecutive
            // calls keep getting that exact reply.
            if(slave.Length == 1 && slave[0] == 0xFF) // МИК-2500 в мультибанковом ящике возвращает такой ответ также иногда на пустые ячейки
            {
                m_SuppressExtraDelay = true;
            }
            else
            {
                m_SuppressExtraDelay = false;
            }

            // Offset becomes 1 for the 23-byte reply, where T3 takes a single byte, so every float
            // after it starts one byte earlier.
            int Offset = 0;
            uint i;
            
            // A one-byte reply is either the empty marker 0xFF or unexpected. Handling it here
            // keeps the decoding below from reading slave[1] and later bytes of a one-byte array.
            if (slave.Length == 1 && slave[0] != 0xFF)
            {
                m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            // Any reply whose first byte is 0xFF counts as an empty cell, whatever its length.
            if (slave[0] == 0xFF)
            {
                m_XmlDocument.AddCellComment("Empty cell");
                return;
            }

            // Byte 0 selects the record. A value of 0 or 128 gives an insulation-resistance set, 1
            // or 129 gives a single resistance, and anything else gives a warning.
            if ((slave[0] != 0) && (slave[0] != 128) && (slave[0] != 1) && (slave[0] != 129))
            {
                m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

            ResultID resultID;
            NumericResultFormat formatedValue;

            if ((slave[0] == 0) || (slave[0] == 128))
            {
                resultID = ResultID.EMPTY;
                // Bit 0x80 of byte 0, so 128 rather than 0, is reported as Cable YES.
                bool cableResistance = (slave[0] & 0x80) != 0;
                bool hiLE = false;
                // design marks which of the three slots enter the absorption ratios. The R loop
                // sets it, then the T loop assigns every slot again from the time value, and the
                // Ab loop reads what the T loop left.
                bool[] design = { false, false, false };
                float[] Ab = new float[] { 0, 0 };
                ushort[] T = new ushort[3];
                ushort Un = 0;
                bool UnFound = false;

                // With 23 bytes, T3 is byte 6 and Uiso and R1..R3 sit at 7, 11, 15 and 19.
                // Otherwise T3 is read with LsbBytesToUshort at 6, the floats sit at 8, 12, 16 and
                // 20, and a slave[1] of 5 or more means it holds a nominal voltage.
                if (slave.Length == 23)
                {
                    T[2] = slave[6];
                    Offset = 1;
                }
                else
                {
                    if (slave[1] >= 5)
                    {
                        UnFound = true;
                    }
                    T[2] = LsbBytesToUshort(slave, 6);
                }
                T[0] = LsbBytesToUshort(slave, 2);
                T[1] = LsbBytesToUshort(slave, 4);
                float Uiso = LsbBytesToFloat(slave, 8 - Offset);
                float[] Riso = new float[]
                                   {
                                       LsbBytesToFloat(slave, 12 - Offset), LsbBytesToFloat(slave, 16 - Offset),
                                       LsbBytesToFloat(slave, 20 - Offset)
                                   };

                // A negative measured voltage is reported as 0 V, and the hiLE check below
                // compares this clamped value.
                if (Uiso < 0)
                {
                    Uiso = 0f;
                }

                if (UnFound)
                {
                    // slave[1] counts tens of volts, so 50 gives Un = 500 V.
                    Un = (ushort)(slave[1] * 10);
                    float softwareVersion;
                    // The version is parsed from the first four characters of
                    // m_MeterSoftwareVersion, with '.' as the decimal separator. A null, short or
                    // non-numeric string throws inside the try, so the value falls back to 1.08
                    // and the newer tolerance rule applies.
                    try
                    {
                        NumberFormatInfo numberFormat = new NumberFormatInfo();
                        numberFormat.NumberDecimalSeparator = ".";
                        softwareVersion = Convert.ToSingle(m_MeterSoftwareVersion.Substring(0, 4), numberFormat);
                    }
                    catch (Exception)
                    {
                        softwareVersion = 1.08f;
                    }
                    // Below 1.08 the voltage is accepted within ±10 % of Un. From 1.08 on it must
                    // lie between Un and 110 % of Un. With Un = 500 V, Uiso = 480 V passes the old
                    // rule but sets hiLE under the new one, and 560 V fails both.
                    if (softwareVersion < 1.08f)
                    {
                        if (Uiso < Un * 0.90f || Uiso > Un * 1.10f)
                        {
                            hiLE = true;
                        }
                    }
                    else if (Uiso < Un || Uiso > Un * 1.10f)
                    {
                        hiLE = true;
                    }
                }

                // An R1 of -2 also sets hiLE. Every loop below stops at once while hiLE is true,
                // so such a cell reports only HiLE, Cable, the optional Unom and Uiso.
                if (Riso[0] == -2)
                {
                    hiLE = true;
                }

                // Results appear in call order within the set: HiLE, Cable, Unom when present,
                // Uiso, then R1..R3, T1..T3 and Ab1, Ab2.
                m_XmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO"));
                m_XmlDocument.AddLogicalResult(new TextWithSubscripts("HiLE"), (hiLE) ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MIC2500_RISO_HILE);
                m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Cable"), (cableResistance) ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MIC2500_RISO_CABLE);
                if (UnFound)
                {
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "NOM"), Un, "V", Un.ToString(), "V", 1.0f, (int)ResultID.MIC2500_RISO_UNOM);
                }
                formatedValue = ResultFormater.FormatMIC(MICXX00Ranges.MIC2500UisoRanges, Uiso);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), Uiso, "V", formatedValue.Value,
                                                                formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MIC2500_RISO_UISO);

                // Each resistance slot is handled as follows. A value of -1 is shown as OFL with
                // value 0 and Riso zeroed. A positive value is formatted with the Riso ranges. Any
                // other negative value is shown as error with multiplicity 0. Exactly 0 adds
                // nothing. The switch gives each index its own result ID.
                for (i = 0; (i < Riso.Length) && !hiLE; ++i)
                {
                    switch (i)
                    {
                        case 0:
                            resultID = ResultID.MIC2500_RISO_R1;
                            break;
                        case 1:
                            resultID = ResultID.MIC2500_RISO_R2;
                            break;
                        case 2:
                            resultID = ResultID.MIC2500_RISO_R3;
                            break;
                    }
                    if (Riso[i] == -1)
                    {
                        m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), (float)0, "Ω", "OFL", "", 1.0f, (int)resultID);
                        Riso[i] = 0;
                        design[i] = true;
                    }
                    else if (Riso[i] > 0)
                    {
                        formatedValue = ResultFormater.FormatMIC(MICXX00Ranges.MIC2500RisoRanges, Riso[i]);
                        m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), Riso[i], "Ω", formatedValue.Value,
                                                    formatedValue.Unit, formatedValue.Multiplicity, (int)resultID);
                        design[i] = true;
                    }
                    else if (Riso[i] < 0)
                    {
                        m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), Riso[i], "Ω", "error", "unknown",
                                                    0f, (int)resultID);
                    }
                }
                // A time from 1 to MICxxxxTmax seconds is reported and marks its slot. A time of 0
                // is skipped, and anything above Tmax is shown as error. Every branch reassigns
                // design[i].
                for (i = 0; (i < T.Length) && !hiLE; ++i)
                {
                    switch (i)
                    {
                        case 0:
                            resultID = ResultID.MIC2500_RISO_T1;
                            break;
                        case 1:
                            resultID = ResultID.MIC2500_RISO_T2;
                            break;
                        case 2:
                            resultID = ResultID.MIC2500_RISO_T3;
                            break;
                    }
                    if (T[i] > 0 && T[i] <= MeterParams.MICxxxxTmax)
                    {
                        m_XmlDocument.AddNumericResult(new TextWithSubscripts("T", Convert.ToString(i + 1)), T[i], "s", T[i].ToString(),
                                                        "s", 1.0f, (int) resultID);
                        design[i] = true;
                    }
                    else if (T[i] == 0)
                    {
                        design[i] = false;
                    }
                    else
                    {
                        m_XmlDocument.AddNumericResult(new TextWithSubscripts("T", Convert.ToString(i + 1)), T[i], "s", "error",
                                                        "s", 1.0f, (int)resultID);
                        design[i] = false;
                    }
                }
                // Ab[i] is R(i+1) / R(i), where each term counts only if its design flag is set
                // and is 0 otherwise. For example, R1 = 100e6 and R2 = 150e6 with valid T1 and T2
                // give Ab1 = 1.5. A zero or negative ratio, an infinite one (nonzero over 0) or
                // NaN (0/0) ends the loop, so a failed Ab1 also drops Ab2.
                for (i = 0; (i < Ab.Length) && !hiLE; ++i)
                {
                    switch (i)
                    {
                        case 0:
                            resultID = ResultID.MIC2500_RISO_AB1;
                            break;
                        case 1:
                            resultID = ResultID.MIC2500_RISO_AB2;
                            break;
                    }
                    Ab[i] = (((design[i+1]) ? Riso[i+1] : 0) / ((design[i]) ? Riso[i] : 0));
                    if ((Ab[i] <= 0) || float.IsInfinity(Ab[i]) || float.IsNaN(Ab[i]))
                    {
                        break;
                    }
                    formatedValue = ResultFormater.FormatMIC(MICXX00Ranges.MIC2500AbRanges, Ab[i]);
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("Ab", Convert.ToString(i + 1)), Ab[i], "", formatedValue.Value,
                                                    formatedValue.Unit, formatedValue.Multiplicity, (int)resultID);
                }
            }
            else if ((slave[0] == 1) || (slave[0] == 129))
            {
                float r;
                if(slave.Length == 23)
                    r = LsbBytesToFloat(slave, 11);
                else
                    r = LsbBytesToFloat(slave, 12);

                if (r < 0)
                {
                    r = 0f;
                }
                m_XmlDocument.AddResultSet(new TextWithSubscripts("R"));
                formatedValue = ResultFormater.FormatMIC(MICXX00Ranges.MIC2500RRanges, r);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("R"), r, "Ω", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MIC2500_R_R);
            }
        }

        /// <summary>
        /// Reads one MIC5000 cell of bank 0. Unlike the MIC2500 method it always uses
        /// QueryDelay[2], has one reply layout and applies no voltage tolerance check, so hiLE
        /// comes only from R1 being -2.
        /// </summary>
        private void GenerateCellResults_MIC5000(int cell, ISerialPort serialPort)
        {
            byte[] slave = QueryMeter(serialPort, GetDCommand(0, cell, MeterModel.MIC5000), new[] { 3, 40 }, MeterParams.ReadTimeout,
                                      MeterParams.QueryDelay[2], true, MeterParams.DoubleByteProtocol[2]);

            // A one-byte reply other than 0xFF is a warning, and a first byte of 0xFF at any
            // length is an empty cell. Byte 0 is not otherwise validated.
            if (slave.Length == 1 && slave[0] != 0xFF)
            {
                m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }
            if(slave[0] == 0xFF)
            {
                m_XmlDocument.AddCellComment("Empty cell");
                return;
            }

            ResultID resultID = ResultID.EMPTY;
            // A byte 0 equal to 2 marks cable resistance.
            bool cableResistance = slave[0] == 2;
            bool hiLE = false;
            // Fixed layout: nominal voltage at bytes 2..3 with byte 2 as the low part (0xE8, 0x03
            // gives 1000 V), R1..R3 at 4, 8 and 12, I1..I3 at 16, 20 and 24, measured voltage at
            // 28, and T1..T3 at 32, 34 and 36.
            ushort nominalVoltage = (ushort)(slave[2] | (slave[3] << 8));
            float measuredVoltage = LsbBytesToFloat(slave, 28);
            float[] R = new[] {LsbBytesToFloat(slave, 4), LsbBytesToFloat(slave, 8), LsbBytesToFloat(slave, 12)};
            bool[] design = { false, false, false };
            float[] I = new[] {LsbBytesToFloat(slave, 16), LsbBytesToFloat(slave, 20), LsbBytesToFloat(slave, 24)};
            ushort[] T = new[] {LsbBytesToUshort(slave, 32), LsbBytesToUshort(slave, 34), LsbBytesToUshort(slave, 36)};
            float[] Ab = new float[] {0, 0};

            NumericResultFormat formatedValue;

            if (measuredVoltage < 0)
            {
                measuredVoltage = 0f;
            }

            if (R[0] == -2)
            {
                hiLE = true;
            }

            // Results appear in this order: HiLE, Cable, Unom (always present here), Uiso, then
            // resistances, currents, times and ratios.
            m_XmlDocument.AddResultSet(new TextWithSubscripts("R", "ISO"));
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("HiLE"), (hiLE) ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MIC5000_RISO_HILE);
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Cable"), (cableResistance) ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MIC5000_RISO_CABLE);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "NOM"), nominalVoltage, "V", nominalVoltage.ToString(), "V", 1.0f, (int)ResultID.MIC5000_RISO_UNOM);
            formatedValue = ResultFormater.Format(MICXX00Ranges.MIC5000LastVoltage, measuredVoltage);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("U", "ISO"), measuredVoltage, "V", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MIC5000_RISO_UISO);

            // The resistance rules match the MIC2500 set. Here, though, the design flags this loop
            // sets are read by the current loop before the T loop reassigns them.
            for (uint i = 0; (i < R.Length) && !hiLE; ++i)
            {
                switch (i)
                {
                    case 0:
                        resultID = ResultID.MIC5000_RISO_R1;
                        break;
                    case 1:
                        resultID = ResultID.MIC5000_RISO_R2;
                        break;
                    case 2:
                        resultID = ResultID.MIC5000_RISO_R3;
                        break;
                }
                if (R[i] == -1)
                {
                    // An overflow is still counted in design, so its current is reported below
                    // even though the resistance shows OFL with value 0.
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), 0,
                                                "Ω", "OFL", "", 1.0f, (int)resultID);
                    R[i] = 0;
                    design[i] = true;
                }
                else if (R[i] > 0)
                {
                    formatedValue = ResultFormater.Format(MICXX00Ranges.MIC5000ResistanceRanges, R[i]);
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), R[i],
                                                    "Ω", formatedValue.Value, formatedValue.Unit, formatedValue.Multiplicity,
                                                    (int)resultID);
                    design[i] = true;
                }
                else if (R[i] < 0)
                {
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "T" + Convert.ToString(i + 1)), R[i],
                                                "Ω", "error", "unknown", 0f, (int)resultID);     
                }
            }
            // Currents are processed even under hiLE. In that case only I1 is reported and the
            // loop breaks after it. This loop must stay between the R and T loops because the T
            // loop overwrites design.
            for (uint i = 0; i < I.Length; ++i)
            {
                switch (i)
                {
                    case 0:
                        resultID = ResultID.MIC5000_RISO_I1;
                        break;
                    case 1:
                        resultID = ResultID.MIC5000_RISO_I2;
                        break;
                    case 2:
                        resultID = ResultID.MIC5000_RISO_I3;
                        break;
                }
                // Under hiLE the R loop never ran, so design is all false and only the hiLE term
                // lets I1 through. Otherwise a current appears only where the resistance was -1 or
                // positive. A current of -1 becomes UFL with value 0, a positive one is formatted,
                // any other negative is shown as error, and 0 adds nothing.
                if (design[i] || hiLE == true)
                {
                    if (I[i] == -1)
                    {
                        m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", Convert.ToString(i + 1)), (float)0, "A", "UFL", "",
                                                    1.0f, (int)resultID);
                    }
                    else if (I[i] > 0)
                    {
                        formatedValue = ResultFormater.Format(MICXX00Ranges.MIC5000CurrentRanges, I[i]);
                        m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", Convert.ToString(i + 1)), (float)I[i], "A", formatedValue.Value,
                                                        formatedValue.Unit, formatedValue.Multiplicity, (int)resultID);
                    }
                    else if (I[i] < 0)
                    {
                        m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", Convert.ToString(i + 1)), (float)I[i], "A", "error",
                                                    "unknown", 0f, (int)resultID);
                    } 
                }
                if (hiLE)
                {
                    break;
                }
            }
            // Times follow the MIC2500 rule: 1..MICxxxxTmax is reported, 0 is skipped, and
            // anything larger is shown as error. Each slot's design flag is reassigned for the
            // ratio loop.
            for (uint i = 0; (i < T.Length) && !hiLE; ++i)
            {
                switch (i)
                {
                    case 0:
                        resultID = ResultID.MIC5000_RISO_T1;
                        break;
                    case 1:
                        resultID = ResultID.MIC5000_RISO_T2;
                        break;
                    case 2:
                        resultID = ResultID.MIC5000_RISO_T3;
                        break;
                }
                if (T[i] > 0 && T[i] <= MeterParams.MICxxxxTmax)
                {
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("T", Convert.ToString(i + 1)), T[i], "s", T[i].ToString(),
                                                    "s", 1.0f, (int) resultID);
                    design[i] = true;
                }
                else if (T[i] == 0)
                {
                    design[i] = false;
                }
                else
                {
                    m_XmlDocument.AddNumericResult(new TextWithSubscripts("T", Convert.ToString(i + 1)), T[i], "s", "error",
                                                    "s", 1.0f, (int)resultID);
                    design[i] = false;
                }
            }

            // Uses the same ratio rule as the MIC2500 set, with design as the T loop left it and
            // MIC5000AbsorptionCoefficients for formatting. The first ratio that is not a positive
            // finite number ends the loop.
            for (uint i = 0; (i < Ab.Length) && !hiLE; ++i)
            {
                switch (i)
                {
                    case 0:
                        resultID = ResultID.MIC5000_RISO_AB1;
                        break;
                    case 1:
                        resultID = ResultID.MIC5000_RISO_AB2;
                        break;
                }
                Ab[i] = ((design[i + 1] ? R[i + 1] : 0) / (design[i] ? R[i] : 0));
                if ((Ab[i] <= 0) || float.IsInfinity(Ab[i]) || float.IsNaN(Ab[i]))
                {
                    break;
                }
                formatedValue = ResultFormater.Format(MICXX00Ranges.MIC5000AbsorptionCoefficients, Ab[i]);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("Ab", Convert.ToString(i + 1)), Ab[i], "", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)resultID);
            }
        }

        /// <summary>
        /// Reads one MRU101 cell of bank 0, with delay and protocol taken at index
        /// (int)MeterModel.MRU101 - 1. Bytes 0..3 hold the measured value, decoded by
        /// MSP430ToFloat. Byte 4 holds the measurement code and byte 5 the electrode distance.
        /// </summary>
        private void GenerateCellResults_MRU101(int cell, ISerialPort serialPort)
		{
		    byte[] slave = QueryMeter(serialPort, GetDCommand(0, cell, MeterModel.MRU101), new[] { 8 }, MeterParams.ReadTimeout,
                                      MeterParams.QueryDelay[(int)MeterModel.MRU101 - 1], true, MeterParams.DoubleByteProtocol[(int)MeterModel.MRU101 - 1]);

            // Four 0xFF value bytes mark an empty cell, whatever the rest of the reply holds.
            if(slave[0] == 0xFF && slave[1] == 0xFF && slave[2] == 0xFF && slave[3] == 0xFF)
            {
                m_XmlDocument.AddCellComment("Empty cell");
                return;
            }

			float earthResistance = MSP430ToFloat(slave, 0);
			// The distance is stored minus one, so byte 5 = 0 means 1 m and 255 means 256 m.
			float electrodeDistance = (float)(slave[5] + 1);
			NumericResultFormat formatedValue;
			ResultID resultID = ResultID.EMPTY;

			// The code picks the result ID, and 0x0E and 0x0F both map to RE4P. Any other code
			// leaves EMPTY, which is reported as a warning before any result set is added.
			switch (slave[4])
			{
				case 0x06: resultID = ResultID.MRU101_RE_RE2P; break;
				case 0x0D: resultID = ResultID.MRU101_RE_RE3P; break;
				case 0x0E:
				case 0x0F: resultID = ResultID.MRU101_RE_RE4P; break;
                case 0x1D: resultID = ResultID.MRU101_RE_RE3PC; break;
			    case 0x2F: resultID = ResultID.MRU101_RE_RO; break;
				default: break;
			}
			if (resultID == ResultID.EMPTY)
			{
				m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
				return;
			}

            m_XmlDocument.AddResultSet(new TextWithSubscripts("R", "E"));

			// In RO mode the value is converted with ρ = 2π·a·R before formatting. For example, a
			// = 10 m (byte 5 = 9) and R = 5 Ω give about 314.16 Ωm. Only this mode reports the
			// distance, and every other mode reports R_E under its chosen ID.
			if (resultID == ResultID.MRU101_RE_RO)
			{
				earthResistance = (float)(2 * Math.PI * electrodeDistance * earthResistance);
                formatedValue = ResultFormater.Format(MRU10XRanges.MRU10XRoRanges, earthResistance);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("ρ"), earthResistance, "Ωm", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MRU101_RE_RO);

                formatedValue = ResultFormater.Format(MRU10XRanges.MRU10XElectrodeDistance, electrodeDistance);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("Distance"), electrodeDistance, "m", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MRU101_RE_DIST);
			}
			else
			{
                formatedValue = ResultFormater.Format(MRU10XRanges.MRU10XEarthResistanceRanges, earthResistance);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), earthResistance, "Ω", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)resultID); 
			}
		}

        /// <summary>
        /// Decodes the reply exactly like the MRU101 method, but with MRU103 result IDs and with
        /// delay and protocol taken at index (int)MeterModel.MRU103 - 1.
        /// </summary>
        private void GenerateCellResults_MRU103(int cell, ISerialPort serialPort)
        {
            byte[] slave = QueryMeter(serialPort, GetDCommand(0, cell, MeterModel.MRU103), new[] { 8 }, MeterParams.ReadTimeout,
                                      MeterParams.QueryDelay[(int)MeterModel.MRU103 - 1], true, MeterParams.DoubleByteProtocol[(int)MeterModel.MRU103 - 1]);

            if(slave[0] == 0xFF && slave[1] == 0xFF && slave[2] == 0xFF && slave[3] == 0xFF)
            {
                m_XmlDocument.AddCellComment("Empty cell");
                return;
            }

			float earthResistance = MSP430ToFloat(slave, 0);
			// Byte 5 plus one gives the distance in metres, so byte 5 = 0 means 1 m.
			float electrodeDistance = (float)(slave[5] + 1);
			NumericResultFormat	formatedValue;
			ResultID resultID = ResultID.EMPTY;
			
			// 0x0E and 0x0F share RE4P, and an unlisted code leaves EMPTY and ends in a warning.
			switch (slave[4])
			{
				case 0x06: resultID = ResultID.MRU103_RE_RE2P; break;
				case 0x0D: resultID = ResultID.MRU103_RE_RE3P; break;
				case 0x0E:
				case 0x0F: resultID = ResultID.MRU103_RE_RE4P; break;
                case 0x1D: resultID = ResultID.MRU103_RE_RE3PC; break;
			    case 0x2F: resultID = ResultID.MRU103_RE_RO; break;
				default: break;
			}
			if (resultID == ResultID.EMPTY)
			{
				m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
				return;
			}

            m_XmlDocument.AddResultSet(new TextWithSubscripts("R", "E"));

			// Only RO mode multiplies by 2π times the distance and adds the distance result. For
			// example, 2 m and 3 Ω give about 37.70 Ωm.
			if (resultID == ResultID.MRU103_RE_RO)
			{
				earthResistance = (float)(2 * Math.PI * electrodeDistance * earthResistance);
                formatedValue = ResultFormater.Format(MRU10XRanges.MRU10XRoRanges, earthResistance);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("ρ"), earthResistance, "Ωm", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MRU103_RE_RO);

                formatedValue = ResultFormater.Format(MRU10XRanges.MRU10XElectrodeDistance, electrodeDistance);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("Distance"), electrodeDistance, "m", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MRU103_RE_DIST);
			}
			else
			{
                formatedValue = ResultFormater.Format(MRU10XRanges.MRU10XEarthResistanceRanges, earthResistance);
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "E"), earthResistance, "Ω", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)resultID); 
			}
        }

        /// <summary>
        /// Reads one cell from the given bank for an MMR6X0 model, with delay and protocol taken at
        /// index (int)model - 1. Byte 0 holds status bits, the low three bits of byte 1 hold the
        /// test-current code, and bytes 4, 8 and 12 hold three resistances read with
        /// MsbBytesToFloat.
        /// </summary>
        private void GenerateCellResults_MMR6X0(int bank, int cell, ISerialPort serialPort, MeterModel model)
		{
            byte[] slave = QueryMeter(serialPort, GetDCommand(bank, cell, model), new[] { 3, 18 }, MeterParams.ReadTimeout,
                                      MeterParams.QueryDelay[(int)model - 1], true, MeterParams.DoubleByteProtocol[(int)model - 1]);
            // Both checks look only at one-byte replies: 0xFF means empty and anything else is a
            // warning. A longer reply goes straight to decoding.
            if(slave.Length == 1 && slave[0] == 0xFF)
            {
                m_XmlDocument.AddCellComment("Empty cell");
                return;
            }
            if(slave.Length == 1 && slave[0] != 0xFF)
            {
                m_XmlDocument.AddCellComment("Warning: Unexpected meter's response!");
                return;
            }

			float				current = 0.0f;
			string				currentValue = "";
            float				multiplicity = 0.0f;
            string				unit = "";
            NumericResultFormat formatedValue;
            NumericResultRangeFormat[] formats = null;

            float researchResistance = MsbBytesToFloat(slave, 4);
            float firstResearchResistance = MsbBytesToFloat(slave, 8);
            float secondResearchResistance = MsbBytesToFloat(slave, 12);

			// Status bits of byte 0: 0x01 switches the object type from R to L, 0x02 adds the
			// third resistance, 0x04 is noise, 0x08 is the current limit, 0x10 is low battery and
			// 0x20 is overheat, which is passed to the formatter. Bit 0x80 is inverted, so a clear
			// bit means good cable order.
			bool supressResistanceV = (slave[0] & 0x01) != 0;
			bool inductionV = ((slave[0] & 0x02) != 0) ? true : false;
			bool noiseV = ((slave[0] & 0x04) != 0) ? true : false;
			bool limitIV = ((slave[0] & 0x08) != 0) ? true : false;
			bool batteryLowV = ((slave[0] & 0x10) != 0) ? true : false;
			bool overheatV = ((slave[0] & 0x20) != 0) ? true : false;
			bool capacitorV = ((slave[0] & 0x40) != 0) ? true : false;
			bool cableOrderV = ((slave[0] & 0x80) != 0) ? false : true;
		    int currentBoudaries, rangeoffset;

		    // Current code: 0 and 1 both mean 10 A, 2 is 1 A and 3 is 0.1 A. Codes 4 to 6 are 10,
		    // 1 and 0.1 mA with multiplicity 0.001, while current stays in amperes, so code 4
		    // gives current 0.01 and the text "10" in mA. Code 7 gives the error text and leaves
		    // formats null.
		    switch (slave[1] & 0x07)
			{
				case 0x00:
					current = 10;
					currentValue = "10";
					unit = "A";
					multiplicity = 1.0f;
					break;
				case 0x01:
					current = 10;
					currentValue = "10";
					unit = "A";
					multiplicity = 1.0f;
					break;
				case 0x02:
					current = 1;
					currentValue = "1";
					unit = "A";
					multiplicity = 1.0f;
					break;
				case 0x03:
					current = 0.1f;
					currentValue = "0.1";
					unit = "A";
					multiplicity = 1.0f;
					break;
				case 0x04:
					current = 0.01f;
					currentValue = "10";
					unit = "mA";
					multiplicity = 0.001f;
					break;
				case 0x05:
					current = 0.001f;
					currentValue = "1";
					unit = "mA";
					multiplicity = 0.001f;
					break;
				case 0x06:
					current = 0.0001f;
					currentValue = "0.1";
					unit = "mA";
					multiplicity = 0.001f;
					break;
				default:
					current = 0;
					currentValue = "error";
					unit = "unknown";
					multiplicity = 0;
                    formats = null;
					break;
			}
			if (currentValue != "error")
			{
			    switch (model)
			    {
			        case MeterModel.MMR620:
			            currentBoudaries = 2;
			            break;
			        case MeterModel.MMR610:
			            currentBoudaries = 1;
			            break;
			        case MeterModel.MMR630:
			            currentBoudaries = 3;
			            break;
			        default:
			            currentBoudaries = 0;
			            break;
			    }

			    rangeoffset = (model == MeterModel.MMR630) ? 0 : 1;
                // The table row follows the model: 1 for MMR610, 2 for MMR620, 3 for MMR630 and 0
                // otherwise. The column is the current code minus 0 for MMR630 or minus 1 for the
                // other models. For example, MMR620 with code 2 (1 A) uses [2][1].
                formats = MMR6X0Ranges.MMR6XXNumericResultRangeFormats[currentBoudaries][(slave[1] & 0x07) - rangeoffset];
			}

            m_XmlDocument.AddResultSet(new TextWithSubscripts("R"));
            // When bit 0x01 is set the object type is L(F) or L(N), chosen by the cable-order bit.
            // Otherwise it is R.
            if (supressResistanceV)
            {
                if (cableOrderV)
                {
                    m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Object type"), "L(F)", null, null, null, (int)ResultID.MMR6X0_R_OBJECTTYPE);
                }
                else
                {
                    m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Object type"), "L(N)", null, null, null, (int)ResultID.MMR6X0_R_OBJECTTYPE);
                }
            }
            else
            {
                m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Object type"), "R", null, null, null, (int)ResultID.MMR6X0_R_OBJECTTYPE);
            }
            // With no range table every resistance is shown as error/unknown with multiplicity 0,
            // while its raw value is still stored.
            if(formats == null)
            {
                formatedValue = new NumericResultFormat("error", "unknown", 0);
            }
            else
            {
                formatedValue = ResultFormater.Format(formats, researchResistance, overheatV);
            }
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", (string)null), researchResistance, "Ω", formatedValue.Value,
                                            formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MMR6X0_R_R);
            if (formats == null)
            {
                formatedValue = new NumericResultFormat("error", "unknown", 0);
            }
            else
            {
                formatedValue = ResultFormater.Format(formats, firstResearchResistance, overheatV);
            }
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "F"), firstResearchResistance, "Ω", formatedValue.Value,
                                            formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MMR6X0_R_RF);
            // The third resistance is reported only when status bit 0x02 is set.
            if (inductionV)
            {
                if (formats == null)
                {
                    formatedValue = new NumericResultFormat("error", "unknown", 0);
                }
                else
                {
                    formatedValue = ResultFormater.Format(formats, secondResearchResistance, overheatV);
                }
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "R"), secondResearchResistance, "Ω",
                                                formatedValue.Value, formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MMR6X0_R_RR);
            }
            // The current is stored in amperes with the text and unit chosen above. The four
            // status flags follow in a fixed order.
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("I"), current, "A", currentValue, unit, multiplicity, (int)ResultID.MMR6X0_R_I);
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("NOISE!"), noiseV ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MMR6X0_R_NOISE);
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("LIMIT I!"), limitIV ? "YES" : "NO", "YES", "NO", null, (int)ResultID.MMR6X0_R_LIMITI);
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("BAT!"), batteryLowV ? "BAT!" : "OK", "OK", "BAT!", null, (int)ResultID.MMR6X0_R_BAT);
            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Cable order"), cableOrderV ? "GOOD" : "BAD", "GOOD", "BAD", null, (int)ResultID.MMR6X0_R_CABLEORDER);
        }

        /// <summary>
        /// Sends the fixed bytes 0x73 0x01 with a CRC appended by Crc.Add, passing
        /// ReinitializeMMR6XXTimeout as the timeout. MeterID indexes the delay and protocol arrays
        /// as MeterID - 1, the same as (int)model - 1 elsewhere. A null reply or any first byte
        /// other than 0x06 throws FetchException with COMMUNICATIONERROR, and success returns
        /// silently.
        /// </summary>
        private void Reinitialize_MMR6X0(int MeterID, ISerialPort serialPort)
        {
			ISerialPort currentPort = serialPort;
			byte[] query = Crc.Add(new byte[] { 0x73, 0x01 });

            byte[] slave = QueryMeter(currentPort, query, new[] { 1 }, MeterParams.ReinitializeMMR6XXTimeout,
                                      MeterParams.QueryDelay[MeterID - 1], false, MeterParams.DoubleByteProtocol[MeterID - 1]);

            if(slave == null || slave[0] != 0x06)
            {
                throw new FetchException(ErrorID.COMMUNICATIONERROR);
            }
        }
        /// <summary>
        /// Reads one MZC30X cell from the given bank. model only shapes the D command, since the
        /// delay and protocol always come from the MZC30X entries. Bytes 0..3 hold Zs. Bytes 4..7
        /// hold either the phase angle or four 0xFF, which mark an RCD measurement.
        /// </summary>
        private void GenerateCellResults_MZC30X(int bank, int cell, ISerialPort serialPort, MeterModel model)
		{
            byte[] slave = QueryMeter(serialPort, GetDCommand(bank, cell, model), new[] { 10 }, MeterParams.ReadTimeout,
                                      MeterParams.QueryDelay[(int)MeterModel.MZC30X - 1], true, MeterParams.DoubleByteProtocol[(int)MeterModel.MZC30X - 1]);

            if (slave[0] == 0xFF && slave[1] == 0xFF && slave[2] == 0xFF && slave[3] == 0xFF)
            {
                m_XmlDocument.AddCellComment("Empty cell");
                return;
            }

            NumericResultFormat formatedValue;
            // empty is one shared error format that replaces every Zs-derived value when Zs is
            // negative. It stays null otherwise and is read only when Normal is false.
            NumericResultFormat empty = null;
			bool  RCD        = false;
			bool  Normal     = true;
            float Zs         = MSP430ToFloat(slave, 0);
            float Phi        = 0;
            float Xs         = 0;
            float Rs         = 0;
            float Ik220      = 0;
            float Ik230      = 0;
            // Ik220 and Ik230 are 220 / Zs and 230 / Zs, so Zs = 0.5 Ω gives 440 A and 460 A. A Zs
            // of 0 leaves both at 0 with Normal still true, while a negative Zs sets Normal false.
            if (Zs > 0)
            {
                Ik220 = (float)(220 / Zs);
                Ik230 = (float)(230 / Zs);
            }
            else if (Zs < 0)
            {
                Normal = false;
                empty = new NumericResultFormat("error", "unknown", 0.0f);
            }

            if ((slave[4] == 0xFF) &&
                (slave[5] == 0xFF) &&
                (slave[6] == 0xFF) &&
                (slave[7] == 0xFF))
            {
                RCD = true;
            }


            m_XmlDocument.AddResultSet(new TextWithSubscripts("Z", "S"));
            // The RCD method formats Zs and both currents with the RCD range tables, then returns
            // before the phase, Rs and Xs are read or reported.
            if (RCD)
            {
                m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Method"), "RCD", null, null, null, (int)ResultID.MZC30X_ZS_METHOD);
                formatedValue = (Normal) ? ResultFormater.Format(MZC30XXRanges.MZC30XZsRCDRanges, Zs) : empty;
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("Z", "S"), Zs, "Ω", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MZC30X_ZS_ZS);
                formatedValue = (Normal) ? ResultFormater.Format(MZC30XXRanges.MZC30XIkRCDRanges, Ik220) : empty;
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "K", "(220V)"), Ik220, "A", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MZC30X_ZS_IK220);
                formatedValue = (Normal) ? ResultFormater.Format(MZC30XXRanges.MZC30XIkRCDRanges, Ik230) : empty;
                m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "K", "(230V)"), Ik230, "A", formatedValue.Value,
                                                formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MZC30X_ZS_IK230);
			    return;
            }
            // In the normal method the angle is read in radians, Xs = Zs·sin φ and Rs = Zs·cos φ,
            // and φ is then converted to degrees for display. For example, Zs = 2 Ω at φ = 0.5236
            // rad gives Rs ≈ 1.732 Ω, Xs ≈ 1.0 Ω and 30°.
            Phi = MSP430ToFloat(slave, 4);
            Xs = (float)(Zs * Math.Sin(Phi));
            Rs = (float)(Zs * Math.Cos(Phi));
            Phi = (float)(Phi * 180 / Math.PI);

            m_XmlDocument.AddLogicalResult(new TextWithSubscripts("Method"), "NORMAL", null, null, null, (int)ResultID.MZC30X_ZS_METHOD);
            formatedValue = (Normal) ? ResultFormater.Format(MZC30XXRanges.MZC30XZsRsXsRanges, Zs) : empty;
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("Z", "S"), Zs, "Ω", formatedValue.Value,
                            formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MZC30X_ZS_ZS);
            formatedValue = (Normal) ? ResultFormater.Format(MZC30XXRanges.MZC30XIkRanges, Ik220) : empty;
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "K", "(220V)"), Ik220, "A", formatedValue.Value,
                            formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MZC30X_ZS_IK220);
            formatedValue = (Normal) ? ResultFormater.Format(MZC30XXRanges.MZC30XIkRanges, Ik230) : empty;
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("I", "K", "(230V)"), Ik230, "A", formatedValue.Value,
                            formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MZC30X_ZS_IK230);
            // The phase angle is formatted even when Normal is false, unlike the values derived
            // from Zs.
            formatedValue = ResultFormater.Format(MZC30XXRanges.MZC30XPhaseAngleRanges, Phi);
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("Phase angle"), Phi, "°", formatedValue.Value,
                            formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MZC30X_ZS_PHASEANGLE);
            formatedValue = (Normal) ? ResultFormater.Format(MZC30XXRanges.MZC30XZsRsXsRanges, Rs) : empty;
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("R", "S"), Rs, "Ω", formatedValue.Value,
                            formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MZC30X_ZS_RS);
            // The formatter gets the magnitude and the minus sign is added to the text, so Xs =
            // -0.5 is formatted from 0.5 and shown with a leading minus, while the stored value
            // stays negative.
            if (Xs < 0)
            {
                formatedValue = ResultFormater.Format(MZC30XXRanges.MZC30XZsRsXsRanges, -Xs);
                formatedValue.Value = "-" + formatedValue.Value;
            }
            else
            {
                formatedValue = ResultFormater.Format(MZC30XXRanges.MZC30XZsRsXsRanges, Xs);
            }
            // A negative Zs replaces the Xs format with the error format, after the sign handling
            // above.
            formatedValue = (Normal) ? formatedValue : empty;
            m_XmlDocument.AddNumericResult(new TextWithSubscripts("X", "S"), Xs, "Ω", formatedValue.Value,
                            formatedValue.Unit, formatedValue.Multiplicity, (int)ResultID.MZC30X_ZS_XS);
        }
		#endregion
    }
}
