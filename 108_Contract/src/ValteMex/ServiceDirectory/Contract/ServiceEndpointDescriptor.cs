/*
 * Serializable description of one service endpoint: open-ended endpoint properties, a connection
 * type name and open-ended connection properties.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.ServiceDirectory.Contract
{
    /// <summary>
    /// Lets the serializer accept Dictionary&lt;string, object&gt; where an object-typed value
    /// appears, such as nested property maps.
    /// </summary>
    [DataContract]
    [KnownType(typeof(Dictionary<string, object>))]
    public class ServiceEndpointDescriptor
    {
        [DataMember]
        public Dictionary<string, object> ServiceEndpointProperties { get; set; }

        [DataMember]
        public string ConnectionType { get; set; }

        [DataMember]
        public Dictionary<string, object> ConnectionProperties { get; set; }
    }
}
