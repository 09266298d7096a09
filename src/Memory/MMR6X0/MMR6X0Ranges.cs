/*
 * Holds the display range tables used to format resistance readings for MMR600, MMR610, MMR620 and
 * MMR630. Each row gives a lower and upper bound in ohms, the unit and scale factor for a value in
 * that band, and a final integer; one table holds the rows for one test current. The per-model
 * arrays list those tables in test-current order. MMR6XXNumericResultRangeFormats stacks the four
 * models so ResultsGeneratorMMR6X0 can pick a table by model index and range code.
 */
namespace Telbetor.Memory.MMR6X0
{

	/// <summary>
	/// Holds only static arrays, built when the class is first used and then shared by every
	/// reader.
	/// </summary>
	internal class MMR6X0Ranges
	{
		/// <summary>
		/// Each bound ending in 5 places that 5 one digit past the row's final argument. For
		/// example, 0.0009995 Ω is 999.5 μΩ against 0, and 0.0019995 Ω is 1.9995 mΩ against 3.
		/// </summary>
		public static NumericResultRangeFormat[] MMR600ResistanceRanges10A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.0009995f, "μΩ", (float) (1e-6), 0),
			new NumericResultRangeFormat(0.0009995f, 0.0019995f, "mΩ", (float) 1e-3, 3)
		};

		public static NumericResultRangeFormat[] MMR600ResistanceRanges1A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.019995f, "mΩ", (float) (1e-3), 2)
		};

		public static NumericResultRangeFormat[] MMR600ResistanceRanges01A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.19995f, "mΩ", (float) (1e-3), 1)
		};

		/// <summary>
		/// Compared with the 10 A table, the bands move up three decades, so the same unit step
		/// happens at readings a thousand times larger.
		/// </summary>
		public static NumericResultRangeFormat[] MMR600ResistanceRanges10mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.9995f, "mΩ", (float) (1e-3), 0),
			new NumericResultRangeFormat(0.9995f, 1.9995f, "Ω", (float) 1, 3)
		};

		public static NumericResultRangeFormat[] MMR600ResistanceRanges1mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 19.995f, "Ω", (float) 1, 2)
		};

		public static NumericResultRangeFormat[] MMR600ResistanceRanges01mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 199.95f, "Ω", (float) 1, 1)
		};

		/// <summary>
		/// Entries run 10 A, 1 A, 0.1 A, 10 mA, 1 mA, 0.1 mA. The generator subtracts 1 from the
		/// range code for this model, so code 4 (10 mA) reads index 3.
		/// </summary>
		public static NumericResultRangeFormat[][] MMR600ResistanceRanges = new NumericResultRangeFormat[][] {
			MMR600ResistanceRanges10A, MMR600ResistanceRanges1A,
			MMR600ResistanceRanges01A, MMR600ResistanceRanges10mA,
			MMR600ResistanceRanges1mA, MMR600ResistanceRanges01mA
		};


		/// <summary>
		/// The MMR610 tables keep the MMR600 bands with one more digit: each bound gains a 9 and
		/// each final argument rises by one.
		/// </summary>
		public static NumericResultRangeFormat[] MMR610ResistanceRanges10A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.00099995f, "μΩ", (float) (1e-6), 1),
			new NumericResultRangeFormat(0.00099995f, 0.00199995f, "mΩ", (float) 1e-3, 4)
		};

		public static NumericResultRangeFormat[] MMR610ResistanceRanges1A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.0199995f, "mΩ", (float) (1e-3), 3)
		};

		public static NumericResultRangeFormat[] MMR610ResistanceRanges01A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.199995f, "mΩ", (float) (1e-3), 2)
		};

		public static NumericResultRangeFormat[] MMR610ResistanceRanges10mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.99995f, "mΩ", (float) (1e-3), 1),
			new NumericResultRangeFormat(0.99995f, 1.99995f, "Ω", (float) 1, 4)
		};

		public static NumericResultRangeFormat[] MMR610ResistanceRanges1mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 19.9995f, "Ω", (float) 1, 3)
		};

		public static NumericResultRangeFormat[] MMR610ResistanceRanges01mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 199.995f, "Ω", (float) 1, 2)
		};

		public static NumericResultRangeFormat[][] MMR610ResistanceRanges = new NumericResultRangeFormat[][] {
			MMR610ResistanceRanges10A, MMR610ResistanceRanges1A,
			MMR610ResistanceRanges01A, MMR610ResistanceRanges10mA,
			MMR610ResistanceRanges1mA, MMR610ResistanceRanges01mA
		};


		/// <summary>
		/// Each MMR620 current spans ten times the MMR600 range. Its 10 A table adds a third band
		/// up to 0.019995 Ω, and the 0.1 mA table reaches 1999.5 Ω.
		/// </summary>
		public static NumericResultRangeFormat[] MMR620ResistanceRanges10A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.0009995f, "μΩ", (float) (1e-6), 0),
			new NumericResultRangeFormat(0.0009995f, 0.0019995f, "mΩ", (float) 1e-3, 3),
			new NumericResultRangeFormat(0.0019995f, 0.019995f, "mΩ", (float) 1e-3, 2)
		};

		public static NumericResultRangeFormat[] MMR620ResistanceRanges1A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.19995f, "mΩ", (float) (1e-3), 1)
		};

		public static NumericResultRangeFormat[] MMR620ResistanceRanges01A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.9995f, "mΩ", (float) (1e-3), 0),
			new NumericResultRangeFormat(0.9995f, 1.9995f, "Ω", (float) 1, 3)
		};

		public static NumericResultRangeFormat[] MMR620ResistanceRanges10mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 19.995f, "Ω", (float) 1, 2)
		};

		public static NumericResultRangeFormat[] MMR620ResistanceRanges1mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 199.95f, "Ω", (float) (1), 1)
		};

		public static NumericResultRangeFormat[] MMR620ResistanceRanges01mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 1999.5f, "Ω", (float) 1, 0)
		};

		public static NumericResultRangeFormat[][] MMR620ResistanceRanges = new NumericResultRangeFormat[][] {
			MMR620ResistanceRanges10A, MMR620ResistanceRanges1A,
			MMR620ResistanceRanges01A, MMR620ResistanceRanges10mA,
			MMR620ResistanceRanges1mA, MMR620ResistanceRanges01mA
		};

		/// <summary>
		/// Same layout as MMR620, with one more digit in each bound and final argument.
		/// </summary>
		public static NumericResultRangeFormat[] MMR630ResistanceRanges10A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.00099995f, "μΩ", (float) (1e-6), 1),
			new NumericResultRangeFormat(0.00099995f, 0.00199995f, "mΩ", (float) 1e-3, 4),
			new NumericResultRangeFormat(0.00199995f, 0.0199995f, "mΩ", (float) 1e-3, 3)
		};

		public static NumericResultRangeFormat[] MMR630ResistanceRanges1A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.199995f, "mΩ", (float) (1e-3), 2)
		};

		public static NumericResultRangeFormat[] MMR630ResistanceRanges01A = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 0.99995f, "mΩ", (float) (1e-3), 1),
			new NumericResultRangeFormat(0.99995f, 1.99995f, "Ω", (float) 1, 4)
		};

		public static NumericResultRangeFormat[] MMR630ResistanceRanges10mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 19.9995f, "Ω", (float) 1, 3)
		};

		public static NumericResultRangeFormat[] MMR630ResistanceRanges1mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 199.995f, "Ω", (float) 1, 2)
		};

		public static NumericResultRangeFormat[] MMR630ResistanceRanges01mA = new NumericResultRangeFormat[] {
			new NumericResultRangeFormat(0.0f, 1999.95f, "Ω", (float) 1, 1)
		};

		/// <summary>
		/// The 10 A table appears twice because this model's range codes are used without
		/// subtraction. Codes 0 and 1 both reach the 10 A table, and code 6 reaches the 0.1 mA
		/// table at index 6.
		/// </summary>
		public static NumericResultRangeFormat[][] MMR630ResistanceRanges = new NumericResultRangeFormat[][] {
			MMR630ResistanceRanges10A, MMR630ResistanceRanges10A, MMR630ResistanceRanges1A,
			MMR630ResistanceRanges01A, MMR630ResistanceRanges10mA,
			MMR630ResistanceRanges1mA, MMR630ResistanceRanges01mA
		};

		/// <summary>
		/// The order matches the generator's model index: 0 MMR600, 1 MMR610, 2 MMR620, 3 MMR630.
		/// </summary>
		public static NumericResultRangeFormat[][][] MMR6XXNumericResultRangeFormats = new NumericResultRangeFormat[][][] {
			MMR600ResistanceRanges, MMR610ResistanceRanges, 
			MMR620ResistanceRanges, MMR630ResistanceRanges
		};
	}
}
