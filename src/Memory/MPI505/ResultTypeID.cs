/*
 * Result identifiers: the first five take 0 to 4, and RCD entries take explicit values 32 to 42.
 */
using System;

namespace Telbetor.Memory.MPI505
{
    internal enum ResultTypeID 
    {
        ZLN_LL,
        ZL_PE,
        ZL_PE_RCD,
        RCONT,
        RISO,
        RCD_UBRE =          32,
        /// <summary>
        /// Sinus entries run 33 to 37, pulse entries 38 to 42, in matching order.
        /// </summary>
        RCD_TA_X05_SINUS =  33,
        RCD_TA_X1_SINUS =   34,
        RCD_TA_X2_SINUS =   35,
        RCD_TA_X5_SINUS=    36,
        RCD_IA_SINUS =      37,
        RCD_TA_X05_PULSE =  38,
        RCD_TA_X1_PULSE =   39,
        RCD_TA_X2_PULSE=    40,
        RCD_TA_X5_PULSE =   41,
        RCD_IA_PULSE =      42
    }
}
