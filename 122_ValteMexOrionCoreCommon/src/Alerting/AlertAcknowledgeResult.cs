/*
 * Reports the outcome of acknowledging an alert, serialized by its text values; the negative
 * member marks an alert that was not triggered.
 */
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Alerting
{
    [DataContract(Name = "AlertAcknowledgeResult", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public enum AlertAcknowledgeResult
    {
        [EnumMember(Value = "AlertNotTriggered")] AlertNotTriggered = -1,
        [EnumMember(Value = "Acknowledged")] Acknowledged = 0,
        [EnumMember(Value = "AlreadyAcknowledged")] AlreadyAcknowledged = 1
    }
}
