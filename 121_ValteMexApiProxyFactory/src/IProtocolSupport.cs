namespace ValteMex.ApiProxyFactory
{
    /// <summary>
    /// Provides protocol support for given type
    /// </summary>
    public interface IProtocolSupport
    {
        /// <summary>
        /// Gets the type of the connection
        /// </summary>
        string ConnectionType { get; }

        /// <summary>
        /// Creates a service endpoint API pool for given type
        /// </summary>
        IServiceEndpointApiChannelPool<TApi> CreateServiceChannelPool<TApi>(IEndpointDescriptor endpointDescriptor) where TApi : class;
    }
}
