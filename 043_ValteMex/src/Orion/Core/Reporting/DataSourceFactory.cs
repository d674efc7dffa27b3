/*
 * Builds the objects that read report data sources: field providers, table queries and master
 * entity providers, all on top of a SwisPropertyProvider. Proxy creators pass through an elevation
 * step that, unless systemProxyElevationDisabled is set, can swap in a creator for the local SWIS
 * connection built from BindingConfigurationName. SwisPropertyProvider instances are cached in a
 * ConcurrentDictionary keyed by the current UI culture's LCID and stored in a feature-client
 * cache. That dictionary is replaced whenever the schema load time reported by SWIS differs from
 * the last one seen, and the SwisPropertyProviderCacheDisabled app setting bypasses it.
 */
using Microsoft.Extensions.Caching.Memory;
using ValteMex.Orion.Common;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.Core.Common.InformationService;
using ValteMex.Orion.Core.Common.Swis;
using ValteMex.Orion.Feature.Client.Caching;
using ValteMex.Orion.Feature.Client.Context;
using ValteMex.Orion.Feature.Client.IoC;
using ValteMex.Reporting;
using ValteMex.Reporting.Extensions;
using ValteMex.Reporting.Models.Selection;
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Web;

namespace ValteMex.Orion.Core.Reporting
{
	/// <summary>
	/// Responsible for all supported types of data sources, initializes IDataTableQuery for a data source object state, takes care of field provider instance.
	/// </summary>
	public static class DataSourceFactory
	{
		public static string BindingConfigurationName = @"Core.SWIS.Reporting";

		private static readonly ValteMex.Logging.Log log = new ValteMex.Logging.Log();

        /// <summary>
        /// The lambda runs on first use, so a change to BindingConfigurationName only takes effect
        /// if it is made before the first connection is requested.
        /// </summary>
        private static System.Lazy<ISwisConnectionProxyFactory> factory =
            new System.Lazy<ISwisConnectionProxyFactory>(() => new SwisConnectionProxyFactory("localhost", BindingConfigurationName));

		/// <summary>
		/// Opens proxy to SWIS set by config file
		/// </summary>
	    internal static IInformationServiceProxyCreator GetReportingSystemProxyCreator()
		{
			// factory.Value is read inside the delegate, not here, so the connection factory is
			// only built when a connection is actually requested.
			return new SwisConnectionProxyCreator(() => factory.Value.CreateConnection());
		}

		/// <summary>
		/// Returns swis property provider with filtering by DataSource object.
		/// </summary>
	    public static ISwisPropertyProvider GetProvider(DataSource dataSource)
		{
			// A non-null defaultProxyCreator takes precedence over the system creator, and the
			// result is wrapped so its output is filtered by the given data source.
			var provider = GetProvider(defaultProxyCreator ?? GetReportingSystemProxyCreator());
            return new SwisPropertyProviderWithFilter(dataSource, provider);
		}

		private static string FeatureClientCacheKey = "Orion.Core.Reporting.DataSourceFactory.FeatureClientCacheKey";

		private static ICacheProvider featureClientCacheProvider = new FeatureClientBuilder()
			.With(new WebFeatureContextProvider())
			.BuildCacheProvider();

		private class WebFeatureContextProvider : IFeatureContextProvider
		{
			public FeatureContext GetCurrentContext()
			{
				// Outside an HTTP request, or when the request has no identity, the
				// null-conditional chain yields null and the context is created with a null name.
				return new FeatureContext(HttpContext.Current?.User?.Identity?.Name);
			}
		}

		/// <summary>
		/// Schema load time from the last check; MinValue is the reset value, so any real time
		/// reported next differs from it and triggers a clear.
		/// </summary>
		private static DateTime lastCacheTime = DateTime.MinValue;
		private static SwisPropertyProvider GetProvider(IInformationServiceProxyCreator proxyCreator)
	    {
	        return GetProvider(proxyCreator, GetApplicationTypeRepository());
	    }

		/// <summary>
		/// Read once when the type is initialized; only the exact string "1" disables caching.
		/// </summary>
		internal static bool cacheDisabled = System.Configuration.ConfigurationManager.AppSettings["SwisPropertyProviderCacheDisabled"] == "1";
        private static SwisPropertyProvider GetProvider(IInformationServiceProxyCreator proxyCreator, IApplicationTypeRepository appsRepo)
        {
	        if (cacheDisabled)
	        {
		        // Uncached path: a new provider is built on each call with the caller's creator,
		        // and no schema-time check is made.
		        return new SwisPropertyProvider(proxyCreator, appsRepo);
	        }

			try
			{
				// Unless elevation is disabled, the caller's creator is replaced here, both for
				// the schema-time check and for any provider created below.
				if (!systemProxyElevationDisabled)
					proxyCreator = GetReportingSystemProxyCreator();

				using (var proxy = proxyCreator.Create())
				{
					var dateTime = proxy.Invoke<DateTime>("Metadata.Entity", "GetSchemaLoadTime");

					// Example: lastCacheTime is MinValue and SWIS reports T, so the dictionary is
					// replaced and T is stored; later calls that report T keep the dictionary
					// until a different time appears. The assignment must follow ClearCache
					// because ClearCache resets lastCacheTime to MinValue.
					if (dateTime != lastCacheTime)
					{
						ClearCache();
						lastCacheTime = dateTime;
					}
				}
			}
			catch (Exception e)
			{
				// A failed check is only logged, and the existing cached dictionary, if any, is
				// still used.
				log.Warn("Error invoke GetSchemaLoadTime", e);
			}

			// A missing entry, or one that is not this dictionary type, yields null and starts a
			// fresh empty dictionary.
			var cachedDictionary = featureClientCacheProvider.GetCache().Get(FeatureClientCacheKey) as ConcurrentDictionary<int, SwisPropertyProvider>;
			if (cachedDictionary == null)
			{
				log.Info("Value for internal cache was not found in FeatureClient cache. Initializing new empty cache.");
				cachedDictionary = ClearCache();
			}

			// There is one provider per UI culture. The first caller for an LCID decides which
			// creator and repository that provider keeps, and later callers for the same LCID get
			// it whatever arguments they pass.
			return cachedDictionary.GetOrAdd(CultureInfo.CurrentUICulture.LCID,
	            lcid => new SwisPropertyProvider(proxyCreator, appsRepo));
	    }

        /// <summary>
        /// Returns initialized field provider depending on DataSource type.
        /// </summary>
        /// <param name="dataSource"></param>
        /// <param name="proxyCreator">
        /// System proxy is used if elevation is enabled (by default) no matter what creator is passed as parameter.
        /// </param>
        public static IDataSourceFieldProvider GetFieldProvider(DataSource dataSource, IInformationServiceProxyCreator proxyCreator)
        {
            if (dataSource == null)
                throw new ArgumentNullException(nameof(dataSource));
            if (proxyCreator == null)
                throw new ArgumentNullException("proxy");

			// For CustomSQL this may swap in the system creator, and it runs a probe query before
			// any provider is built.
			proxyCreator = ElevateProxyRightsIfNeededAndAllowed(dataSource, proxyCreator);
			var swisProvider = GetProvider(proxyCreator);
            // Entities and EntitiesDynamic share the dynamic field provider; any other type
            // throws.
            switch (dataSource.Type)
            {
            case DataSourceType.CustomSQL:
                return new FieldProviderCustomSQL(swisProvider, dataSource);
            case DataSourceType.CustomSWQL:
                return new FieldProviderCustomSWQL(swisProvider, dataSource);
            case DataSourceType.Entities:
            case DataSourceType.EntitiesDynamic:
                return new FieldProviderDynamic(swisProvider, dataSource);
            }
            throw new ArgumentException("Unknown data source " + dataSource.Type, nameof(dataSource));
        }

		/// <summary>
		/// Obtains the <see cref="IDataTableQuery"/> for particular data source.
		/// </summary>
		/// <param name="dataSource"></param>
		/// <param name="proxyCreator">
		/// System proxy is used if elevation is enabled (by default) no matter what creator is passed as parameter.
		/// </param>
		/// <exception cref="ArgumentException">
		/// If datasource type is not supported (at compile time would be better, but anyway)
		/// </exception>
		/// <exception cref="ArgumentNullException"><paramref name="proxyCreator"/> is null</exception>
        public static IDataTableQuery GetDataTableQuery(DataSource dataSource, IInformationServiceProxyCreator proxyCreator)
        {
			if (dataSource == null)
                throw new ArgumentNullException(nameof(dataSource));
            if (proxyCreator == null)
                throw new ArgumentNullException("proxy");

	        proxyCreator = ElevateProxyRightsIfNeededAndAllowed(dataSource, proxyCreator);

			// GetFieldProvider checks its arguments and runs the elevation step again on this
			// creator, so for CustomSQL the probe query runs a second time.
			var fieldProvider = GetFieldProvider(dataSource, proxyCreator);
            // Unlike the field providers, Entities and EntitiesDynamic get different query classes
            // here.
            switch (dataSource.Type)
            {
            case DataSourceType.CustomSQL:
                return new DataTableQueryCustomSQL(proxyCreator, fieldProvider, dataSource);
            case DataSourceType.CustomSWQL:
                return new DataTableQueryCustomSWQL(proxyCreator, fieldProvider, dataSource);
            case DataSourceType.EntitiesDynamic:
                return new DataTableQueryDynamic(proxyCreator, fieldProvider, dataSource);
            case DataSourceType.Entities:
                return new DataTableQueryEntities(proxyCreator, fieldProvider, dataSource);
            }
            throw new ArgumentException("Unknown data source " + dataSource.Type, nameof(dataSource));
        }

	    internal static bool systemProxyElevationDisabled = false;
		private static IInformationServiceProxyCreator ElevateProxyRightsIfNeededAndAllowed(DataSource dataSource,
			IInformationServiceProxyCreator proxyCreator)
		{
			// Only CustomSQL sources are affected; other types return the caller's creator
			// unchanged.
			if (systemProxyElevationDisabled)
				return proxyCreator;
            if (DataSourceType.CustomSQL == dataSource.Type)
			{
				// The system creator is used only when the signature check reports true. On a
				// mismatch the command and signature are logged and the caller's own creator is
				// kept.
				switch (dataSource.IsDataSourceSignatureValid())
				{
					case true:
						proxyCreator = GetReportingSystemProxyCreator();
						break;
					case false:
						log.ErrorFormat("Detected DataSource with invalid signature. Command:{0} Signature:{1}",
							dataSource.CommandText, dataSource.CommandTextSignature);
						break;
				}

				// Runs a trivial ExecuteSQL through the chosen creator. The call is not caught, so
				// an exception from it reaches the caller before any provider or query is built.
				using (var proxy = proxyCreator.Create())
				{
					proxy.Invoke<DataTable>("Orion.Reporting", "ExecuteSQL", "SELECT 1");
				}
			}

			return proxyCreator;
		}

	    /// <summary>
	    /// Set internally to override the creator used by GetProvider(DataSource); null means the
	    /// system creator is used.
	    /// </summary>
	    internal static IInformationServiceProxyCreator defaultProxyCreator = null;

        /// <summary>
        /// Returns master entity provider with default proxy
        /// </summary>
        public static IDataSourceMasterEntityProvider GetMasterEntityProvider(IInformationServiceProxyCreator proxyCreator)
        {
            return GetMasterEntityProvider(proxyCreator, GetApplicationTypeRepository());
        }

        /// <summary>
        /// Returns master entity provider with default proxy
        /// </summary>
        public static IDataSourceMasterEntityProvider GetMasterEntityProvider(IInformationServiceProxyCreator proxyCreator, IApplicationTypeRepository appsRepo)
        {
            if (proxyCreator == null)
                throw new ArgumentNullException("proxy");

            // The provider comes from the culture-keyed cache unless caching is disabled, and the
            // elevation step in GetProvider can replace the given creator.
            return new DataSourceMasterEntityProvider(GetProvider(proxyCreator, appsRepo));
        }

        public static IApplicationTypeRepository GetApplicationTypeRepository()
        {
            return ReportingRepository.GetInstance<IApplicationTypeRepository>();
        }

        /// <summary>
        /// Publishes a new empty dictionary under the cache key and resets lastCacheTime to
        /// MinValue, so the next successful schema-time check replaces the dictionary once more and
        /// records the reported time.
        /// </summary>
        internal static ConcurrentDictionary<int, SwisPropertyProvider> ClearCache()
        {
	        var newDictionary = new ConcurrentDictionary<int, SwisPropertyProvider>();
			featureClientCacheProvider.GetCache().Set(
				FeatureClientCacheKey,
				newDictionary);
			lastCacheTime = DateTime.MinValue;
			return newDictionary;
        }
    }
}
