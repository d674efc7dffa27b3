/*
 * Immutable result of a directory query, describing one service instance by its ids, version,
 * endpoint properties and connection descriptor. The constructor rejects a null service id,
 * logical instance id or connection descriptor with ArgumentNullException, but accepts null for
 * the version and the property dictionary, so readers of those two properties must handle null.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.ServiceDirectory.Client.Contract
{
    public class QueryResult
    {
        public QueryResult(
            string serviceId,
            string serviceLogicalInstanceId,
            Version serviceInstanceVersion,
            IReadOnlyDictionary<string, object> serviceEndpointProperties,
            IConnectionDescriptor connectionDescriptor)
        {
            // Checks run in assignment order, so when several arguments are null the exception
            // names serviceId first.
            this.ServiceId = serviceId ?? throw new ArgumentNullException(nameof(serviceId));
            this.ServiceLogicalInstanceId = serviceLogicalInstanceId ?? throw new ArgumentNullException(nameof(serviceLogicalInstanceId));
            this.ServiceInstanceVersion = serviceInstanceVersion;
            this.ServiceEndpointProperties = serviceEndpointProperties;
            this.ConnectionDescriptor = connectionDescriptor ?? throw new ArgumentNullException(nameof(connectionDescriptor));
        }

        public string ServiceId { get; }

        public string ServiceLogicalInstanceId { get; }

        public Version ServiceInstanceVersion { get; }

        public IReadOnlyDictionary<string, object> ServiceEndpointProperties { get; }

        public IConnectionDescriptor ConnectionDescriptor { get; }
    }
}
