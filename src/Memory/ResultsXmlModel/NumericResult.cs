namespace Telbetor.Memory.ResultsXmlModel
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Kept out of COM.
    /// </summary>
    [ComVisible(false)]
    public class NumericResult
    {
        protected string m_Name;
        protected float m_BaseValue;
        protected string m_BaseUnit;
        protected string m_Value;
        protected string m_Unit;
        protected float m_BaseUnitMultiplicity;
        /// <summary>
        /// Initialized at declaration so every constructor starts with an empty, non-null flag
        /// list.
        /// </summary>
        protected List<LogicalResult> m_Flags = new List<LogicalResult>();
        protected int m_ID;

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericResult"/> class.
        /// </summary>
        public NumericResult()
        {
            m_Name = "";
            m_BaseValue = 0;
            m_BaseUnit = "";
            m_Value = "";
            m_Unit = "";
            m_BaseUnitMultiplicity = 0;
            m_ID = 0;
        }

        /// <summary>
        /// format is dereferenced directly, so it must not be null. Its Value, Unit and
        /// Multiplicity become the display fields, while baseValue keeps the raw reading. For
        /// example, 0.0123 A with multiplicity 0.001 shows as 12.3 mA.
        /// </summary>
        public NumericResult(string name, float baseValue, string baseUnit, NumericResultFormat format, int id)
        {
            m_Name = name;
            m_BaseValue = baseValue;
            m_BaseUnit = baseUnit;
            m_Value = format.Value;
            m_Unit = format.Unit;
            m_BaseUnitMultiplicity = format.Multiplicity;
            m_ID = id;
        }

        public NumericResult(string name, float baseValue, string baseUnit, string value, string unit, float multiplicity, int id)
        {
            m_Name = name;
            m_BaseValue = baseValue;
            m_BaseUnit = baseUnit;
            m_Value = value;
            m_Unit = unit;
            m_BaseUnitMultiplicity = multiplicity;
            m_ID = id;
        }

        /// <summary>
        /// Adds the flag.
        /// </summary>
        /// <param name="flag">The flag.</param>
        public void AddFlag(LogicalResult flag)
        {
            // Null flags are silently ignored, so Flags never contains null.
            if (flag != null)
            {
                m_Flags.Add(flag);
            }
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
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
        /// Gets or sets the base value.
        /// </summary>
        /// <value>The base value.</value>
        public float BaseValue
        {
            get
            {
                return m_BaseValue;
            }
            set
            {
                m_BaseValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the base unit.
        /// </summary>
        /// <value>The base unit.</value>
        public string BaseUnit
        {
            get
            {
               return m_BaseUnit;
            }
            set
            {
                m_BaseUnit = value;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public string Value
        {
            get
            {
                return m_Value;
            }
            set
            {
                m_Value = value;
            }
        }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>The unit.</value>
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

        /// <summary>
        /// Gets or sets the base unit multiplicity.
        /// </summary>
        /// <value>The base unit multiplicity.</value>
        public float BaseUnitMultiplicity
        {
            get
            {
                return m_BaseUnitMultiplicity;
            }
            set
            {
                m_BaseUnitMultiplicity = value;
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

        /// <summary>
        /// Gets the flags.
        /// </summary>
        /// <value>The flags.</value>
        public LogicalResult[] Flags
        {
            // Returns a new array on each access; changing it does not change the stored flags.
            // Use AddFlag to add one.
            get
            {
                return m_Flags.ToArray();
            }
        }
    }
}
