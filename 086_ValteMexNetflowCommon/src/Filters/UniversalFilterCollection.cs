/*
 * Holds the filters that make up one NetFlow view. Every added filter goes to a general list,
 * except a time-period filter, which fills a single slot, and a source filter, of which only one
 * is allowed. A collection can be built from a parsed filter ID string or from a filter sequence.
 * FilterID renders it back as semicolon-joined IDs in a fixed order: source, period, list filters,
 * then implied flow-direction and IP-version entries. Flow direction and IP version are kept as
 * ordinary list filters and default to Ingress and Both when absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValteMex.Netflow.Common.Filters
{
    public class UniversalFilterCollection : IFilterCollection
    {
        /// <summary>
        /// Never receives a source filter or a time-period filter through Add. Both are routed to
        /// their own slots.
        /// </summary>
        private List<INetflowFilter> filters;
        private ITimePeriodFilter periodFilter;
        private INetflowSourceFilter source;
        private IFiltersNameProvider filtersNameProvider;
        private IFiltersParser filtersParser;
        /// <summary>
        /// Set by the first Add call, so ViewDefinitionFilter records the first filter ever added,
        /// whatever its kind.
        /// </summary>
        private bool firstFilterAdded;

        public UniversalFilterCollection(string filtersID, IFiltersNameProvider filtersNameProvider, IFiltersParser filtersParser)
            : this(filtersNameProvider, filtersParser)
        {
            // The parsed filters go through Add one at a time, so routing and the first-filter
            // rule apply to each of them.
            Add(filtersParser.ParseFilterString(filtersID, filtersNameProvider));
        }

        public UniversalFilterCollection(IEnumerable<INetflowFilter> filters, IFiltersNameProvider filtersNameProvider, IFiltersParser filtersParser)
            : this(filtersNameProvider, filtersParser)
        {
            Add(filters);
        }

        public UniversalFilterCollection(IFiltersNameProvider filtersNameProvider, IFiltersParser filtersParser)
        {
            this.filtersNameProvider = filtersNameProvider;
            this.filtersParser = filtersParser;
            filters = new List<INetflowFilter>();
        }

        /// <summary>
        /// Matches the exact runtime type, so subclasses do not count. Only the general list is
        /// searched, not the period or source slots.
        /// </summary>
        public bool Contains(Type filterType)
        {
            foreach (INetflowFilter filter in filters)
            {
                if (filter.GetType() == filterType)
                {
                    return true;
                }
            }
            return false;
        }

        public TFilterType GetFilter<TFilterType>(bool throwExceptionIfNotFound = false)
        {
            // The period slot is checked before the list, so GetFilter<ITimePeriodFilter> finds it
            // even though it is not in the list. The source slot is not searched.
            if (this.periodFilter != null && this.periodFilter is TFilterType)
            {
                return (TFilterType)(object)PeriodFilter;
            }
            foreach (INetflowFilter f in filters)
            {
                if (f is TFilterType)
                {
                    return (TFilterType)(object)f;
                }
            }

            // Otherwise the first match in insertion order has already been returned above.
            if (throwExceptionIfNotFound)
            {
                throw new KeyNotFoundException(string.Format("Instance of filter: '{0}' is not in this collection.", typeof(TFilterType)));
            }
            return default(TFilterType);
        }

        public void Add(IEnumerable<INetflowFilter> filters)
        {
            foreach (INetflowFilter filter in filters)
            {
                Add(filter);
            }
        }

        public void Add(INetflowFilter filter)
        {
            // ViewDefinitionFilter is set before routing, so it may be a period filter or a source
            // filter.
            if (!firstFilterAdded)
            {
                ViewDefinitionFilter = filter;
                firstFilterAdded = true;
            }

            // A later period filter silently replaces an earlier one.
            if (filter is ITimePeriodFilter)
            {
                this.periodFilter = filter as ITimePeriodFilter;
                return;
            }
            if (filter is INetflowSourceFilter)
            {
                if (source == null)
                {
                    this.source = filter as INetflowSourceFilter;
                    return;
                }
                // A second source filter throws, and the message names both FilterIDs. The first
                // one is kept.
                throw new Exception(string.Format("Confliction of filters {0} and {1}. Just one source filter can be specified.", source.FilterID, filter.FilterID));
            }
            else
            {
                filters.Add(filter);
            }
        }

        public void Remove(Type filterType)
        {
            // Removes by exact type from the list only. The period and source slots are untouched.
            filters.RemoveAll(x => x.GetType() == filterType);
        }

        public void Remove(string filterPrefix)
        {
            // Removes every list filter whose Prefix equals the argument exactly.
            filters.RemoveAll(x => x.Prefix == filterPrefix);
        }

        /// <summary>
        /// Example: source S, period P, list filters A and B, no manual flow direction or IP
        /// version, and includeAlwaysFlowDirection false give "S;P;A;B;V", where V is the FilterID
        /// of an IPVersionFilter for Both.
        /// </summary>
        private string GetFilterID(Func<ITimePeriodFilter, ITimePeriodFilter> ownTimePeriodFilterProvider, bool includeAlwaysFlowDirection)
        {
            StringBuilder sb = new StringBuilder();

            AppendFilterItem(sb, this.source);
            // With no provider, a period filter must be present, or reading FilterID throws. A
            // provider receives the raw field, which may be null.
            AppendFilterID(sb, ownTimePeriodFilterProvider == null ? this.periodFilter.FilterID : ownTimePeriodFilterProvider(this.periodFilter).FilterID);
            foreach (INetflowFilter filter in filters)
            {
                AppendFilterItem(sb, filter);
            }
            // The implied flow direction is added only on request. The implied IP version is added
            // whenever none is in the list.
            if (includeAlwaysFlowDirection && !this.FlowDirectionIsSetManually)
            {
                AppendFilterItem(sb, FlowDirectionFilter.CreateFlowDirectionFilterFromEnum(FlowDirection));
            }
            if (!IPVersionIsSetManually)
            {
                AppendFilterItem(sb, new IPVersionFilter(IPVersion));
            }
            return sb.ToString();
        }

        public string FilterID
        {
            get
            {
                // Renders with the stored period and without an implied flow direction.
                return this.GetFilterID(null, false);
            }
        }

        public string FilterIdWithOwnTimePeriodFilter(Func<ITimePeriodFilter, ITimePeriodFilter> ownTimePeriodFilterProvider, bool includeAlwaysFlowDirection)
        {
            return this.GetFilterID(ownTimePeriodFilterProvider, includeAlwaysFlowDirection);
        }

        private void AppendFilterItem(StringBuilder sb, INetflowFilter filter)
        {
            if (filter == null)
            {
                return;
            }
            AppendFilterID(sb, filter.FilterID);
        }

        /// <summary>
        /// Null or empty IDs are skipped, so no empty entries or doubled separators appear.
        /// Separators go only between items.
        /// </summary>
        private void AppendFilterID(StringBuilder sb, string filterID)
        {
            if (string.IsNullOrEmpty(filterID))
            {
                return;
            }
            if (sb.Length == 0)
            {
                sb.Append(filterID);
            }
            else
            {
                sb.Append(";" + filterID);
            }
        }

        public INetflowSourceFilter NetflowSource
        {
            get { return source; }
        }

        /// <summary>
        /// The getter throws until a period filter exists. The setter accepts null.
        /// </summary>
        public ITimePeriodFilter PeriodFilter
        {
            get
            {
                if (periodFilter == null)
                {
                    throw new InvalidOperationException("Filter collection must contains PeriodFilter");
                }
                return periodFilter;
            }
            set
            {
                periodFilter = value;
                for (int i = 0; i < filters.Count; i++)
                {
                    if (filters[i] is ITimePeriodFilter)
                    {
                        filters[i] = value;
                    }
                }
            }
        }

        public IEnumerator<INetflowFilter> GetEnumerator()
        {
            return filters.GetEnumerator();
        }

        public INetflowFilter ViewDefinitionFilter { get; set; }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return filters.GetEnumerator();
        }

        /// <summary>
        /// Shares the name provider and parser. The filters are copied by rendering FilterID and
        /// parsing it back, so the clone holds whatever the parser produces from that string.
        /// </summary>
        public object Clone()
        {
            return new UniversalFilterCollection(this.filtersNameProvider, this.filtersParser) { this.filtersParser.ParseFilterString(this.FilterID, this.filtersNameProvider) };
        }

        public FlowDirectionFilter.FlowDirectionType FlowDirection
        {
            get
            {
                // Single needs exactly one FlowDirectionFilter in the list. If Add has put two
                // there, this throws InvalidOperationException.
                if (FlowDirectionIsSetManually)
                {
                    return (filters.Single(f => f is FlowDirectionFilter) as FlowDirectionFilter).Direction;
                }
                else
                {
                    // The default when no direction filter is present.
                    return FlowDirectionFilter.FlowDirectionType.Ingress;
                }
            }
            set
            {
                if (FlowDirectionIsSetManually)
                {
                    // Removes the existing filter before adding, so this setter leaves exactly
                    // one.
                    filters.Remove(filters.Single(f => f is FlowDirectionFilter));
                }
                if (value == FlowDirectionFilter.FlowDirectionType.Both)
                {
                    // Example: Egress becomes "FD:Egress". Both uses the literal "FD:Both".
                    Add(new FlowDirectionFilter("FD:Both"));
                }
                else
                {
                    Add(new FlowDirectionFilter(string.Format("FD:{0}", value)));
                }
            }
        }

        public IPVersionFilter.Type IPVersion
        {
            get
            {
                if (IPVersionIsSetManually)
                {
                    return (filters.Single(f => f is IPVersionFilter) as IPVersionFilter).IPVersion;
                }
                // The default when no IP-version filter is present.
                return IPVersionFilter.Type.Both;
            }
            set
            {
                if (IPVersionIsSetManually)
                {
                    filters.Remove(filters.Single(f => f is IPVersionFilter));
                }
                // An explicit filter is added even for Both. After that, IPVersionIsSetManually is
                // true and GetFilterID renders this filter from the list instead of appending an
                // implied one.
                Add(new IPVersionFilter(value));
            }
        }

        /// <summary>
        /// "Manual" only means that a matching filter is in the list, including one put there by
        /// Add or a parsed string.
        /// </summary>
        public bool FlowDirectionIsSetManually { get { return filters.Any(f => f is FlowDirectionFilter); } }
        public bool IPVersionIsSetManually { get { return filters.Any(f => f is IPVersionFilter); } }

        /// <summary>
        /// Both values come from FlowDirection, so they reflect the Ingress default when no
        /// direction filter is present.
        /// </summary>
        public bool Ingress { get { return FlowDirectionTypeHelper.Contains(FlowDirection, FlowDirectionFilter.FlowDirectionType.Ingress); } }
        public bool Egress { get { return FlowDirectionTypeHelper.Contains(FlowDirection, FlowDirectionFilter.FlowDirectionType.Egress); } }

        /// <summary>
        /// If both arguments are false, the flow direction is left unchanged.
        /// </summary>
        public void SetFlowDirection(bool ingress, bool egress)
        {
            if (ingress && egress)
            {
                this.FlowDirection = FlowDirectionFilter.FlowDirectionType.Both;
            }
            else if (ingress)
            {
                this.FlowDirection = FlowDirectionFilter.FlowDirectionType.Ingress;
            }
            else if (egress)
            {
                this.FlowDirection = FlowDirectionFilter.FlowDirectionType.Egress;
            }
        }

        /// <summary>
        /// ipv4 takes priority: (true, true) gives IPv4, and (false, false) gives Both. This method
        /// is not part of IFilterCollection.
        /// </summary>
        public void SetIPVersion(bool ipv4, bool ipv6)
        {
            if (ipv4)
            {
                IPVersion = IPVersionFilter.Type.IPv4;
            }
            else if (ipv6)
            {
                IPVersion = IPVersionFilter.Type.IPv6;
            }
            else IPVersion = IPVersionFilter.Type.Both;
        }
    }
}
