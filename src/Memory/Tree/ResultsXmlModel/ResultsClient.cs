/*
 * Holds one client's details and the measurement objects added to it, for the results XML model.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Telbetor.Memory.Tree.ResultsXmlModel
{
	/// <summary>
	/// ComVisible(false) keeps this class out of COM type exposure.
	/// </summary>
	[ComVisible( false )]
	public class ResultsClient
	{
		public ResultsClient( string name )
		{
			m_Name = name;
		}
		
		/// <summary>
		/// Objects are appended in call order, with no null or duplicate check.
		/// </summary>
		public void AddMeasurementObject( ResultsMeasurementObject measurementObject )
		{
			m_MeasurementObjectList.Add( measurementObject );
		}

		public string				Description
		{
			get { return( m_Description );    }
			set { m_Description = value;      }
		}

		public string				Address
		{
			get { return( m_Address );        }
			set { m_Address = value;          }
		}

		public string				City
		{
			get { return( m_City );           }
			set { m_City = value;             }
		}

		public string				ZipCode
		{
			get { return( m_ZipCode );        }
			set { m_ZipCode = value;          }
		}

		public int					Number
		{
			get { return( m_Number );         }
			set { m_Number = value;           }
		}

		/// <summary>
		/// ObjectsCount and PointsCount are plain stored values, set apart from the list and never
		/// derived from it.
		/// </summary>
		public UInt16				ObjectsCount
		{
			get { return( m_ObjectsCount );   }
			set { m_ObjectsCount = value;     }
		}

		public UInt16				PointsCount
		{
			get { return( m_PointsCount );    }
			set { m_PointsCount = value;      }
		}

		public ResultsMeasurementObject[]	MeasurementObjects
		{
			// Returns null rather than an empty array when nothing was added. Otherwise each read
			// returns a new array copy, so changes to that array do not reach the list.
			get { return( ( m_MeasurementObjectList.Count > 0 )? m_MeasurementObjectList.ToArray() : null ); }
		}

		public string				Name
		{
			get { return( m_Name );           }
			set { m_Name = value;             }
		}
	
		protected string            m_Name;
		protected string            m_Description;
		protected string            m_Address;
		protected string            m_City;
		protected string            m_ZipCode;
		protected int            	m_Number;
		protected UInt16            m_ObjectsCount;
		protected UInt16            m_PointsCount;
		/// <summary>
		/// Initialised at declaration, so AddMeasurementObject works straight after construction.
		/// </summary>
		protected List<ResultsMeasurementObject>	m_MeasurementObjectList = new List<ResultsMeasurementObject>();
	}
}
