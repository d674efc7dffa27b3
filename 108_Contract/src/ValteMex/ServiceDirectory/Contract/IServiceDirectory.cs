/*
 * WCF service contract through which a service instance registers its version and endpoint
 * descriptors under a service id and logical instance id, then unregisters.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ValteMex.ServiceDirectory.Contract
{
    [ServiceContract]
    public interface IServiceDirectory
    {
        [OperationContract]
        Task RegisterAsync(
            string serviceId,
            string serviceLogicalInstanceId,
            Version serviceInstanceVersion,
            List<ServiceEndpointDescriptor> serviceEndpointDescriptors);

        /// <summary>
        /// Takes only the two ids given at registration, without version or endpoints.
        /// </summary>
        [OperationContract]
        Task UnregisterAsync(
            string serviceId,
            string serviceLogicalInstanceId);
    }
}
