/*
 * Decodes one 16-bit word into a 12-bit time value (low bits) and four flags from the top bits:
 * 0x8000 Empty, 0x4000 HiLE, 0x2000 Limit, 0x1000 Noise. For example, 0x9123 gives time 0x123
 * (291) with Empty and Noise set.
 */
using System;

namespace Telbetor.Memory.MIC2510.Riso
{
    class TimePoint
    {
        protected UInt16 m_Time;
        protected bool m_Empty;
        protected bool m_HiLE;    
        protected bool m_Limit;
        protected bool m_Noise;
    
        public TimePoint(UInt16 data)
        {
            m_Time = (ushort)(data & 0x0FFF);

            // Each flag is decoded on its own, so a point marked Empty can still report the other
            // flags.
            m_Empty = (data & 0x8000) > 0;

            
            m_HiLE = (data & 0x4000) > 0;
            m_Limit = (data & 0x2000) > 0;
            m_Noise = (data & 0x1000) > 0;
        }

        public UInt16 Time
        {
            get { return m_Time; }
        }

        public bool Empty
        {
            get { return m_Empty; }
        }

        public bool HiLE
        {
            get { return m_HiLE; }
        }

        public bool Limit
        {
            get { return m_Limit; }
        }

        public bool Noise
        {
            get { return m_Noise; }
        }
    }
}
