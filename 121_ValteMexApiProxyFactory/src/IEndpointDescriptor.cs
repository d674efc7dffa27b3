using System;

namespace ValteMex.ApiProxyFactory
{
    /// <summary>
    /// Endpoint descriptor
    /// </summary>
    /// <remarks>
    /// This is used to pool API channel and it is created by <see cref="IEndpointDescriptorProvider{TServiceDescriptor}"/>
    /// from the service descriptor.
    /// </remarks>
    public interface IEndpointDescriptor : IEquatable<IEndpointDescriptor>
    {
        /// <summary>
        /// Gets the type of the connection (could be WCF, SWIS, WCF+NetTcp, web api, etc.)
        /// </summary>
        string ConnectionType { get; }
    }
}
