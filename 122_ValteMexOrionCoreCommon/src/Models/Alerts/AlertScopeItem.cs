/*
 * Describes one item in an alert's scope: an instance name, the alert id, an object id as text, an
 * entity type, and a QueryResult held as ScopeQuery.
 */
using ValteMex.Orion.Core.Models;
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [Serializable]
    [DataContract(Name = "AlertScopeItem", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class AlertScopeItem
    {
        [DataMember]
        public string InstanceName { get; set; }

        [DataMember]
        public int AlertId { get; set; }

        [DataMember]
        public string ObjectId { get; set; }

        [DataMember]
        public string EntityType { get; set; }

        [DataMember]
        public QueryResult ScopeQuery { get; set; }
    }
}
