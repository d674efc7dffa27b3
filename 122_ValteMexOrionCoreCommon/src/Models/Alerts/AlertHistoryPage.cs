/*
 * Returns one page of AlertHistory entries with a separate TotalRow count and a TriggerCount, both
 * independent of the number of entries in the page.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [Serializable]
    [DataContract(Name = "AlertHistoryPage", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class AlertHistoryPage
    {
        [DataMember]
        public IEnumerable<AlertHistory> AlertHistory { get; set; }

        [DataMember]
        public int TotalRow { get; set; }

        [DataMember]
        public int TriggerCount { get; set; }
    }
}
