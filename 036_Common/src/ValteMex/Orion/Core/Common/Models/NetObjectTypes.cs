/*
 * Root object for NetObjects XML files: each NetObject child element deserializes straight into
 * Items, with no wrapper element.
 */
namespace ValteMex.Orion.Core.Common.Models
{
    using global::System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [DataContract]
    [XmlRoot("NetObjects")]
    public class NetObjectTypes
    {
        [DataMember]
        [XmlElement("NetObject")]
        public List<NetObjectType> Items;
    }
}
