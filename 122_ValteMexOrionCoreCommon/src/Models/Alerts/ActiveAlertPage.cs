/*
 * Returns one page of ActiveAlert items together with a separate TotalRow count and a sequence of
 * ErrorMessage values, so a page can carry results and errors at once.
 */
using ValteMex.Data;
using ValteMex.InformationService.Contract2;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    [Serializable]
    [DataContract(Name = "ActiveAlertPage", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class ActiveAlertPage
    {
        [DataMember]
        public IEnumerable<ActiveAlert> ActiveAlerts { get; set; }

        [DataMember]
        public int TotalRow { get; set; }

        [DataMember]
        public IEnumerable<ErrorMessage> ErrorsMessages { get; set; }
    }
}
