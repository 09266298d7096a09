/*
 * Holds one named waveform: a unit, an ID and a growing list of float samples. Samples can be
 * given to the constructor or appended later, singly or in ranges, and are read back as an array
 * copy.
 */
using System.Collections.Generic;

namespace Telbetor.Logging.ResultsXmlModel
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class WaveformResult
    {
        protected string m_Name;
        protected string m_Unit;
        protected int m_ID;

        protected List<float> m_WaveformSamplesList = new List<float>();
        
        public WaveformResult()
        {
            m_Name = "";
            m_Unit = "";
            m_ID = 0;
        } 
        
        public WaveformResult(string name, string unit, int id)
        {
            m_Name = name;
            m_Unit = unit;
            m_ID = id;
        }        
        
        /// <summary>
        /// The samples are appended to the list. A null array makes List.AddRange throw
        /// ArgumentNullException.
        /// </summary>
        public WaveformResult(string name, string unit, float[] samples, int id)
        {
            m_Name = name;
            m_Unit = unit;
            this.m_WaveformSamplesList.AddRange(samples);
            m_ID = id;
        }

        public void AddWaveformSample(float sample)
        {
            m_WaveformSamplesList.Add(sample);
        }

        /// <summary>
        /// Appends in the given order after any existing samples.
        /// </summary>
        public void AddRangeWaveformSample(float[] samples)
        {
            m_WaveformSamplesList.AddRange(samples);
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
            set
            {
                m_Name = value;
            }
        }

        /// <summary>
        /// Returns null when no sample was added, otherwise a fresh array. For example, after
        /// adding 1.5 and 2.0, each call returns a new two-element array.
        /// </summary>
        public float[] WaveformSamples
        {
            get
            {
                if (this.m_WaveformSamplesList.Count > 0)
                {
                    return m_WaveformSamplesList.ToArray();
                }
                return null;
            }
        }

        public string Unit
        {
            get
            {
                return m_Unit;
            }
            set
            {
                m_Unit = value;
            }
        }
        
        public int ID
        {
            get
            {
                return m_ID;
            }
            set
            {
                m_ID = value;
            }
        }
    }
}
