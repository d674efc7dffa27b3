/*
 * Describes one object tied to an active alert for transport: its caption, details URL, entity
 * name, URI and an integer status, matching the triggering-object fields that ActiveAlert carries.
 */
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [Serializable]
    [DataContract(Name = "ActiveAlertObject", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ActiveAlertObject
    {
        [DataMember]
        public string Caption { get; set; }

        [DataMember]
        public string DetailsUrl { get; set; }

        [DataMember]
        public string Entity { get; set; }

        [DataMember]
        public string Uri { get; set; }

        [DataMember]
        public int Status { get; set; }
    }
}
