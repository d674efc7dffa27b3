/*
 * Carries the outcome of acknowledging an alert under a data contract: whether it was
 * acknowledged, the user name recorded for it and the acknowledgement time.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [DataContract(Name = "AcknowledgeAlertResult", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class AcknowledgeAlertResult
    {
        [DataMember]
        public bool Acknowledged { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public DateTime AcknowledgeDateTime { get; set; }
    }
}
