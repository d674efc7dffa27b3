/*
 * Public description of a directory lookup. It holds the required service ID, an optional logical
 * instance ID, property filters, the engine identity, retry timing, a resolver for ambiguous
 * results and hooks that decorate WCF channel factories and channels. The retry timings start from
 * ServiceProxySettings values copied when the query is constructed. The filter dictionary is
 * created only when the public property is first read, and the internal accessor exposes the raw
 * field. FormatLogMessage renders the query as one line for logging.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Text;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.ServiceDirectory
{
    public sealed class ServiceDirectoryQuery
    {
        public TimeSpan ConnectionRetryTimeout { get; set; } =
            ServiceProxySettings.Instance.DefaultConnectionRetryTimeout;

        public TimeSpan ConnectionRetryAttemptDelay { get; set; } =
            ServiceProxySettings.Instance.DefaultConnectionRetryAttemptDelay;

        public ServiceDirectoryQuery(string serviceId)
        {
            // Null, empty and whitespace-only IDs are all rejected.
            if (string.IsNullOrWhiteSpace(serviceId))
                throw new ArgumentOutOfRangeException(nameof(serviceId), "Service ID is missing.");

            ServiceId = serviceId;
        }

        public string ServiceId { get; }

        public string ServiceLogicalInstanceId { get; set; }

        public int EngineIdentity { get; set; }

        private Dictionary<string, object> serviceInstancePropertyFilters;

        public IDictionary<string, object> ServiceInstancePropertyFilters =>
            serviceInstancePropertyFilters ?? (serviceInstancePropertyFilters = new Dictionary<string, object>());

        /// <summary>
        /// Null until ServiceInstancePropertyFilters has been read at least once.
        /// </summary>
        internal Dictionary<string, object> ServiceInstancePropertyFiltersInternal => serviceInstancePropertyFilters;

        public Func<IEnumerable<QueryResult>, QueryResult> AmbiguousResultsResolver { get; set; }

        public Action<ChannelFactory, QueryResult, ServiceEndpoint> WcfChannelFactoryDecorator { get; set; }

        public Action<IClientChannel, QueryResult> WcfChannelDecorator { get; set; }

        public string FormatLogMessage()
        {
            string filtersStr = null;
            // Reading Count goes through the public property, so logging a query also creates its
            // empty filter dictionary.
            if (ServiceInstancePropertyFilters.Count != 0)
            {
                var filtersBuilder = new StringBuilder();
                foreach (var filter in ServiceInstancePropertyFilters)
                {
                    filtersBuilder.AppendFormat(", {0}-{1}", filter.Key, filter.Value);
                }

                // Each entry is written with a leading ", ", so the first two characters are
                // dropped; filters a=1 and b=2 give "a-1, b-2".
                filtersStr = filtersBuilder.ToString().Substring(2);
            }

            // A null logical instance ID and an empty filter set are both shown as <EMPTY>.
            return "ServiceId: " + ServiceId + ", ServiceLogicalInstanceId: " + (ServiceLogicalInstanceId ?? "<EMPTY>") +
                   ", ServiceInstancePropertyFilters: " + (filtersStr ?? "<EMPTY>");
        }
    }
}
