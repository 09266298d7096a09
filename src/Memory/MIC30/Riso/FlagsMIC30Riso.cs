/*
 * Decodes a MIC30 flag word. If either of the top two bits (0xC000) is set, the entry is Empty and
 * all other flags are forced to false. Otherwise WS04, HiLE, Noise and Limit come from bits
 * 0x1000, 0x0400, 0x0200 and 0x0100. For example, 0x1500 sets WS04, HiLE and Limit, while 0x5500
 * is Empty with every other flag false.
 */
using System;

namespace Telbetor.Memory.MIC30.Riso
{
    class FlagsMIC30Riso
    {
        protected bool m_Empty;
        protected bool m_WS04;
        protected bool m_HiLE;
        protected bool m_Noise;
        protected bool m_Limit;

        public FlagsMIC30Riso(UInt16 data)
        {
            m_Empty = (data & 0xC000) > 0;
            if (!m_Empty)
            {    
                m_WS04 = (data & 0x1000) > 0;
                m_HiLE = (data & 0x0400) > 0;
                m_Noise = (data & 0x0200) > 0;
                m_Limit = (data & 0x0100) > 0;
            }
            else
            {
                m_WS04 = false;
                m_HiLE = false;
                m_Noise = false;
                m_Limit = false;
            }
        }

        public bool Empty
        {
            get { return m_Empty; }
        }

        public bool WS04
        {
            get { return m_WS04; }
        }

        public bool HiLE
        {
            get { return m_HiLE; }
        }

        public bool Noise
        {
            get { return m_Noise; }
        }

        public bool Limit
        {
            get { return m_Limit; }
        }
    }
}
