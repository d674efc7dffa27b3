/*
 * Contract for an ordered set of NetFlow filters that also tracks one time-period filter, one
 * source filter, the flow direction and the IP version. It can render itself as a filter ID
 * string, optionally with a substitute time period, and it can be enumerated and cloned.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Netflow.Common.Filters
{
    public interface IFilterCollection : IEnumerable<INetflowFilter>, ICloneable
    {
        string FilterID { get; }
        string FilterIdWithOwnTimePeriodFilter(Func<ITimePeriodFilter, ITimePeriodFilter> ownTimePeriodFilterProvider, bool includeAlwaysFlowDirection);

        INetflowSourceFilter NetflowSource { get; }
        ITimePeriodFilter PeriodFilter { get; set; }

        bool Ingress { get; }
        bool Egress { get; }
        void SetFlowDirection(bool ingress, bool egress);

        void Add(INetflowFilter filter);
        void Remove(Type filterType);
        void Remove(string filterPrefix);

        IEnumerator<INetflowFilter> GetEnumerator();
        INetflowFilter ViewDefinitionFilter { get; set; }

        FlowDirectionFilter.FlowDirectionType FlowDirection { get; set; }
        IPVersionFilter.Type IPVersion { get; set; }
        bool FlowDirectionIsSetManually { get; }
        bool IPVersionIsSetManually { get; }

        bool Contains(Type filterType);

        /// <summary>
        /// Returns default(TFilterType) when nothing matches, unless throwExceptionIfNotFound is
        /// true.
        /// </summary>
        TFilterType GetFilter<TFilterType>(bool throwExceptionIfNotFound = false);
    }
}
