/*
 * Supplies the MPI520 cell layout to the shared MPI52X cell fetcher. The overridden Init sets the
 * sizes of seven result sets and packs their offsets back to back.
 */
using System;
using Telbetor.Memory.Common;
using Telbetor.Common.FileSystem;
using Telbetor.Memory.Fullwypas.MPI52X;

namespace Telbetor.Memory.Fullwypas.MPI520
{
	internal class CellFetcherMPI520 : Telbetor.Memory.Fullwypas.MPI52X.CellFetcherMPI52X
    {
		public CellFetcherMPI520(IFile file, bool supportsRapidFileSeek)
			:base(file, supportsRapidFileSeek)
        {        
        }

		#region Overridden methods

		protected override void Init()
        {
			Z_RESULT_SET_SIZE = 26;
			RCD_RESULT_SET_SIZE = 212;
			RE_RESULT_SET_SIZE = 18;
			RISO_RESULT_SET_SIZE = 86;
			RCONT_RESULT_SET_SIZE = 13;

			// 3 × 26 + 212 + 18 + 86 + 13 = 407 bytes of result data.
			CELL_DATA_SIZE = 3 * Z_RESULT_SET_SIZE + RCD_RESULT_SET_SIZE + RE_RESULT_SET_SIZE + RISO_RESULT_SET_SIZE + RCONT_RESULT_SET_SIZE;

			Z_LN_RESULT_SET_OFFSET = 0;
			Z_LPE_RESULT_SET_OFFSET = Z_RESULT_SET_SIZE;
			Z_LPE_RCD_RESULT_SET_OFFSET = Z_LPE_RESULT_SET_OFFSET + Z_RESULT_SET_SIZE;
			// Resulting offsets are Z_LN 0, Z_LPE 26, Z_LPE_RCD 52, RCD 78, RE 290, RISO 308 and
			// RCONT 394, ending exactly at 407.
			RCD_RESULT_SET_OFFSET = Z_LPE_RCD_RESULT_SET_OFFSET + Z_RESULT_SET_SIZE;
			RE_RESULT_SET_OFFSET = RCD_RESULT_SET_OFFSET + RCD_RESULT_SET_SIZE;
			RISO_RESULT_SET_OFFSET = RE_RESULT_SET_OFFSET + RE_RESULT_SET_SIZE;
			RCONT_RESULT_SET_OFFSET = RISO_RESULT_SET_OFFSET + RISO_RESULT_SET_SIZE;

			HEADER_SIZE = 16;

			// Entries follow the layout order, from index 0 for Z_LN to index 6 for RCONT.
			m_ResultSetOffset = new int[] { Z_LN_RESULT_SET_OFFSET, Z_LPE_RESULT_SET_OFFSET, Z_LPE_RCD_RESULT_SET_OFFSET, RCD_RESULT_SET_OFFSET, RE_RESULT_SET_OFFSET, RISO_RESULT_SET_OFFSET, RCONT_RESULT_SET_OFFSET }; //Z_LN, Z_LPE, Z_LPE_RCD, RCD_I, RE, RISO, RCONT
		}

		#endregion
	}
}
