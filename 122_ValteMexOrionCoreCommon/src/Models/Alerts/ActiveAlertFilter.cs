/*
 * Describes one condition for filtering active alerts: the field to test, that field's data type
 * as text, a ComparisonType, and the value to compare against, also held as text.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [Serializable]
    [DataContract(Name = "ActiveAlertFilter", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ActiveAlertFilter
    {
        [DataMember]
        public string FieldName { get; set; }

        [DataMember]
        public string FieldDataType { get; set; }

        [DataMember]
        public ComparisonType Comparison { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
