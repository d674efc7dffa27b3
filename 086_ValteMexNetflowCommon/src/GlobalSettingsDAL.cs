/*
 * Reads and writes key/value settings kept in the NetFlowGlobalSettings table through a SQL client
 * proxy factory, creating and disposing one proxy per call. Reads fall back to a built-in table of
 * defaults. GetSetting uses the default when the database gives back no string. GetSettings loads
 * every stored row, overrides the chart series limit with the value from the core Settings table,
 * then adds each default key that is still absent. SetSetting upserts one key with a MERGE, so
 * writing an existing key replaces its value and writing a new key inserts a row.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Orion.Core.Common;
using ValteMex.Orion.FluentSqlClientProxy;
using System.Collections.ObjectModel;

namespace ValteMex.Netflow.Common
{
    public class GlobalSettingsDAL : IGlobalSettingsDAL
    {
        private static readonly Log Log = new Log();

        /// <summary>
        /// These defaults are shared by every instance and are read-only, so callers cannot change
        /// the fallbacks. GetSettings adds each key that the database lacks, and GetSetting uses an
        /// entry when its query finds no string.
        /// </summary>
        public static readonly ReadOnlyDictionary<string, string> DefaultSettings = 
            new ReadOnlyDictionary<string, string>(new Dictionary<string, string>
                    {
                        { "AutoAddSources","1"},
                        { "CacheExpirationDays","7"},
                        { "CacheExpirationDaysNotResolved","2"},
                        { "ChartGlobalDataUnits","BitRate"},
                        { "DatabaseMaintenanceCleanUpRecordCountByOneStep","10000"},
                        { "DatabaseMaintenanceEnabled","1"},
                        { "DatabaseMaintenanceExecutionTime","1:30 AM"},
                        { "DatabaseMaintenanceFlowCorrelationCleanUpPeriod","0"},
                        { "DatabaseMaintenanceMinutesBeforeBailout","15"},
                        { "DatabaseMaintenancePeriod","1"},
                        { "DefaultDetailTimePeriod","Last 15 Minutes"},
                        { "DefaultSummaryTimePeriod","Last 1 Hours"},
                        { "DefaultSearchTimePeriod","Last 15 Minutes"},
                        { "DefaultSummaryFlowDirection","Both"},
                        { "DefaultDetailFlowDirection","Ingress"},
                        { "DefaultNodeDetailFlowDirection","Ingress"},
                        { "DefaultCbqosFlowDirection","Ingress"},
                        { "ChartStyleOnDetailView","Area"},
                        { "ChartStyleOnSummaryView","Pie2D"},
                        { "DnsOnDemandClientCacheEnabled","1"},
                        { "DnsOnDemandEnabled","1"},
                        { "DnsOnDemandServerCacheEnabled","1"},
                        { "DnsPersistEnabled","1"},
                        { "DnsResolverUseNetbiosFunction","0"},
                        { "IgnoreIPFIX","0"},        
                        { "IgnoreNetFlowV1","0"},
                        { "IgnoreNetFlowV5","0"},
                        { "IgnoreNetFlowV9","0"},
                        { "IgnoreSFlowV2","0"},
                        { "IgnoreSFlowV4","0"},
                        { "IgnoreSFlowV5","0"},        
                        { "LastApplicationUpdate","" },
                        { "LastIPAddressGroupUpdate","" },
                        { "LastServicePortUpdate","" },
                        { "LastToSUpdate","" },
                        { "LastTransportProtocolsUpdate","" },
                        { "PercentagesCalculationType","Absolute"},
                        { "RetainCompressedDataInDays","30"},
                        { "RetainUnmanagedInterfaceData","0"},
                        { "RetainUnmonitoredPortsData","1"},
                        { "WebCachingSystemEnabled","1"},        
                        { "WebCachingSystemExpirationInMinutes","2"},
                        { "AutoRefreshEnabled","0"},
                        { "AutoRefreshSeconds","300"},
                        { "WarningMessageAutoReloadEnabled","1"},
                        { "WarningMessageAutoReloadSeconds","60"},
                        { "SmartFilteringKeepTopPercentage","95"},
                        { "WebUseAsync","1"},
                        { "WebMaxChartIntervals","10"},
                        { "WebProgressiveChartTimeThreshold","60"},
                        { "NameResolver.RowsToFetchForNameResolutionCount","200"},
                        { "NameResolver.NameResolverDelay","1"},
                        { "UseIfUtilization","true" },
                        { "Web-MaximalNumberOfSeriesInChart", "10"},
                        { "CoreChartsShowDebugInfo", "0"},
                        { "ShowNotificationBarForUTN", "1"},
                        { "ShowNotificationBarForSBF", "1"},
                        { "BackupTimeInMinutes", "0"},
                        { "BackupIntervalInDays", "1"},
                        { "BackupEnabled", "0"},
                        { "MigrateSqlFlows.MigrationOption", "0"},
                        { "MigrateSqlFlows.MigratingEngine", "-1"},
                        { "AdvancedApplicationsCacheExpirationInMinutes","30"},
                        { "TypesOfServiceCacheExpirationInMinutes","30"},
                        { "MaxPieChartDataLabelCount", "10"}
                    });

		private readonly IFluentSqlClientProxyFactory sqlClientFactory;
		/// <summary>
		/// NOLOCK reads without taking shared locks, so the result can include changes that are not
		/// yet committed.
		/// </summary>
		private const string QuerySelectAll = "SELECT KeyName, Value FROM NetFlowGlobalSettings WITH (NOLOCK)";
		/// <summary>
		/// This is an upsert keyed on KeyName: a matching row has its Value replaced, and otherwise
		/// a new row is inserted in the same statement.
		/// </summary>
		private const string QuerySetValue = @"
MERGE NetFlowGlobalSettings AS t
USING(VALUES (@Key, @Value)) 
    AS s(KeyName, [Value])
    ON t.KeyName = s.KeyName
WHEN MATCHED THEN
    UPDATE
    SET [Value] = s.[Value]
WHEN NOT MATCHED THEN
    INSERT (KeyName, [Value])
    VALUES(s.KeyName, s.[Value]);";

        /// <summary>
        /// This parameterless constructor is only reachable inside the assembly and builds a
        /// default factory, while the public constructor lets callers supply their own factory.
        /// </summary>
        internal GlobalSettingsDAL()
            : this(new FluentSqlClientProxyFactory())
        {
        }

		public GlobalSettingsDAL(IFluentSqlClientProxyFactory sqlClientFactory)
		{
			this.sqlClientFactory = sqlClientFactory;
		}

		public string GetSetting(string key)
		{
			// Each call opens its own proxy and disposes it when the using block ends, so no
			// connection state is kept between calls.
			using (var proxy = this.sqlClientFactory.Create())
			{
				var value = proxy.PrepareTextCommand(@"SELECT Value FROM NetFlowGlobalSettings WITH (NOLOCK) WHERE KeyName = @Key")
					.WithParameter("Key", key).ExecuteScalar() as string;

				// A missing row and a non-string value both become null through the as cast.
				// TryGetValue then sets value to the default, or leaves it null when the key has
				// no default.
				if (value == null)
					DefaultSettings.TryGetValue(key, out value);
				return value;
			}
		}

		/// <summary>
		/// Reads the chart series limit from the core Settings table instead of
		/// NetFlowGlobalSettings. The float CurrentValue is turned into a string, so 10 becomes
		/// "10", and TOP 1 means the array has at most one entry.
		/// </summary>
		private KeyValuePair<string, string>[] GetCoreChartsDataSeriesLimit()
		{
			const string maxChartDataSeries =
				@"SELECT TOP 1 SettingID, CurrentValue FROM Settings WITH (NOLOCK) WHERE SettingID = 'Web-MaximalNumberOfSeriesInChart'";

			KeyValuePair<string, string>[] keyValuePair;

			using (var proxy = this.sqlClientFactory.Create())
			{ 
				keyValuePair = proxy.PrepareTextCommand(maxChartDataSeries)
					.ExecuteReader(dataReader =>
						new KeyValuePair<string, string>(
							dataReader.GetValue<string>(0),
							dataReader.GetValue<float>(1).ToString()));
			}

			return keyValuePair;
		}

		/// <summary>
		/// Gets all settings from NetFlowGlobalSettings, returns also values for defaults
		/// even if the value is not in the DB
		/// </summary>
		/// <returns></returns>
	    public Dictionary<string, string> GetSettings()
		{
	        Dictionary<string, string> settings;
	        using (var proxy = this.sqlClientFactory.Create())
	        {
	            // ToDictionary throws if the query returns the same KeyName twice, so GetSettings
	            // fails rather than choosing one value.
	            settings = proxy.PrepareTextCommand(QuerySelectAll)
	                .ExecuteReader(dataReader => new KeyValuePair<string, string>(dataReader.GetValue<string>(0),
	                    dataReader.GetValue<string>(1))).ToDictionary(m => m.Key, m => m.Value);
	        }

			// The core value replaces any NetFlowGlobalSettings row for this key.
			foreach (var setting in GetCoreChartsDataSeriesLimit())
			{
				// The indexer overwrites an existing key or adds a new one, so this step never
				// throws on a duplicate.
				settings[setting.Key] = setting.Value;
			}

			// Defaults only fill gaps, so a stored value or the core chart limit always wins over
			// the default for the same key.
			foreach(var setting in DefaultSettings)
			{
                if (!settings.ContainsKey(setting.Key))
                    settings.Add(setting.Key, setting.Value);
            }

            return settings;
		}

	    public void SetSetting(string key, string value)
		{
			using (var proxy = this.sqlClientFactory.Create())
			{
				// Key and value go in as command parameters instead of being joined into the SQL
				// text.
				proxy.PrepareTextCommand(QuerySetValue)
					.WithParameter("@Key", key)
					.WithParameter("@Value", value)
					.ExecuteNonQuery();
			}
		}
	}
}
