using Microsoft.Practices.TransientFaultHandling;

namespace ValteMex.ApiProxyFactory
{
    /// <summary>
    /// Simple factory to create proxy object
    /// </summary>
    /// <typeparam name="TServiceDescriptor">Service descriptor (e.g. (hostname,userName,password) tuple)</typeparam>
    public interface IApiProxyFactory<in TServiceDescriptor>
    {
        /// <summary>
        /// Creates a new scoped proxy.
        /// </summary>
        IApiProxy<TApi> Create<TApi>(TServiceDescriptor serviceDescriptor, RetryStrategy retryStrategy) where TApi : class;
    }
}
