/*
 * Creates API proxies for service directory queries after working out a bounded retry policy.
 * CreateApiProxy takes the query's own timeout and attempt delay, or falls back on the settings
 * when they are absent. It clamps both values and passes the query with a TimeoutRetryStrategy to
 * the injected API proxy factory. ServiceProxyFactorySettingsDefault supplies the limits through
 * virtual properties that a subclass can override.
 */
using System;
using ValteMex.ApiProxyFactory.ServiceDirectory.Contract;
using TimeSpan = System.TimeSpan;

namespace ValteMex.ApiProxyFactory.ServiceDirectory
{
    public sealed class ServiceProxyFactory<TServiceDirectoryQuery> : IServiceProxyFactory<TServiceDirectoryQuery>
        where TServiceDirectoryQuery : ServiceDirectoryQuery
    {
        private readonly IApiProxyFactory<TServiceDirectoryQuery> _apiProxyFactory;
        private readonly ServiceProxyFactorySettingsDefault _settings;

        public ServiceProxyFactory(IApiProxyFactory<TServiceDirectoryQuery> apiProxyFactory,
            ServiceProxyFactorySettingsDefault settings)
        {
            _apiProxyFactory = apiProxyFactory ?? throw new ArgumentNullException(nameof(apiProxyFactory));
            _settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public IApiProxy<TApi> CreateApiProxy<TApi>(TServiceDirectoryQuery serviceDirectoryQuery) where TApi : class
        {
            if (serviceDirectoryQuery == null)
            {
                throw new ArgumentNullException(nameof(serviceDirectoryQuery));
            }

            // With the default settings, a query that gives neither a timeout nor a delay gets 30
            // s and 10 s.
            var connectionRetryTimeout = serviceDirectoryQuery.ConnectionRetryTimeout
                                         ?? _settings.DefaultConnectionRetryTimeout;

            var connectionRetryAttemptDelay = serviceDirectoryQuery.ConnectionRetryAttemptDelay
                                              ?? _settings.DefaultConnectionRetryAttemptDelay;

            TimeSpan maximumConnectionRetryTimeout = _settings.MaximumConnectionRetryTimeout;
            // A requested 120 s timeout is cut to 30 s, and a shorter one is kept.
            if (connectionRetryTimeout > maximumConnectionRetryTimeout)
            {
                connectionRetryTimeout = maximumConnectionRetryTimeout;
            }

            // A 50 ms delay, or a negative one, is raised to 100 ms, and because the test is <= a
            // delay of exactly 100 ms is reassigned the same value.
            if (connectionRetryAttemptDelay <= _settings.MinimumRetryInterval)
            {
                connectionRetryAttemptDelay = _settings.MinimumRetryInterval;
            }

            // Reached when the query asks for a negative timeout such as -5 s, or when an
            // overridden MinimumRetryInterval is zero or negative. The strategy then gets a zero
            // timeout and a one-tick delay.
            if (connectionRetryTimeout < TimeSpan.Zero || connectionRetryAttemptDelay <= TimeSpan.Zero)
            {
                connectionRetryTimeout = TimeSpan.Zero;
                connectionRetryAttemptDelay = new TimeSpan(1);
            }

            var retryStrategy = new TimeoutRetryStrategy(connectionRetryTimeout, connectionRetryAttemptDelay);

            return _apiProxyFactory.Create<TApi>(serviceDirectoryQuery, retryStrategy);
        }
    }

    /// <summary>
    /// The maximum and default timeouts are both 30 s, so by default a query can shorten its
    /// timeout but cannot extend it beyond what it gets without asking.
    /// </summary>
    public class ServiceProxyFactorySettingsDefault
    {
        private static readonly TimeSpan _minimumRetryIntervalDefault = TimeSpan.FromMilliseconds(100.0);
        private static readonly TimeSpan _maximumConnectionRetryTimeoutDefault = TimeSpan.FromSeconds(30.0);
        private static readonly TimeSpan _defaultConnectionRetryTimeoutDefault = TimeSpan.FromSeconds(30.0);
        private static readonly TimeSpan _defaultConnectionRetryAttemptDelayDefault = TimeSpan.FromSeconds(10.0);

        public virtual TimeSpan MinimumRetryInterval => _minimumRetryIntervalDefault;

        public virtual TimeSpan MaximumConnectionRetryTimeout => _maximumConnectionRetryTimeoutDefault;

        public virtual TimeSpan DefaultConnectionRetryTimeout => _defaultConnectionRetryTimeoutDefault;

        public virtual TimeSpan DefaultConnectionRetryAttemptDelay => _defaultConnectionRetryAttemptDelayDefault;
    }
}
