namespace ValteMex.Orion.Core.Common.Models
{
    using global::System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// This POCO represents basic information about SWIS entity that is derived from NetObject
    /// </summary>
    [DataContract]
    public class NetObjectType
    {
        /// <summary>
        /// Each string setter below expands environment variables, so a value like %ProgramFiles%\x
        /// is stored expanded; null stays null.
        /// </summary>
        private string _name;

        private string _table;

        private string _prefix;

        private string _entityType;

        private string _entityIDProperty;

        private string _entityNameProperty;

        private string _idField;

        private string _idFields;

        private string _nameField;

        private string _schema;

        /// <summary>
        /// Mandatory NetObject name
        /// </summary>
        [DataMember]
        [XmlAttribute("Name")]
        public string Name
        {
            get { return _name; }
            // Expansion happens on every assignment, including during XML deserialization.
            set { _name = value != null ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        /// <summary>
        /// Optional name of main table in database
        /// </summary>
        [DataMember]
        [XmlAttribute("Table")]
        public string Table
        {
            get { return _table; }
            set { _table = value != null ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        /// <summary>
        /// Optional prefix used as NetObject's ID
        /// </summary>
        [DataMember]
        [XmlAttribute("Prefix")]
        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = value != null ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        /// <summary>
        /// Type of SWIS entity that this NetObject is modelled on.
        /// Optional only if NetObject is really derived from an entity.
        /// </summary>
        [DataMember]
        [XmlAttribute("EntityType")]
        [Obsolete("Get SWIS metadata of NetObject rather from Orion.NetObjectTypesExt")]
        public string EntityType
        {
            get { return _entityType; }
            set { _entityType = value != null ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        /// <summary>
        /// Defines unique key property of SWIS entity.
        /// ID in NetObject context contains of Prefix and a value of this property
        /// </summary>
        [DataMember]
        [XmlAttribute("EntityIDProperty")]
        [Obsolete("Get SWIS metadata of NetObject rather from Orion.NetObjectTypesExt")]
        public string EntityIDProperty
        {
            get { return _entityIDProperty; }
            set { _entityIDProperty = value != null ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        /// <summary>
        /// Defines display name property of SWIS entity
        /// </summary>
        [DataMember]
        [XmlAttribute("EntityNameProperty")]
        [Obsolete("Get SWIS metadata of NetObject rather from Orion.NetObjectTypesExt")]
        public string EntityNameProperty
        {
            get { return _entityNameProperty; }
            set { _entityNameProperty = value != null ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        /// <summary>
        /// Optional DB schema
        /// </summary>
        [DataMember]
        [XmlAttribute("Schema")]
        public string Schema
        {
            get { return _schema; }
            set { _schema = value != null ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        /// <summary>
        /// Column name of ID field. Required if IDFields are not specified.
        /// </summary>
        [DataMember]
        [XmlAttribute("IDField")]
        public string IDField
        {
            get { return _idField; }
            set { _idField = value != null ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        /// <summary>
        /// List of the column names for ID field. Required if IDField is not specified.
        /// </summary>
        [DataMember]
        [XmlAttribute("IDFields")]
        public string IDFields
        {
            get { return _idFields; }
            set { _idFields = value != null ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        /// <summary>
        /// The array of the column names for ID field.
        /// </summary>
        public string[] IDFieldsArray
        {
            // IDFields wins over IDField whenever it holds any non-blank text.
            get
            {
                if (!String.IsNullOrWhiteSpace(IDFields))
                {
                    // Semicolon-separated; "A;B" gives two columns, and "A;" gives a trailing
                    // empty entry because empty parts are kept.
                    return IDFields.Split(';');
                }
                else
                {
                    // Returns a one-element array even when IDField is null, so callers may see a
                    // null column name.
                    return new string[] { IDField };
                }
            }
        }

        /// <summary>
        /// Column name of display name field
        /// </summary>
        [DataMember]
        [XmlAttribute("NameField")]
        public string NameField
        {
            get { return _nameField; }
            set { _nameField = value != null ? Environment.ExpandEnvironmentVariables(value) : null; }
        }
    }
}
