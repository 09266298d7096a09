namespace Telbetor.Memory.MPI502.Rcont
{
    using System.Collections.Specialized;
    using Telbetor.Memory.Common;
    using System;

    /// <summary>
    /// Result set for RCONT measurements.
    /// </summary>
    internal class ResultSetMPI502RCONT : ResultSet
    {
        public Noise Noise;
        public Overflow Overflow;
        public float R;
        public float RF;
        public float RR;

		/// <summary>
		/// Flags contained in one byte:
		/// <list type="bullet">
		/// <item>noise</item>
		/// <item>overflow</item>
		/// </list> 
		/// </summary>
		protected BitVector32 m_Flags;

		/// <summary>
		/// CreateSection(7) takes three bits. That puts noise at bit 0, the dummy field in bits 1-3
		/// and OverflowFlag at bit 4 of the flags byte.
		/// </summary>
		protected static BitVector32.Section NoiseFlag = BitVector32.CreateSection(1);
		protected static BitVector32.Section DummyFlag = BitVector32.CreateSection(7, NoiseFlag);
		protected static BitVector32.Section OverflowFlag = BitVector32.CreateSection(1, DummyFlag);

        /// <summary>
        /// Initializes a new instance of the <see cref="ResultSetMPI502RCONT"/> class.
        /// </summary>
        /// <param name="data">RCD data frame.</param>
        /// <param name="timeStamp">The time stamp.</param>
        public ResultSetMPI502RCONT(byte[] data, int timeStamp, string softwareVersion) : base(timeStamp, softwareVersion)
        {
            if (data == null)
            {
                throw new FetchException(ErrorID.INVALIDPARAMETERS);
            }
			// The flags byte sits at offset 3, and RF and RR are floats at offsets 4 and 8.
			m_Flags = new BitVector32(data[3]);
            Noise = (Noise)m_Flags[NoiseFlag];
            Overflow = (Overflow)m_Flags[OverflowFlag];            
            // R
            RF = BitConverter.ToSingle(data, 4);
            RR = BitConverter.ToSingle(data, 8);
            // R is the mean of both directions: RF 1.2 and RR 1.0 give 1.1.
            R = (RF + RR) / 2;
        }
    }
}
