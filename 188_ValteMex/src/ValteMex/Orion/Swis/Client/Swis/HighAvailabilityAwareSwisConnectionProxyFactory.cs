/*
 * Hands out SWIS connection proxies that follow a target host which can change over time,
 * replacing the per-host proxy factory when the host changes. Each connection request goes through
 * a current context that pairs one per-host factory with its hostname. That context is reused
 * until an EndpointNotFoundException, raised while creating or using one of its connections, sets
 * its flag. The next request then re-reads the hostname and swaps in a new context if the hostname
 * differs. One lock guards the current context and the disposed flag, and Dispose swaps in null so
 * later requests throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using System.Xml.Linq;
using ValteMex.InformationService.Contract2;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Swis;

namespace ValteMex.Orion.Swis.Client.Swis
{
    /// <summary>
    /// Both public CreateConnection overloads funnel through WrapConnectionProxy, so the hostname
    /// check happens once per connection created, not once per query on a connection.
    /// </summary>
    internal class HighAvailabilityAwareSwisConnectionProxyFactory : ISwisConnectionProxyFactory, IDisposable
    {
        /// <summary>
        /// Runs outside the lock. On the first lookup an exception propagates to the caller; on
        /// later lookups it is logged and swallowed.
        /// </summary>
        private readonly Func<string> _getTargetHostname;
        /// <summary>
        /// Invoked inside the lock with the new hostname; the factory it returns is owned by the
        /// context and disposed along with it.
        /// </summary>
        private readonly Func<string, ISwisConnectionProxyFactory> _createSwisConnectionProxyFactoryForHost;
        private readonly object _proxyFactoryContextSyncRoot = new object();
        /// <summary>
        /// Null before the first connection is created and again after Dispose.
        /// </summary>
        private SwisConnectionFactoryContext _proxyFactoryContext;
        /// <summary>
        /// Set only by the delegate Dispose passes to SwitchContextIfNeeded, so it is written and
        /// read under the same lock.
        /// </summary>
        private bool _isDisposed;

        public HighAvailabilityAwareSwisConnectionProxyFactory(
            Func<string> targetHostname,
            Func<string, ISwisConnectionProxyFactory> createSwisConnectionProxyFactoryForHost)
        {
            _getTargetHostname = targetHostname ?? throw new ArgumentNullException(nameof(targetHostname));
            _createSwisConnectionProxyFactoryForHost = createSwisConnectionProxyFactoryForHost
                ?? throw new ArgumentNullException(nameof(createSwisConnectionProxyFactoryForHost));
        }

        public SwisConnectionProxy CreateConnection()
        {
            return WrapConnectionProxy(proxy => proxy.CreateConnection());
        }

        public SwisConnectionProxy CreateConnection(string userName)
        {
            return WrapConnectionProxy(proxy => proxy.CreateConnection(userName));
        }

        private SwisConnectionProxy WrapConnectionProxy(
            Func<ISwisConnectionProxyFactory, SwisConnectionProxy> createBaseProxy)
        {
            return RecycleProxyFactoryIfHostnameChangedNeeded()
                .CreateConnection(createBaseProxy);
        }

        private SwisConnectionFactoryContext RecycleProxyFactoryIfHostnameChangedNeeded()
        {
            SwisConnectionFactoryContext context;

            // Only the disposal check and the read of the current context are locked, so the
            // hostname getter runs without holding other callers.
            lock (_proxyFactoryContextSyncRoot)
            {
                if (_isDisposed)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }

                context = _proxyFactoryContext;
            }

            // With no context the expression is null rather than false, so the first call falls
            // through to the lookup. A context fresh from SwitchContextIfNeeded has the flag false
            // and is returned as is.
            if (context?.CheckForHostnameChange == false)
            {
                return context;
            }

            string targetHostname;
            if (context == null)
            {
                // surface any error in the initial getter so that the initial failure is immediately visible
                targetHostname = _getTargetHostname();
            }
            else if (!TryGetTargetHostname(out targetHostname))
            {
                // On getter failure the current context is kept; its flag stays true, so the next
                // request tries the lookup again.
                return context;
            }

            // Applies to the first lookup and to later ones alike, so no context is ever built for
            // a blank hostname.
            if (string.IsNullOrWhiteSpace(targetHostname))
            {
                throw new InvalidOperationException("Target hostname cannot be null or empty or whitespace string");
            }


            // Two threads may both get here; the second sees the matching hostname under the lock
            // and reuses the context the first one built. For example, with current host "a"
            // flagged, a getter result of "A" keeps the context and clears the flag, while "b"
            // builds a factory for "b" and disposes the old one.
            context = SwitchContextIfNeeded(targetHostname,
                x => new SwisConnectionFactoryContext(_createSwisConnectionProxyFactoryForHost(x), x));

            return context;
        }
        private bool TryGetTargetHostname(out string targetHostname)
        {
            try
            {
                targetHostname = _getTargetHostname();
                return true;
            }
            catch (Exception ex)
            {
                Log.Error("Failed to retrieve target hostname", ex);
                targetHostname = string.Empty;
                return false;
            }
        }

        public void Dispose()
        {
            // Every stored hostname passed the non-blank check, so the empty string never matches.
            // The delegate therefore always runs: it marks the instance disposed and returns null,
            // and the outgoing context is disposed.
            SwitchContextIfNeeded(string.Empty, _ =>
            {
                _isDisposed = true;
                return null;
            });
        }

        private SwisConnectionFactoryContext SwitchContextIfNeeded(string newTargetHostname, Func<string, SwisConnectionFactoryContext> newContextFactory)
        {
            lock (_proxyFactoryContextSyncRoot)
            {
                // Hostnames are compared ordinally and without regard to case.
                if (StringComparer.OrdinalIgnoreCase.Equals(_proxyFactoryContext?.FactoryHostname, newTargetHostname))
                {
                    Log.DebugFormat("Keeping connection host: {0}", newTargetHostname);
                    // Clearing the flag lets later requests skip the hostname lookup until another
                    // endpoint failure sets it again.
                    _proxyFactoryContext.CheckForHostnameChange = false;
                    return _proxyFactoryContext;
                }

                // Disposes the outgoing context after the swap; on the first call it is null and
                // using skips disposal. If newContextFactory throws, the old context stays current
                // and undisposed.
                Log.InfoFormat("Setting connection host to: {0}", newTargetHostname);
                var newContextInstance = newContextFactory(newTargetHostname);
                using(_proxyFactoryContext)
                {
                    _proxyFactoryContext = newContextInstance;
                    return newContextInstance;
                }
            }
        }

        /// <summary>
        /// Shared by every wrapper created from it, so an endpoint failure on any of its
        /// connections flags the whole context.
        /// </summary>
        internal class SwisConnectionFactoryContext : IDisposable
        {
            public bool CheckForHostnameChange { get; set; }
            private ISwisConnectionProxyFactory Factory { get; set; }
            public string FactoryHostname { get; }

            public SwisConnectionFactoryContext(
                ISwisConnectionProxyFactory factory,
                string factoryHostname)
            {
                Factory = factory;
                FactoryHostname = factoryHostname;
            }

            public void Dispose()
            {
                // The using statement disposes the factory, skipping it if it is null, and the
                // reference is dropped.
                using (Factory)
                {
                    Factory = null;
                }
            }

            public void SetCheckForHostnameChangeOnException(EndpointNotFoundException ex)
            {
                Log.Debug($"Failed to connect to target, will check for hostname change before next invocation", ex);
                CheckForHostnameChange = true;
            }

            /// <summary>
            /// Only EndpointNotFoundException sets the flag; other exceptions pass through
            /// untouched. The bare throw keeps the original stack trace.
            /// </summary>
            public SwisConnectionProxy CreateConnection(Func<ISwisConnectionProxyFactory, SwisConnectionProxy> createBaseProxy)
            {
                try
                {
                    return new SwisConnectionProxyWrapper(createBaseProxy(Factory), this);
                }
                catch (EndpointNotFoundException ex)
                {
                    SetCheckForHostnameChangeOnException(ex);
                    throw;
                }
            }
        }

        /// <summary>
        /// Forwards each SWIS operation to the inner proxy. If its context has since been replaced,
        /// a failure still flags that old context, which no longer affects which host new
        /// connections use.
        /// </summary>
        internal class SwisConnectionProxyWrapper : SwisConnectionProxy
        {
            private readonly SwisConnectionProxy _proxy;
            internal readonly SwisConnectionFactoryContext Context;

            public SwisConnectionProxyWrapper(SwisConnectionProxy proxy, SwisConnectionFactoryContext parent)
            {
                _proxy = proxy ?? throw new ArgumentNullException(nameof(proxy));
                Context = parent ?? throw new ArgumentNullException(nameof(parent));
            }

            /// <summary>
            /// All forwarded calls pass through here, so endpoint failures during queries, CRUD and
            /// invoke calls are handled in one place.
            /// </summary>
            private TResult Wrap<TResult>(Func<SwisConnectionProxy, TResult> callFunc)
            {
                if (callFunc == null)
                {
                    throw new ArgumentNullException(nameof(callFunc));
                }

                try
                {
                    return callFunc(_proxy);
                }
                catch (EndpointNotFoundException ex)
                {
                    Context.SetCheckForHostnameChangeOnException(ex);
                    throw;
                }
            }

            /// <summary>
            /// Adapts void operations to the generic Wrap by returning null, so they get the same
            /// exception handling.
            /// </summary>
            private void Wrap(Action<SwisConnectionProxy> callFunc)
            {
                Wrap<object>(x =>
                {
                    callFunc(x);
                    return null;
                });
            }

            public override DataTable Query(string query)
            {
                return Wrap(x => x.Query(query));
            }

            public override DataTable Query(string query, IDictionary<string, object> parameters)
            {
                return Wrap(x => x.Query(query, parameters));
            }

            public override DataTable Query(string query, bool useSeparateExecutionContext)
            {
                return Wrap(x => x.Query(query, useSeparateExecutionContext));
            }

            public override DataTable Query(string query, IDictionary<string, object> parameters, bool useSeparateExecutionContext)
            {
                return Wrap(x => x.Query(query, parameters, useSeparateExecutionContext));
            }

            public override string Create(string entityType, IDictionary<string, object> properties)
            {
                return Wrap(x => x.Create(entityType, properties));
            }

            public override IDictionary<string, object> Read(string uri)
            {
                return Wrap(x => x.Read(uri));
            }

            public override void Update(string uri, IDictionary<string, object> propertiesToUpdate)
            {
                Wrap(x => x.Update(uri, propertiesToUpdate));
            }

            public override void BulkUpdate(string[] uris, IDictionary<string, object> propertiesToUpdate)
            {
                Wrap(x => x.BulkUpdate(uris, propertiesToUpdate));
            }

            public override void Delete(string uri)
            {
                Wrap(x => x.Delete(uri));
            }

            public override void BulkDelete(string[] uris)
            {
                Wrap(x => x.BulkDelete(uris));
            }

            public override Message Query(QueryXmlRequest query)
            {
                return Wrap(x => x.Query(query));
            }

            public override XmlElement Invoke(string entity, string verb, params XmlElement[] parameters)
            {
                return Wrap(x => x.Invoke(entity, verb, parameters));
            }

            public override XElement QueryXml(string query, IDictionary<string, object> parameters, bool hierarchical = true)
            {
                return Wrap(x => x.QueryXml(query, parameters, hierarchical));
            }

            public override T Invoke<T>(string entityName, string verbName, params object[] parameters)
            {
                return Wrap(x => x.Invoke<T>(entityName, verbName, parameters));
            }

            /// <summary>
            /// Disposes only the inner proxy; the context and its factory stay owned by the outer
            /// factory.
            /// </summary>
            public override void Dispose()
            {
                _proxy?.Dispose();
            }
        }

        /// <summary>
        /// One static logger shared by the outer class and its nested types.
        /// </summary>
        private static readonly Log Log = new Log();
    }
}
