/*
 * Plain data holder for one wire pair of a cable: a base result ID plus a short and a full display
 * name, both left null until the owning cable sets them.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.Common.Riso
{
    class RisoWiresPair
    {
        public ResultID BaseID;
        public TextWithSubscripts PairName;
        public TextWithSubscripts PairFullName;

        /// <summary>
        /// The parameterless form uses ResultID.EMPTY as the base ID.
        /// </summary>
        public RisoWiresPair()
        {
            BaseID = ResultID.EMPTY;
            PairName = null;
            PairFullName = null;
        }

        public RisoWiresPair(ResultID baseID)
        {
            BaseID = baseID;
            PairName = null;
            PairFullName = null;
        }
    }
}
