/*
 * Contract for a service directory client: register an instance's endpoints under a service id and
 * logical instance id, remove that registration, and query matching instances as QueryResult
 * objects. Changed carries no payload, so a subscriber must call QueryAsync again to learn what
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValteMex.ServiceDirectory.Client.Contract
{
    public interface IServiceDirectoryClient
    {
        Task RegisterAsync(
            string serviceId,
            string serviceLogicalInstanceId,
            Version serviceInstanceVersion,
            IEnumerable<ServiceEndpointDescriptor> serviceEndpointDescriptors);

        Task UnregisterAsync(
            string serviceId,
            string serviceLogicalInstanceId);

        Task<IEnumerable<QueryResult>> QueryAsync(
            string serviceId,
            string serviceLogicalInstanceId,
            IReadOnlyDictionary<string, object> serviceInstancePropertyFilters = null);

        event EventHandler Changed;
    }
}
