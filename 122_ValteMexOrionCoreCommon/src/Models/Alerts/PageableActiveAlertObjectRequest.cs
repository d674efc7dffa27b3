/*
 * Carries one paged query for the objects of an alert: the alert object id, a triggering entity
 * name, an order-by clause as raw text, a set of limitation ids, and the page window as a start
 * row and a page size.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
    /// <summary>
    /// The contract name "PageableActiveAlertObjectRequest" keeps it apart from PageableActiveAlertRequest,
    /// which the same service contract uses.
    /// </summary>
    [Serializable]
    [DataContract(Name = "PageableActiveAlertObjectRequest", Namespace = "http://schemas.valtemex.com/2008/Core")]
    public class PageableActiveAlertObjectRequest
    {
        [DataMember]
        public int AlertObjectId { get; set; }

        [DataMember]
        public string TriggeringEntityName { get; set; }

        [DataMember]
        public string OrderByClause { get; set; }

        [DataMember]
        public IEnumerable<int> LimitationIDs { get; set; }

        [DataMember]
        public int StartRow { get; set; }

        [DataMember]
        public int PageSize { get; set; }
    }
}
