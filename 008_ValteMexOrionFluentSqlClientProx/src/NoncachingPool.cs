namespace ValteMex.Orion.FluentSqlClientProxy
{
    using System;
    using ValteMex.ApiProxyFactory;

    /// <summary>
    /// This class should be used in combination with <see cref="ApiProxyFactory{TServiceDescriptor}"/>.
    /// It does not provide pooling nor caching of clients. Any request to the client is a brand new client.
    /// New client is passed via <see cref="Func{T}"/>.
    /// </summary>
    class NoncachingPool<T> : IApiChannelPool<Func<T>>
    {
        public string FriendlyName { get; private set; }

        public NoncachingPool(string friendlyName)
        {
            FriendlyName = friendlyName;
        }

        /// <summary>
        /// serviceDescriptor is the factory itself, so each Acquire calls it and builds a brand new
        /// client.
        /// </summary>
        public ApiChannel<TApi> Acquire<TApi>(Func<T> serviceDescriptor) where TApi : class
        {
            // The cast through object below is valid only when TApi and T are the same type, so
            // other types are refused here.
            if (typeof(TApi) != typeof(T))
            {
                throw new InvalidOperationException("Types 'TApi' and 'T' has to be same.");
            }

            // Every channel gets TransientSqlExceptionDetectionStrategy, which decides which SQL
            // errors are retried.
            return new ApiChannel<TApi>((TApi)(object)serviceDescriptor(), new TransientSqlExceptionDetectionStrategy());
        }

        public void Release<TApi>(ApiChannel<TApi> apiChannel, ApiChannelReleaseReason reason) where TApi : class
        {
            // Disposes on every release reason, since a client built for one acquire is never used
            // again.
            DisposeApi(apiChannel.Api as IDisposable);
        }

        private void DisposeApi(IDisposable api)
        {
            if (api != null)
            {
                api.Dispose();
            }
        }
    }
}
