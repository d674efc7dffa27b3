/*
 * Describes one net object type, which can be read from XML attributes through XmlSerializer or
 * exchanged as a data contract. Each string property has its own backing field, and every setter
 * expands environment variable references such as %NAME% before storing the value, so the getter
 * returns the expanded text. A null value stays null, and a variable that is not defined is left
 * as written.
 */
using System;
using System.Xml.Serialization;
using ValteMex.Orion.Core.Common.Configuration;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [DataContract]
    public class NetObjectType
    {
        /// <summary>
        /// These fields hold values that are already expanded, so writing them directly skips
        /// expansion.
        /// </summary>
        private string _name, _table, _prefix, _entityType, _entityIDProperty, _entityNameProperty, _idField, _nameField, _schema;

        /// <summary>
        /// XmlSerializer and DataContractSerializer both assign through this setter, so values
        /// loaded either way are expanded.
        /// </summary>
        [XmlAttribute("Name")]
        [DataMember]
        public string Name
        {
            get { return _name; }
            // For example, with SystemRoot defined, "%SystemRoot%\x" is stored as that folder path
            // followed by "\x". The null check is there because ExpandEnvironmentVariables throws
            // on null.
            set { _name = (value != null)
                                  ? Environment.ExpandEnvironmentVariables(value)
                                  : null; }
        }

        [XmlAttribute("Table")]
        [DataMember]
        public string Table
        {
            get { return _table; }
            set { _table = (value != null)
                                  ? Environment.ExpandEnvironmentVariables(value)
                                  : null; }
        }

        [DataMember]
        [XmlAttribute("Prefix")]
        public string Prefix
        {
            get { return _prefix; }
            set { _prefix = (value != null) ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        [XmlAttribute("EntityType")]
        [DataMember]
        public string EntityType
        {
            get { return _entityType; }
            set { _entityType = (value != null) ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        [DataMember]
        [XmlAttribute("EntityIDProperty")]
        public string EntityIDProperty
        {
            get { return _entityIDProperty; }
            set
            {
                _entityIDProperty = (value != null) ? Environment.ExpandEnvironmentVariables(value) : null;
            }
        }

        [XmlAttribute("EntityNameProperty")]
        [DataMember]
        public string EntityNameProperty
        {
            get { return _entityNameProperty; }
            set
            {
                _entityNameProperty = (value != null) ? Environment.ExpandEnvironmentVariables(value) : null;
            }
        }

        [XmlAttribute("Schema")]
        [DataMember]
        public string Schema
        {
            get { return _schema; }
            set { _schema = (value != null) ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        /// <summary>
        /// IDField and NameField use the same expand-on-set pattern as the other properties.
        /// </summary>
        [DataMember]
        [XmlAttribute("IDField")]
        public string IDField
        {
            get { return _idField; }
            set { _idField = (value != null) ? Environment.ExpandEnvironmentVariables(value) : null; }
        }

        [XmlAttribute("NameField")]
        [DataMember]
        public string NameField
        {
            get { return _nameField; }
            set { _nameField = (value != null) ? Environment.ExpandEnvironmentVariables(value) : null; }
        }
    }
}
