/*
 * Summarizes one alert definition for its scope: id, name, description, string-to-string custom
 * properties and an AlertSeverity. Both differ from ActiveAlert, which uses ActiveAlertSeverity
 * and object-valued custom properties.
 */
using ValteMex.Orion.Core.Models;
using ValteMex.Orion.Core.Models.Alerting;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [Serializable]
    [DataContract(Name = "AlertScopeItemDetails", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class AlertScopeItemDetails
    {
        [DataMember]
        public int AlertId { get; set; }

        [DataMember]
        public string AlertName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Dictionary<string, string> CustomProperties { get; set; }

        [DataMember]
        public AlertSeverity Severity { get; set; }
    }
}
