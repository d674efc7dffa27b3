/*
 * Routes channel acquisition and release for one API type across per-endpoint pools. Acquire turns
 * a service descriptor into an endpoint descriptor, finds or lazily creates that endpoint's pool
 * through the protocol support registered for its connection type, takes a channel from it and
 * records which pool issued it. Release looks that record up to return the channel to the issuing
 * pool, so a channel must be released through the same instance that acquired it. Dispose disposes
 * every stored endpoint pool and clears both maps.
 */
using ValteMex.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ValteMex.ApiProxyFactory
{
    internal class RootPoolInternal<TApi, TServiceDescriptor> : IDisposable where TApi : class
    {
        private static readonly Log Log = new Log($"RootPoolInternal<{typeof(TApi).Name}>");
        private static readonly string FriendlyName = $"RootPoolInternal<{typeof(TApi).Name}>";

        private readonly IEndpointDescriptorProvider<TServiceDescriptor> _endpointDescriptorProvider;
        private readonly ConcurrentDictionary<string, IProtocolSupport> _protocolSupportMap;
        /// <summary>
        /// Endpoint descriptors are matched with EndpointDescriptorEqualityComparer, so descriptors
        /// it treats as equal share one pool.
        /// </summary>
        private readonly ConcurrentDictionary<IEndpointDescriptor, IServiceEndpointApiChannelPool<TApi>>
            _connectionInfoToPoolsMap = new ConcurrentDictionary<IEndpointDescriptor, IServiceEndpointApiChannelPool<TApi>>(new EndpointDescriptorEqualityComparer());
        /// <summary>
        /// Records the issuing pool for each channel that has been acquired and not yet released.
        /// </summary>
        private readonly ConcurrentDictionary<ApiChannel<TApi>, IServiceEndpointApiChannelPool<TApi>>
            _serviceToPoolMap = new ConcurrentDictionary<ApiChannel<TApi>, IServiceEndpointApiChannelPool<TApi>>();

        public RootPoolInternal(IEndpointDescriptorProvider<TServiceDescriptor> endpointDescriptorProvider,
            ConcurrentDictionary<string, IProtocolSupport> protocolSupportMap)
        {
            _endpointDescriptorProvider = endpointDescriptorProvider ??
                                          throw new ArgumentNullException(nameof(endpointDescriptorProvider));
            _protocolSupportMap =
                protocolSupportMap ?? throw new ArgumentNullException(nameof(protocolSupportMap));
        }

        public ApiChannel<TApi> Acquire(TServiceDescriptor serviceDescriptor)
        {
            if (serviceDescriptor == null) throw new ArgumentNullException(nameof(serviceDescriptor));

            if (Log.IsTraceEnabled)
            {
                Log.Trace($"Acquiring an API channel from a pool '{FriendlyName}'.");
            }

            // Blocks on the provider's task, so a faulted task surfaces here as an
            // AggregateException.
            var endpointDescriptor = _endpointDescriptorProvider.GetEndpointDescriptorAsync(serviceDescriptor).Result;

            IServiceEndpointApiChannelPool<TApi> newlyCreatedPool = null;
            IServiceEndpointApiChannelPool<TApi> pool;
            try
            {
                // GetOrAdd may run this factory on several racing threads for one descriptor but
                // stores only one result; newlyCreatedPool keeps whichever pool this thread built.
                pool = _connectionInfoToPoolsMap.GetOrAdd(endpointDescriptor,
                    c =>
                    {
                        if (!_protocolSupportMap.TryGetValue(endpointDescriptor.ConnectionType, out var protocol))
                        {
                            throw new NotSupportedException($"Protocol was not found for connection type '{endpointDescriptor.ConnectionType}'.");
                        }
                        newlyCreatedPool = protocol.CreateServiceChannelPool<TApi>(endpointDescriptor);
                        return newlyCreatedPool;
                    });

                // A pool built by this thread that lost the race is not in the map, so it is
                // disposed here; when the factory did not run, newlyCreatedPool is null.
                if (!ReferenceEquals(pool, newlyCreatedPool))
                {
                    newlyCreatedPool?.Dispose();
                }
            }
            catch
            {
                // For an unknown connection type the exception is thrown before any pool exists,
                // leaving nothing to dispose.
                newlyCreatedPool?.Dispose();
                throw;
            }

            if (Log.IsTraceEnabled)
            {
                Log.Trace($"Acquiring an API channel from a pool '{pool.FriendlyName}'.");
            }

            var api = pool.Acquire();

            // TryAdd keeps an existing entry if an equal channel key is already recorded.
            _serviceToPoolMap.TryAdd(api, pool);

            return api;
        }

        public void Release(ApiChannel<TApi> apiChannel, ApiChannelReleaseReason reason)
        {
            if (Log.IsTraceEnabled)
            {
                Log.TraceFormat($"Releasing an API channel to a pool '{FriendlyName}'.");
            }

            // A second release of the same channel, or one acquired elsewhere, finds no entry and
            // only logs a warning.
            if (_serviceToPoolMap.TryRemove(apiChannel, out var pool))
            {
                if (Log.IsTraceEnabled)
                {
                    Log.TraceFormat($"Releasing an API channel to a pool '{pool.FriendlyName}'.");
                }

                pool.Release(apiChannel, reason);
            }
            else
            {
                Log.Warn("No pool for '" + typeof(TApi).Name + "' proxy was found");
            }
        }

        public void Dispose()
        {
            foreach (var pool in _connectionInfoToPoolsMap)
            {
                pool.Value.Dispose();
            }
            _connectionInfoToPoolsMap.Clear();
            _serviceToPoolMap?.Clear();
        }
    }
}
