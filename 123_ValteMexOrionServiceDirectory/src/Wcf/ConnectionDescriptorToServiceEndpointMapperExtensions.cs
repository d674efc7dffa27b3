/*
 * Finds an endpoint by name in a service description and maps it to a connection descriptor with
 * the given mapper. Each of the three arguments is null-checked before the lookup.
 */
using System;
using System.Linq;
using System.ServiceModel.Description;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.ServiceDirectory.Wcf
{
    public static class ConnectionDescriptorToServiceEndpointMapperExtensions
    {
        public static IConnectionDescriptor Map(this IConnectionDescriptorToServiceEndpointMapper mapper,
            string endpointName, ServiceDescription serviceDescription)
        {
            if (mapper == null) throw new ArgumentNullException(nameof(mapper));
            if (endpointName == null) throw new ArgumentNullException(nameof(endpointName));
            if (serviceDescription == null) throw new ArgumentNullException(nameof(serviceDescription));

            // String.Equals compares ordinally and case-sensitively, so "Tcp" does not match
            // "tcp"; if names repeat, the first match wins.
            var serviceEndpoint =
                serviceDescription.Endpoints.FirstOrDefault(e => endpointName.Equals(e.Name));
            // A missing name throws instead of returning null, and the message includes the
            // service name.
            if (serviceEndpoint == null)
                throw new InvalidOperationException(
                    "Endpoint with a name '" + endpointName + "' not found in a service '" +
                    serviceDescription.Name + "'.");

            return mapper.Map(serviceEndpoint, serviceDescription);
        }
    }
}
