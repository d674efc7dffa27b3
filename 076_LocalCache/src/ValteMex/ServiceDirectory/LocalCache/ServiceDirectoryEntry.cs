/*
 * Describes one service directory entry as a data contract: the server and service it belongs to,
 * its logical instance and version, and two open-ended property bags, one for the endpoint and one
 * for the connection.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.ServiceDirectory.LocalCache
{
    [System.Runtime.Serialization.DataContract]
    public class ServiceDirectoryEntry
    {
        /// <summary>
        /// Name sets the camel-case name each member is serialized under, and members are written
        /// in ascending Order.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "serverId", Order = 10)]
        public string ServerId { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "serviceId", Order = 20)]
        public string ServiceId { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "serviceLogicalInstanceId", Order = 30)]
        public string ServiceLogicalInstanceId { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "serviceInstanceVersion", Order = 40)]
        public Version ServiceInstanceVersion { get; set; }

        /// <summary>
        /// Values are typed object; a Dictionary&lt;string, object&gt; like this can be compared by
        /// content with DictionaryEqualityComparer&lt;string, object&gt;, which also descends into
        /// nested generic dictionaries.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "serviceEndpointProperties", Order = 50)]
        public Dictionary<string, object> ServiceEndpointProperties { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "connectionType", Order = 60)]
        public string ConnectionType { get; set; }

        [System.Runtime.Serialization.DataMember(Name = "connectionProperties", Order = 70)]
        public Dictionary<string, object> ConnectionProperties { get; set; }
    }
}
