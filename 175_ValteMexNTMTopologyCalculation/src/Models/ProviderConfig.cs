using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValteMex.NTM.Topology.Calculation.Models
{
    /// <summary>
    /// Configuration for a data provider.
    /// </summary>
    [Serializable]
    [DataContract(Name = "ProviderConfig", Namespace = "http://www.valtemex.com/NTM/DataContract/2012/03")]
    public class ProviderConfig
    {
        /// <summary>
        /// Config key.
        /// </summary>
        [XmlAttribute(AttributeName = "Key")]
        [DataMember(Name = "Key")]
        public string Key { get; set; }

        /// <summary>
        /// Config value.
        /// </summary>
        [XmlAttribute(AttributeName = "Value")]
        [DataMember(Name = "Value")]
        public string Value { get; set; }
    }
}
