/*
 * Holds the criteria for a service directory lookup: a required service ID, optional logical
 * instance ID and instance property filters, a resolver for ambiguous results, and optional retry
 * timing. FormatLogMessage renders only the ID, instance ID and filters as one log line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.ApiProxyFactory.ServiceDirectory.Contract
{
    public class ServiceDirectoryQuery
    {
        public ServiceDirectoryQuery(string serviceId)
        {
            // Null, empty or whitespace-only IDs are rejected, so ServiceId is always a non-blank
            // string once constructed.
            if (string.IsNullOrWhiteSpace(serviceId))
            {
                throw new ArgumentOutOfRangeException(nameof(serviceId), "Service ID is missing.");
            }

            this.ServiceId = serviceId;
        }

        public string ServiceId { get; }

        public string ServiceLogicalInstanceId { get; set; }

        public Func<IEnumerable<QueryResult>, QueryResult> AmbiguousResultsResolver { get; set; }

        /// <summary>
        /// The property cannot be reassigned, but callers add filters to the dictionary after
        /// construction.
        /// </summary>
        public Dictionary<string, object> ServiceInstancePropertyFilters { get; } = new Dictionary<string, object>();

        public TimeSpan? ConnectionRetryTimeout { get; set; }

        public TimeSpan? ConnectionRetryAttemptDelay { get; set; }

        public string FormatLogMessage()
        {
            string serviceInstancePropertyFiltersMessage = null;
            if (this.ServiceInstancePropertyFilters.Count > 0)
            {
                StringBuilder propertyListBuilder = new StringBuilder();
                foreach (var property in this.ServiceInstancePropertyFilters)
                {
                    propertyListBuilder.AppendFormat(", {0}-{1}", property.Key, property.Value);
                }

                // Each entry is written with a leading ", ", so dropping the first two characters
                // removes the extra separator; for example, filters a=1 and b=2 give "a-1, b-2".
                serviceInstancePropertyFiltersMessage = propertyListBuilder.ToString().Substring(2);
            }

            // An unset logical instance ID or an empty filter set appears as <EMPTY>.
            return $"ServiceId: {this.ServiceId}, " +
                   $"ServiceLogicalInstanceId: {(this.ServiceLogicalInstanceId ?? "<EMPTY>")}, " +
                   $"ServiceInstancePropertyFilters: {(serviceInstancePropertyFiltersMessage ?? "<EMPTY>")}";
        }
    }
}
