using System;
using System.Threading;
using ValteMex.Orion.Feature.Client.Caching;
using ValteMex.Orion.Feature.Client.Context;
using ValteMex.Orion.Feature.Client.Filtering;
using ValteMex.Orion.Feature.Client.Licensing;
using ValteMex.Orion.Feature.Client.Orion;
using ValteMex.Orion.Feature.Client.Service;
using ValteMex.Orion.Licensing;

namespace ValteMex.Orion.Feature.Client.IoC
{
    /// <summary>
    /// Responsible for constructing <see cref="IFeatureClient"/> and <see cref="INonBlockingFeatureClient"/>.
    /// </summary>
    public sealed class FeatureClientBuilder : IDisposable
    {
	    /// <summary>
	    /// Shared by every builder that sets no provider. It lives for the whole process.
	    /// </summary>
	    private static readonly Lazy<IExpirationTokenProvider> DefaultExpirationProvider = new Lazy<IExpirationTokenProvider>(() => new LicenseLeaseExpirationTokenProvider(LicenseLeaseChangeWatcher.Default), LazyThreadSafetyMode.PublicationOnly);
	    /// <summary>
	    /// Shared so the filter file is read at most once per process for builders. This stays true
	    /// however many clients are built.
	    /// </summary>
	    private static readonly Lazy<IFeatureFilter> DefaultFeatureFilter = new Lazy<IFeatureFilter>(() => new FeatureFilter(new FeatureFilterLoader()), LazyThreadSafetyMode.PublicationOnly);

        private IExpirationTokenProvider _expirationTokenProvider;
        private IFeatureContextProvider _contextProvider;
        private IFeatureClientSettings _featureClientSettings;

        /// <summary>
        /// Sets particular implementation of <see cref="IFeatureContextProvider"/> to determine current context.
        /// </summary>
        /// <returns>This instance of the builder.</returns>
        public FeatureClientBuilder With(IFeatureContextProvider contextProvider)
        {
            _contextProvider = contextProvider;
            return this;
        }

        /// <summary>
        /// Sets particular implementation of <see cref="IExpirationTokenProvider"/> that determines when to expire cached features.
        /// </summary>
        /// <returns>This instance of the builder.</returns>
        public FeatureClientBuilder With(IExpirationTokenProvider expirationTokenProvider)
        {
            _expirationTokenProvider = expirationTokenProvider;
            return this;
        }

        /// <summary>
        /// Sets particular implementation of <see cref="IFeatureClientSettings"/> that determines feature cache expiration time.
        /// </summary>
        /// <returns>This instance of the builder.</returns>
        public FeatureClientBuilder With(IFeatureClientSettings settings)
        {
            _featureClientSettings = settings;
            return this;
        }

        /// <summary>
        /// Builds <see cref="IFeatureClient"/>.
        /// </summary>
        /// <returns>Blocking feature client.</returns>
        public IFeatureClient BuildClient()
        {
            // The same cache provider goes to the client and to the service factory, so both see
            // the same cached entries.
            ICacheProvider cacheProvider = BuildCacheProvider();
            OrionPackageTypeProvider orionPackageTypeProvider = new OrionPackageTypeProvider();
            ValteMex.Orion.Licensing.LocalLeases.ILocalLeaseReader localLeaseReader = new ValteMex.Orion.Licensing.LocalLeases.LocalLeaseReaderFactory().Create();
            // Without a set context provider, the client uses the default context and so the map
            // entry keyed by the default context.
            return new FeatureClient(_contextProvider ?? new DefaultFeatureContextProvider(),
                cacheProvider,
                DefaultFeatureFilter.Value,
                new FeatureProviderServiceFactory(cacheProvider),
                new OrionServerLicenseContextProviderFactory(orionPackageTypeProvider, localLeaseReader).GetLicenseContextProvider());
        }

        ///<summary>
        /// Builds <see cref="INonBlockingFeatureClient" />.
        ///</summary>
        ///<returns>Non-blocking feature client.</returns>
        public INonBlockingFeatureClient BuildNonBlockingClient()
        {
            return new NonBlockingFeatureClient(BuildClient());
        }

        /// <summary>
        /// Builds <see cref="CacheProvider"/>. for use with <see cref="IFeatureClient"/>.
        /// </summary>
        public ICacheProvider BuildCacheProvider()
        {
            // The third argument is always null here, the same as in the container registration.
            return new CacheProvider(_contextProvider ?? new DefaultFeatureContextProvider(),
                _expirationTokenProvider ?? DefaultExpirationProvider.Value,
                null,
                _featureClientSettings ?? new FeatureClientSettings());
        }

        /// <summary>
        /// Only a provider passed in through With is disposed; the shared default one is never
        /// disposed here. This still disposes a provider the caller handed in, so the caller should
        /// not also dispose it.
        /// </summary>
        public void Dispose()
        {
            _expirationTokenProvider?.Dispose();
        }
    }
}
