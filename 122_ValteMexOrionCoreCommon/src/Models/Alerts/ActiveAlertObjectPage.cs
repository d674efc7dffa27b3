/*
 * Returns one page of ActiveAlertObject items; TotalRow is a separate count, so it can differ from
 * the number of items in this page.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [Serializable]
    [DataContract(Name = "ActiveAlertObjectPage", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ActiveAlertObjectPage
    {
        [DataMember]
        public IEnumerable<ActiveAlertObject> ActiveAlertObjects { get; set; }

        [DataMember]
        public int TotalRow { get; set; }
    }
}
