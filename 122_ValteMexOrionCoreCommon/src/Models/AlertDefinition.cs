/*
 * Data contracts for alert queries. An AlertQueryDefinition carries the alert type, the object
 * prefix and two query definition strings, plus a list of UniteWithParrentObjectCondition entries.
 * Each entry pairs a parent object name with a condition string, and both types serialize under
 * the same contract namespace.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models
{

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "AlertQueryDefinition", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class AlertQueryDefinition
    {
        public AlertQueryDefinition()
        {
            // The list starts empty so code that builds the object with new can add conditions at
            // once. DataContractSerializer does not run constructors, so a deserialized instance
            // holds only the list the data carries.
            UniteWithParrentObjectConditions = new List<UniteWithParrentObjectCondition>();
        }
        [DataMember]
        public string AlertType { get; set; }

        [DataMember]
        public string AlertObjectPrefix { get; set; }

        [DataMember]
        public string TriggeredAlertsQueryDefinition { get; set; }

        [DataMember]
        public IList<UniteWithParrentObjectCondition> UniteWithParrentObjectConditions { get; set; }

        [DataMember]
        public string ActiveObjectInfoQueryDefinition { get; set; }
    }

    [System.SerializableAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "UniteWithParrentObjectCondition", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class UniteWithParrentObjectCondition
    {
        [DataMember]
        public string ParentObject { get; set; }

        [DataMember]
        public string Condition { get; set; }
    }
}
