using System;

namespace ValteMex.ApiProxyFactory
{
    /// <summary>
    /// Service endpoint based API channel pool
    /// </summary>
    /// <typeparam name="TApi">API type</typeparam>
    public interface IServiceEndpointApiChannelPool<TApi> : IDisposable
    {
        /// <summary>
        /// Friendly display name for logs
        /// </summary>
        string FriendlyName { get; }

        /// <summary>
        /// Designed to get or create an API channel from the pool.
        /// </summary>
        /// <remarks>
        /// When the created channel is idle for some time, it would be removed from the pool. Multi-threaded access safe.
        /// </remarks>
        ApiChannel<TApi> Acquire();

        /// <summary>
        /// Returns an API channel to the pool to be used by other threads. Multi-threaded access safe.
        /// </summary>
        void Release(ApiChannel<TApi> apiChannel, ApiChannelReleaseReason reason);
    }
}
