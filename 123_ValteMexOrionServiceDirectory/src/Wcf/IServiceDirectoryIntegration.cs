/*
 * Supplies directory registration data for a WCF service: a logical instance id, an optional
 * version, and endpoint descriptors built from its service description.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Description;
using ValteMex.ServiceDirectory.Client.Contract;

namespace ValteMex.Orion.ServiceDirectory.Wcf
{
    public interface IServiceDirectoryIntegration
    {
        String ServiceLogicalInstanceId { get; }

        Version ServiceInstanceVersion { get; }

        IEnumerable<ServiceEndpointDescriptor> GetServiceEndpointDescriptors(ServiceDescription serviceDescription);
    }
}
