namespace ValteMex.ApiProxyFactory
{
    /// <summary>
    /// Represents a pool of API channels
    /// </summary>
    public interface IApiChannelPool<in TServiceDescriptor>
    {
        /// <summary>
        /// A friendly display name for logs
        /// </summary>
        string FriendlyName { get; }

        /// <summary>
        /// Get or creates a channel for reuse
        /// </summary>
        ApiChannel<TApi> Acquire<TApi>(TServiceDescriptor serviceDescriptor) where TApi : class;

        /// <summary>
        /// Releases a channel to the pool
        /// </summary>
        void Release<TApi>(ApiChannel<TApi> apiChannel, ApiChannelReleaseReason reason) where TApi : class;
    }
}
