using System;
using System.Linq;
using System.ServiceModel.Description;

namespace ValteMex.ApiProxyFactory.ProtocolSupport.Wcf
{
    public static class ConnectionDescriptorToServiceEndpointMapperExtensions
    {
        /// <summary>
        /// Maps a service endpoint found in a service description to a connection descriptor.
        /// </summary>
        /// <param name="mapper">Mapper to use.</param>
        /// <param name="endpointName">Name of an endpoint to map.</param>
        /// <param name="serviceDescription">Service description containing the endpoint.</param>
        /// <returns>Connection descriptor matching the service endpoint.</returns>
        public static IEndpointDescriptor Map(this IWcfConnectionDescriptorToServiceEndpointMapper mapper, string endpointName, ServiceDescription serviceDescription)
        {
            if (mapper == null)
            {
                throw new ArgumentNullException(nameof(mapper));
            }

            if (endpointName == null)
            {
                throw new ArgumentNullException(nameof(endpointName));
            }

            if (serviceDescription == null)
            {
                throw new ArgumentNullException(nameof(serviceDescription));
            }

            // Endpoint names are compared ordinally and case-sensitively, and the first match wins
            // if several endpoints share a name.
            var serviceEndpoint = serviceDescription.Endpoints.FirstOrDefault(e => endpointName.Equals(e.Name));
            if (serviceEndpoint == null)
            {
                // An unknown name fails here instead of returning null, so the mapper overload
                // never sees a missing endpoint.
                throw new InvalidOperationException($"Endpoint with a name '{endpointName}' not found in a service '{serviceDescription.Name}'.");
            }

            return mapper.Map(serviceEndpoint, serviceDescription);
        }
    }
}
