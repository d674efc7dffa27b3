/*
 * Records one event in an alert's history: its id, EventType, message, timestamp and account id.
 * ActionID is nullable, so an entry can carry no action id.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [Serializable]
    [DataContract(Name = "AlertHistory", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class AlertHistory
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public EventType EventType { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public string AccountID { get; set; }

        [DataMember]
        public int? ActionID { get; set; }
    }
}
