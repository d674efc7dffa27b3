/*
 * Serializable request that carries the filtering, searching, ordering, paging and time window
 * settings for a query of active alerts. Each property is a DataContract member in the given
 * namespace, so renaming one changes the wire contract.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ValteMex.Orion.Core.Common.Models.Alerts
{
  [DataContract(Name = "PageableActiveAlertRequest", Namespace = "http://schemas.valtemex.com/2008/Core")]
  [Serializable]
  public class PageableActiveAlertRequest
  {
    [DataMember]
    public string FilterStatement { get; set; }

    [DataMember]
    public string FilterByPropertyName { get; set; }

    [DataMember]
    public string FilterByPropertyType { get; set; }

    [DataMember]
    public string FilterByPropertyValue { get; set; }

    [DataMember]
    public bool IncludeNotTriggered { get; set; }

    [DataMember]
    public string SearchValue { get; set; }

    [DataMember]
    public string OrderByClause { get; set; }

    /// <summary>
    /// Extra filters that are combined using SecondaryFilterOperator.
    /// </summary>
    [DataMember]
    public IEnumerable<ActiveAlertFilter> SecondaryFilters { get; set; }

    [DataMember]
    [System.ComponentModel.DefaultValue(FilterOperator.And)]
    public FilterOperator SecondaryFilterOperator { get; set; }

    [DataMember]
    public bool LoadTriggeringObjectEntityUriForLegacyAlerts { get; set; }

    [DataMember]
    public IEnumerable<int> LimitationIDs { get; set; }

    [DataMember]
    public int StartRow { get; set; }

    [DataMember]
    public int PageSize { get; set; }

    [DataMember]
    public DateTime StartTime { get; set; }

    [DataMember]
    public DateTime EndTime { get; set; }

    [DataMember]
    [System.ComponentModel.DefaultValue(false)]
    public bool FederationEnabled { get; set; }
  }
}
