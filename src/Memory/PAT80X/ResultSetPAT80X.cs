/*
 * Result set that adds two settable states, pass and scheduled, to the base timestamp and software
 * version; both are false until set.
 */
using System;
using Telbetor.Memory.Common;

namespace Telbetor.Memory.PAT80X
{
    class ResultSetPAT80X : ResultSet
    {
        protected bool m_Scheduled;
        protected bool m_Pass;

        public ResultSetPAT80X(long timeStamp, string softwareVersion)
            : base(timeStamp, softwareVersion)
        {
        }

        public bool IsPass
        {
            get { return m_Pass; }
            set { m_Pass = value; }
        }

        public bool IsScheduled
        {
            get { return m_Scheduled; }
            set { m_Scheduled = value; }
        }
    }
}
