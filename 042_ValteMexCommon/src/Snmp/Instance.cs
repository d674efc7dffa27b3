namespace ValteMex.Common.Snmp
{
    using Logging;
    using System;

    /// <summary>
    /// Holds one SNMP OID with its value and type. HexValue is never set by a constructor and stays
    /// null until assigned.
    /// </summary>
    public class Instance
    {
        private static readonly Log log = new Log();

        private string m_OID;
        private object m_Value;
        private object m_HexValue;
        private ValueType m_ValueType;

        /// <summary>
        /// Empty OID, empty string value and OID_TYPE_NULL, through the single-argument
        /// constructor.
        /// </summary>
        public Instance()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Creates an instance of the <see cref="Instance"/> object.
        /// </summary>
        /// <param name="oid">The SNMP object ID of the instance.</param>
        public Instance(string oid)
            : this(oid, string.Empty, ValueType.OID_TYPE_NULL)
        {
        }

        /// <summary>
        /// Creates an instance of the <see cref="Instance"/> object.
        /// </summary>
        /// <param name="oid">The SNMP object ID of the instance.</param>
        /// <param name="value">The Value of the oid instance.</param>
        /// <param name="valueType">The <see cref="ValueType" /> to apply to the instance.</param>
        public Instance(string oid, string value, ValueType valueType)
        {
            this.m_OID = oid;
            // Value is typed object, but the constructors only ever store a string; later
            // assignments may hold any type.
            this.m_Value = value;
            this.m_ValueType = valueType;            
        }
        
        /// <summary>
        /// Gets or Sets the OID of the instance
        /// </summary>
        public string OID
        {
            get { return this.m_OID; }
            set { this.m_OID = value; }
        }

        /// <summary>
        /// Gets or Sets the Value of the instance
        /// </summary>
        public object Value
        {
            get { return this.m_Value; }
            set { this.m_Value = value; }
        }

        public object HexValue
        {
            get { return this.m_HexValue; }
            set { this.m_HexValue = value; }
        }

        /// <summary>
        /// Gets or sets the <see cref="ValueType"/> of the instance
        /// </summary>
        public ValueType ValueType
        {
            get { return this.m_ValueType; }
            set { this.m_ValueType = value; }
        }

        /// <summary>
        /// Renders as "OID = Value (ValueType)". A null Value formats as an empty string.
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} = {1} ({2})", this.OID, this.Value, this.ValueType);
        }
    }
}
