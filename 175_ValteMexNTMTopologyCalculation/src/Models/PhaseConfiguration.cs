/*
 * Describes one named calculation phase as lists of link provider, filter, link mapper and node
 * acceptor names, serializable as XML or by data contract. The constructor gives each list an
 * empty value and Name an empty string. As a result, a phase built in code, or read by
 * XmlSerializer without some element, still has non-null members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// Configuration for a calculation phase.
    /// </summary>
    [Serializable]
    [DataContract(Name = "PhaseConfiguration", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    [XmlRoot(ElementName = "PhaseConfiguration")]
    public class PhaseConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhaseConfiguration"/> class.
        /// </summary>
        public PhaseConfiguration()
        {
            // Data contract deserialization does not call this constructor, so on that path any
            // member absent from the payload stays null.
            Name = string.Empty;
            LinkProviders = new List<string>();
            Filters = new List<string>();
            LinkMappers = new List<string>();
            NodeAcceptors = new List<string>();
        }

        #region Public properties

        [DataMember(Name = "Name")]
        [XmlAttribute(AttributeName = "Name")]
        public string Name { get; set; }

        [XmlArray(ElementName = "LinkProviders")]
        [DataMember(Name = "LinkProviders")]
        public List<string> LinkProviders { get; set; }

        [DataMember(Name = "Filters")]
        [XmlArray(ElementName = "Filters")]
        public List<string> Filters { get; set; }

        [XmlArray(ElementName = "LinkMappers")]
        [DataMember(Name = "LinkMappers")]
        public List<string> LinkMappers { get; set; }

        [DataMember(Name = "NodeAcceptors")]
        [XmlArray(ElementName = "NodeAcceptors")]
        public List<string> NodeAcceptors { get; set; }

        #endregion
    }
}
