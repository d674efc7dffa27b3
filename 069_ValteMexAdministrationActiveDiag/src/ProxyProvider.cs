/*
 * Keeps one proxy per ExecutionScenario in a dictionary. GetProxyForScenario reuses a cached proxy
 * while it reports IsValid; otherwise it disposes the old proxy, asks the factory for a new one
 * and stores it in its place. DisposeProxies, which Dispose also calls, empties the cache and
 * disposes each proxy.
 */
using System;
using System.Collections.Concurrent;
using ValteMex.Administration.ActiveDiagnosticsService.Contract;
using ValteMex.Administration.Contract.Utils;

namespace ValteMex.Administration.ActiveDiagnosticsService
{
    public sealed class ProxyProvider : IProxyProvider, IDisposable
    {
        private readonly IActiveDiagnosticsProxyFactory _proxyFactory;
        private object _proxiesLock = new object();
        private readonly ConcurrentDictionary<ExecutionScenario, ActiveDiagnosticsProxy> _proxies = 
            new ConcurrentDictionary<ExecutionScenario, ActiveDiagnosticsProxy>();

        public ProxyProvider(IActiveDiagnosticsProxyFactory proxyFactory)
        {
            Require.NotNull(proxyFactory, nameof(proxyFactory));
            _proxyFactory = proxyFactory;
        }

        public ActiveDiagnosticsProxy GetProxyForScenario(ExecutionScenario executionScenario)
        {
            // The lock turns the lookup, dispose and replace into one step, so concurrent callers
            // for the same scenario get a single new proxy instead of each creating one.
            lock (_proxiesLock)
            {
                _proxies.TryGetValue(executionScenario, out var proxy);
                if (proxy == null || !proxy.IsValid)
                {
                    proxy?.Dispose();
                    proxy = _proxyFactory.CreateProxyForScenario(executionScenario);
                    _proxies.AddOrUpdate(executionScenario, proxy, (k, v) => proxy);
                }
                
                return proxy;
            }
        }

        public void DisposeProxies()
        {
            // Keys returns a snapshot, so removing entries inside the loop does not disturb the
            // enumeration.
            foreach (var key in _proxies.Keys)
            {
                _proxies.TryRemove(key, out var proxy);
                proxy?.Dispose();
            }
        }

        public void Dispose()
        {
            DisposeProxies();
        }
    }
}
