/*
 * Extends ActiveAlert with the alert's action type, history entry id, definition description, last
 * edit time, numeric severity and message, and a reference Guid. Its wire contract name is
 * "ActiveAlertDetail", not the class name, and the inherited data members are serialized along
 * with these.
 */
using ValteMex.InformationService.Contract2;
using System;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [Serializable]
    [DataContract(Name = "ActiveAlertDetail", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ActiveAlertDetailed : ActiveAlert
    {
        [DataMember]
        public string ActionType { get; set; }

        [DataMember]
        public int AlertHistoryId { get; set; }

        [DataMember]
        public string AlertDefDescription { get; set; }

        [DataMember]
        public DateTime AlertDefLastEdit { get; set; }

        [DataMember]
        public int AlertDefSeverity { get; set; }

        [DataMember]
        public string AlertDefMessage { get; set; }

        [DataMember]
        public Guid AlertRefID { get; set; }
    }
}
