/*
 * Data contract types describing how alerts of one type are queried. The definition holds query
 * strings and a list of parent object and condition pairs, and both types share one contract
 * namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{
    [Serializable]
    [DataContract(Name = @"AlertQueryDefinition", Namespace = @"http://schemas.example-vendor.example/2008/Core")]
    public class AlertQueryDefinition
    {
        public AlertQueryDefinition()
        {
            // A constructed instance starts with an empty read-only list instead of null; data
            // contract deserialization does not run constructors, so a deserialized instance can
            // still hold null here.
            UniteWithParrentObjectConditions = new List<UniteWithParrentObjectCondition>().AsReadOnly();
        }

        [DataMember]
        public string AlertType { get; set; }

        [DataMember]
        public string AlertObjectPrefix { get; set; }

        [DataMember]
        public string TriggeredAlertsQueryDefinition { get; set; }

        [DataMember]
        public IReadOnlyList<UniteWithParrentObjectCondition> UniteWithParrentObjectConditions { get; set; }

        [DataMember]
        public string ActiveObjectInfoQueryDefinition { get; set; }
    }

    [Serializable]
    [DataContract(Name = @"UniteWithParrentObjectCondition", Namespace = @"http://schemas.example-vendor.example/2008/Core")]
    public class UniteWithParrentObjectCondition
    {
        [DataMember]
        public string ParentObject { get; set; }

        [DataMember]
        public string Condition { get; set; }
    }
}
