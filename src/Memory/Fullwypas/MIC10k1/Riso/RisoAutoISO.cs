/*
 * Base for MIC10k1 AutoISO insulation results; its protected constructor passes the wire pairs and
 * base ID to RisoCable with the fixed value 18.
 */
#region Usings


#endregion

namespace Telbetor.Memory.Fullwypas.MIC10k1.Riso
{
    #region Class RisoAutoISO

    internal class RisoAutoISO : Common.Riso.RisoCable
    {
        #region Constructors

        protected RisoAutoISO(RisoWiresPairMIC10k1[] wires, ResultID baseID)
            : base(wires, baseID, 18)
        {
        }

        #endregion        
    }

    #endregion
}
