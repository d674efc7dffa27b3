/*
 * Exposes named, typed global settings over a string-valued cache: each property maps to a fixed
 * key, reads go through the base GetSetting and are parsed as string, int, bool, DateTime? or
 * enum, and writes turn the value back into a string and pass it to the base SetSetting. The
 * static constructor builds one shared instance over a new GlobalSettingsDAL, and InitializeDAL
 * can replace it. The static properties always go through that shared instance, while most
 * explicit interface members go through the object they are called on. Booleans are stored as
 * "1"/"0" and dates in round-trip "o" format, which the readers accept back. A key missing from
 * the loaded settings makes a read throw from the dictionary lookup, and parse failures are logged
 * before the exception is rethrown.
 */
using System;
using System.Data.SqlClient;
using ValteMex.Logging;
using ValteMex.Internationalization.Annotations;

namespace ValteMex.Netflow.Common
{
	public class GlobalSettingsDALCached : GlobalSettingsDALCachedBase<string>, IGlobalSettingsDALCached
	{
		#region Helpers

		private static readonly Log Log = new Log();

		/// <summary>
		/// Replaces the object behind every static property and InstanceInterface; a null dal falls
		/// back to a new GlobalSettingsDAL, which is what the static constructor passes. Both
		/// fields are assigned in one statement so they refer to the same object, and the new
		/// object starts with an empty cache that loads on its first read or write.
		/// </summary>
		public static void InitializeDAL([CanBeNull] IGlobalSettingsDALBase<string> dal)
		{
			InstanceInterface = instance = new GlobalSettingsDALCached(dal ?? new GlobalSettingsDAL());
		}

	    /// <summary>
	    /// Refers to the same object as InstanceInterface unless the internal setter of that
	    /// property is used on its own.
	    /// </summary>
	    private static GlobalSettingsDALCached instance;

		#endregion

		/// <summary>
		/// Runs once before any static member is used, so instance is already set when the first
		/// static property is read.
		/// </summary>
		static GlobalSettingsDALCached()
		{
			InitializeDAL(null);
		}

		/// <summary>
		/// Not to be used anymore, use InstanceInterface.
		/// </summary>
		[Obsolete("Use InstanceInterface.")]
		public static GlobalSettingsDALCached Instance => instance;

	    public static IGlobalSettingsDALCached InstanceInterface { get; internal set; }

		/// <summary>Use only for internal tests. Fetches settings on first request.</summary>
		private GlobalSettingsDALCached() : this(new GlobalSettingsDAL())
		{ }

		public GlobalSettingsDALCached(IGlobalSettingsDAL dal): base(dal)
		{ }

		private GlobalSettingsDALCached(IGlobalSettingsDALBase<string> dal) : base(dal)
		{ }


		/// <summary>
		/// Returns the cached string unchanged, with no parsing or logging.
		/// </summary>
		private string GetStringSetting(string key)
		{
			return GetSetting(key);
		}
		
        /// <summary>
        /// Parses with int.Parse under the current culture, logs which key failed and rethrows with
        /// the original stack trace. Example: "30" gives 30, " 30 " also gives 30 because
        /// surrounding whitespace is allowed, "3.5" throws FormatException and "3000000000" throws
        /// OverflowException because it exceeds Int32.MaxValue. A missing key throws inside
        /// GetSetting before any of these handlers can run.
        /// </summary>
        private int GetIntegerSetting(string key)
        {
            var value = GetSetting(key);
            try
            {
                return int.Parse(value);
            }
            catch (ArgumentNullException ane)
            {
                Log.Error($"Error while trying to parse '{key}' integer value. Value is null.", ane);
                throw;
            }
            catch (FormatException fe)
            {
                Log.Error($"Error while trying to parse '{key}' integer value. Format of the value is invalid. Value = {value}", fe);
                throw;
            }
            catch (OverflowException soe)
            {
                Log.Error($"Error while trying to parse '{key}' integer value. Value is too big. Value = {value}", soe);
                throw;
            }
        }

		/// <summary>
		/// Checks the exact strings "1" and "0" first, which are what the bool SetSetting overload
		/// writes, and only then falls back to bool.Parse, which accepts "True" or "false" in any
		/// letter case with surrounding whitespace. Anything else, such as "yes" or "2", is logged
		/// and rethrown as FormatException; null is logged and rethrown as ArgumentNullException.
		/// </summary>
		private bool GetBooleanSetting(string key)
		{
		    var value = GetSetting(key);
		    if (value == "1")
		    {
		        return true;
		    }

		    if (value == "0")
		    {
		        return false;
		    }
            
			try
			{
				return bool.Parse(value);
			}
			catch (ArgumentNullException ane)
			{
				Log.Error($"Error while trying to parse '{key}' boolean value. Value is null.", ane);
				throw;
			}
			catch (FormatException fe)
			{
                Log.Error($"Error while trying to parse '{key}' boolean value. Format of the value is invalid. Value = {value}", fe);
                throw;
            }			
		}

        /// <summary>
        /// Never throws on bad content. An empty string, which the DateTime? setter writes for
        /// null, returns null without logging, and any other unparsable value is logged and also
        /// returns null. A null value also fails TryParse and, because it is not equal to "", is
        /// logged before null is returned.
        /// </summary>
        private DateTime? GetDateTimeSetting(string key)
        {
            var value = GetSetting(key);
            if (DateTime.TryParse(value, out var res))
            {
                return res;
            }

            if (value != "")
            { 
                Log.Error($"Error while trying to parse '{key}' datetime value. Format of the value is invalid. Value = {value}");
            }

            return null;
        }

		/// <summary>
		/// Each typed overload turns the value into the string form its matching reader parses,
		/// then calls the base SetSetting, which writes only when that string differs from the
		/// cached one and returns whether it wrote.
		/// </summary>
		private bool SetSetting(string key, int value)
		{
			return SetSetting(key, value.ToString());	
		}

		private bool SetSetting(string key, bool value)
		{
		    return SetSetting(key, value ? "1" : "0");
		}

        private bool SetSetting(string key, DateTime? value)
        {
            // The "o" round-trip format keeps full tick precision and any UTC or offset marker so
            // DateTime.TryParse can read it back; null is stored as an empty string, which the
            // reader maps back to null.
            return SetSetting(key, value.HasValue ? value.Value.ToString("o") : "");
        }


        /// <summary>
        /// Static properties like this one always go through the shared instance, so they follow
        /// whatever InitializeDAL last installed, not a GlobalSettingsDALCached built with the
        /// public constructor.
        /// </summary>
        public static bool AutoRefreshEnabled
		{
			get { return instance.GetBooleanSetting("AutoRefreshEnabled"); }
			set { instance.SetSetting("AutoRefreshEnabled", value); }			
		}

        public static int AutoRefreshSeconds
        {
            get { return instance.GetIntegerSetting("AutoRefreshSeconds"); }
            set { instance.SetSetting("AutoRefreshSeconds", value); }
        }

        /// <summary>
        /// Explicit interface members like this one go through the object they are called on, so
        /// they use that object's own DAL and cache.
        /// </summary>
        bool IGlobalSettingsDALCached.DatabaseMaintenanceEnabled
        {
            get => GetBooleanSetting("DatabaseMaintenanceEnabled");
            set => SetSetting("DatabaseMaintenanceEnabled", value);
        }

		public static int DatabaseMaintenanceMinutesBeforeBailout
		{
			get { return instance.GetIntegerSetting("DatabaseMaintenanceMinutesBeforeBailout"); }
			set { instance.SetSetting("DatabaseMaintenanceMinutesBeforeBailout", value); }
		}

        string IGlobalSettingsDALCached.DatabaseMaintenanceExecutionTime
        {
            get => GetStringSetting("DatabaseMaintenanceExecutionTime");
            set => SetSetting("DatabaseMaintenanceExecutionTime", value);
        }

        int IGlobalSettingsDALCached.DatabaseMaintenanceFlowCorrelationCleanUpPeriod
        {
            get => GetIntegerSetting("DatabaseMaintenanceFlowCorrelationCleanUpPeriod");
            set => SetSetting("DatabaseMaintenanceFlowCorrelationCleanUpPeriod", value);
        }

        int IGlobalSettingsDALCached.DatabaseMaintenancePeriod
        {
            get => GetIntegerSetting("DatabaseMaintenancePeriod");
            set => SetSetting("DatabaseMaintenancePeriod", value);
        }

        int IGlobalSettingsDALCached.SmartFilteringKeepTopPercentage
        {
            get => GetIntegerSetting("SmartFilteringKeepTopPercentage");
            set => SetSetting("SmartFilteringKeepTopPercentage", value);
        }

        /// <summary>
        /// Read-only through the interface; the same key is written by the static
        /// AllowMonitorUnmanagedInterfaces setter.
        /// </summary>
        bool IGlobalSettingsDALCached.RetainUnmanagedInterfaceData
        {
            get => GetBooleanSetting("RetainUnmanagedInterfaceData");
        }

        /// <summary>
        /// Shares its key with the explicit interface member of the same name; the two differ only
        /// in which object's cache they use.
        /// </summary>
        public static int CacheExpirationDays
        {
            get { return instance.GetIntegerSetting("CacheExpirationDays"); }
            set { instance.SetSetting("CacheExpirationDays", value); }
        }

        public static int CacheExpirationDaysNotResolved
        {
            get { return instance.GetIntegerSetting("CacheExpirationDaysNotResolved"); }
            set { instance.SetSetting("CacheExpirationDaysNotResolved", value); }
        }

        int IGlobalSettingsDALCached.CacheExpirationDays
        {
            get => GetIntegerSetting("CacheExpirationDays");
            set => SetSetting("CacheExpirationDays", value);
        }

        int IGlobalSettingsDALCached.CacheExpirationDaysNotResolved
        {
            get => GetIntegerSetting("CacheExpirationDaysNotResolved");
            set => SetSetting("CacheExpirationDaysNotResolved", value);
        }

        /// <summary>
        /// Reads the key "WebCachingSystemEnabled", not a key named after the property.
        /// </summary>
        bool IGlobalSettingsDALCached.CachingSystemEnabled => GetBooleanSetting("WebCachingSystemEnabled");

        public static int CachingSystemExpirationMinutes
        {
            get { return instance.GetIntegerSetting("WebCachingSystemExpirationInMinutes"); }
        }

        public static int CoreChartsDataSeriesLimit
        {
            get { return instance.GetIntegerSetting("Web-MaximalNumberOfSeriesInChart"); }
        }

        public static string ChartGlobalDataUnits
        {
            get { return instance.GetStringSetting("ChartGlobalDataUnits"); }
            set { instance.SetSetting("ChartGlobalDataUnits", value); }
        }

        public static int RetainCompressedDataInDays
        {
            get { return instance.GetIntegerSetting("RetainCompressedDataInDays"); }
            set { instance.SetSetting("RetainCompressedDataInDays", value); }
        }

        /// <summary>
        /// Delegates to the static property, so unlike most interface members it reads through the
        /// shared instance rather than this object.
        /// </summary>
        int IGlobalSettingsDALCached.NumberOfDaysToRetainCompressedData => RetainCompressedDataInDays;

        /// <summary>
        /// Any value Enum.TryParse cannot read, such as null, an unknown name or a name in a
        /// different letter case, yields default(PercentageType), the enum's zero value, with
        /// nothing logged. The setter stores the ToString form of the value, which TryParse reads
        /// back.
        /// </summary>
        public static PercentageType PercentagesType
        {
            get
            {
                PercentageType result;
                Enum.TryParse(instance.GetStringSetting("PercentagesCalculationType"), out result);
                return result;
            }
            set { instance.SetSetting("PercentagesCalculationType", value.ToString()); }
        }

        public static bool DnsOnDemandServerCacheEnabled
        {
            get { return instance.GetBooleanSetting("DnsOnDemandServerCacheEnabled"); }
        }

        bool IGlobalSettingsDALCached.DnsOnDemandEnabled
        {
            // On a demo server this returns false without reading the setting, because && stops
            // before GetBooleanSetting; the setter still writes the stored value there.
            get => !Orion.Common.OrionConfiguration.IsDemoServer && GetBooleanSetting("DnsOnDemandEnabled");
            set => SetSetting("DnsOnDemandEnabled", value);
        }

        public static bool DnsOnDemandClientCacheEnabled
        {
            get { return instance.GetBooleanSetting("DnsOnDemandClientCacheEnabled"); }
        }

        bool IGlobalSettingsDALCached.DnsPersistEnabled
        {
            get { return GetBooleanSetting("DnsPersistEnabled"); }
            set { SetSetting("DnsPersistEnabled", value); }
        }


        /// <summary>
        /// Unlike its neighbours this is an instance property, so it reads through the object it is
        /// called on rather than the shared instance.
        /// </summary>
        public string DefaultSummaryTimePeriod
        {
            get { return GetStringSetting("DefaultSummaryTimePeriod"); }
            set { SetSetting("DefaultSummaryTimePeriod", value); }
        }

        public static string DefaultDetailTimePeriod
        {
            get { return instance.GetStringSetting("DefaultDetailTimePeriod"); }
            set { instance.SetSetting("DefaultDetailTimePeriod", value); }
        }

        public static string DefaultSearchTimePeriod
        {
            get { return instance.GetStringSetting("DefaultSearchTimePeriod"); }
            set { instance.SetSetting("DefaultSearchTimePeriod", value); }
        }

        public static string DefaultSummaryFlowDirection
        {
            get { return instance.GetStringSetting("DefaultSummaryFlowDirection"); }
            set { instance.SetSetting("DefaultSummaryFlowDirection", value); }
        }

        public static string DefaultDetailFlowDirection
        {
            get { return instance.GetStringSetting("DefaultDetailFlowDirection"); }
            set { instance.SetSetting("DefaultDetailFlowDirection", value); }
        }

        public static string DefaultNodeDetailFlowDirection
        {
            get { return instance.GetStringSetting("DefaultNodeDetailFlowDirection"); }
            set { instance.SetSetting("DefaultNodeDetailFlowDirection", value); }
        }

        public static string DefaultCbqosFlowDirection
        {
            get { return instance.GetStringSetting("DefaultCbqosFlowDirection"); }
            set { instance.SetSetting("DefaultCbqosFlowDirection", value); }
        }

        public static string ChartStyleOnDetailView
        {
            get { return instance.GetStringSetting("ChartStyleOnDetailView"); }
            set { instance.SetSetting("ChartStyleOnDetailView", value); }
        }

        public static string ChartStyleOnSummaryView
        {
            get { return instance.GetStringSetting("ChartStyleOnSummaryView"); }
            set { instance.SetSetting("ChartStyleOnSummaryView", value); }
        }

        bool IGlobalSettingsDALCached.AutoAddSources
        {
            get => GetBooleanSetting("AutoAddSources");
            set => SetSetting("AutoAddSources", value);
        }

 
        /// <summary>
        /// Delegates to the static property below, so the interface read goes through the shared
        /// instance.
        /// </summary>
        bool IGlobalSettingsDALCached.MatchNodeByMoreIpAddresses => MatchNodeByMoreIpAddresses;
        public static bool MatchNodeByMoreIpAddresses
        {
            get => instance.GetBooleanSetting("MatchNodeByMoreIpAddresses");
            set => instance.SetSetting("MatchNodeByMoreIpAddresses", value);
        }

        public static bool RetainUnmonitoredPortsData
        {
            get { return instance.GetBooleanSetting("RetainUnmonitoredPortsData"); }
            set { instance.SetSetting("RetainUnmonitoredPortsData", value); }
        }

        bool IGlobalSettingsDALCached.RetainUnmonitoredPortsData
        {
            get => GetBooleanSetting("RetainUnmonitoredPortsData");
            set => SetSetting("RetainUnmonitoredPortsData", value);
        }

        /// <summary>
        /// Stored under "RetainUnmanagedInterfaceData", the same key the interface member of that
        /// name reads.
        /// </summary>
        public static bool AllowMonitorUnmanagedInterfaces
        {
            get { return instance.GetBooleanSetting("RetainUnmanagedInterfaceData"); }
            set { instance.SetSetting("RetainUnmanagedInterfaceData", value); }
        }

		public static bool DnsResolverUseNetbiosFunction
	    {
            get { return instance.GetBooleanSetting("DnsResolverUseNetbiosFunction"); }
            set { instance.SetSetting("DnsResolverUseNetbiosFunction", value); }
        }

        bool IGlobalSettingsDALCached.DnsResolverUseNetbiosFunction
		{
             get => GetBooleanSetting("DnsResolverUseNetbiosFunction");
             set => SetSetting("DnsResolverUseNetbiosFunction", value);
        }

        public static string NetFlowConnectionString
        {
            get { return instance.GetStringSetting("NetFlowConnectionString"); }
        }

        public static bool WebUseAsync
        {
            get { return instance.GetBooleanSetting("WebUseAsync"); }
        }

        int IGlobalSettingsDALCached.WebMaxChartIntervals
        {
            get => GetIntegerSetting("WebMaxChartIntervals");
        }

        int IGlobalSettingsDALCached.WebProgressiveChartTimeThreshold
        {
            get => GetIntegerSetting("WebProgressiveChartTimeThreshold");
        }

        /// <summary>
        /// Although this is an explicit interface member, both accessors use the static instance
        /// rather than this object.
        /// </summary>
        bool IGlobalSettingsDALCached.IPv6FlowProcessingEnabled
        {
            get { return instance.GetBooleanSetting("IPv6FlowProcessingEnabled"); }
            set { instance.SetSetting("IPv6FlowProcessingEnabled", value); }
        }

        /// <summary>
        /// Like IPv6FlowProcessingEnabled, both accessors go through the static instance.
        /// </summary>
        bool IGlobalSettingsDALCached.MerakiMxInterfaceMapping
        {
            get { return instance.GetBooleanSetting("MerakiMxInterfaceMapping"); }
            set { instance.SetSetting("MerakiMxInterfaceMapping", value); }
        }

        #region Name Resolver

        public static int NameResolverRowsToFetchForNameResolutionCount
		{
            get { return instance.GetIntegerSetting("NameResolver.RowsToFetchForNameResolutionCount"); }
            set { instance.SetSetting("NameResolver.RowsToFetchForNameResolutionCount", value); }
        }

        public static int NameResolverNameResolverDelay
	    {
            get { return instance.GetIntegerSetting("NameResolver.NameResolverDelay"); }
            set { instance.SetSetting("NameResolver.NameResolverDelay", value); }
        }

        #endregion

        public static bool CoreChartsShowDebugInfo
        {
            get { return instance.GetBooleanSetting("CoreChartsShowDebugInfo"); }
        }

        public static bool ShowNotificationBarForUTN
        {
            get { return instance.GetBooleanSetting("ShowNotificationBarForUTN"); }
            set { instance.SetSetting("ShowNotificationBarForUTN", value); }
        }

        public static int AdvancedApplicationsCacheExpirationInMinutes
        {
            get { return instance.GetIntegerSetting("AdvancedApplicationsCacheExpirationInMinutes"); }
        }

        public static int TypesOfServiceCacheExpirationInMinutes
        {
            get { return instance.GetIntegerSetting("TypesOfServiceCacheExpirationInMinutes"); }
        }

        public static int MaxPieChartDataLabelCount
        {
            get { return instance.GetIntegerSetting("MaxPieChartDataLabelCount"); }
        }

        /// <summary>
        /// An empty or unparsable stored value comes back as null instead of throwing; assigning
        /// null stores an empty string.
        /// </summary>
        public static DateTime? LastApplicationUpdate
        {
            get => instance.GetDateTimeSetting("LastApplicationUpdate");
            set { instance.SetSetting("LastApplicationUpdate", value); }
        }

        public static DateTime? LastIPAddressGroupUpdate
        {
            get => instance.GetDateTimeSetting("LastIPAddressGroupUpdate");
            set { instance.SetSetting("LastIPAddressGroupUpdate", value); }
        }

        public static DateTime? LastToSUpdate
        {
            get => instance.GetDateTimeSetting("LastToSUpdate");
            set { instance.SetSetting("LastToSUpdate", value); }
        }

        public static DateTime? LastTransportProtocolsUpdate
        {
            get => instance.GetDateTimeSetting("LastTransportProtocolsUpdate");
            set { instance.SetSetting("LastTransportProtocolsUpdate", value); }
        }

        public static string UseIfUtilization
        {
            get { return instance.GetStringSetting("UseIfUtilization"); }
            set { instance.SetSetting("UseIfUtilization", value); }
        }
    }

}
