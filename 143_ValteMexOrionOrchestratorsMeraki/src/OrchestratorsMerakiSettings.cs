using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using ValteMex.Logging;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.API.RateLimiting;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Serialization.Json;
using ValteMex.Settings;

namespace ValteMex.Orion.Orchestrators.Meraki.Common
{
	/// <summary>
	/// Builder class extending settings base to hold settings for Orchestrators.Meraki module.
	/// </summary>
	[SettingGroup("Orchestrators.Meraki")]
	public class OrchestratorsMerakiSettings : SettingsBase, IOrchestratorsMerakiSettings
	{
		/// <summary>
		/// Shared by every settings instance; only used to report a mapping setting that fails to
		/// parse.
		/// </summary>
		private static readonly Log Log = new Log();
		/// <summary>
		/// Default for CdpLldpInterfacesMappingJson, and the fallback when the configured value
		/// cannot be parsed. It is keyed by model, then by the interface name from the API, giving
		/// the SNMP name. For example, on an MX64 the API name "port1" maps to "lan1".
		/// </summary>
		private const string DefaultCdpLldpInterfacesMappingJson = "{"
			+ "    \"MX64\":{"
			+ "        \"wan0\":\"wan1\","
			+ "        \"port1\":\"lan1\","
			+ "        \"port2\":\"lan2\","
			+ "        \"port3\":\"lan3\","
			+ "        \"port4\":\"lan4\","
			+ "        \"wan1\":\"lan4\""
			+ "    },"
			+ "    \"MX84\":{"
			+ "        \"wan0\":\"port1\","
			+ "        \"wan1\":\"port2\""
			+ "    }"
			+ "}";
		/// <summary>
		/// Default for DeviceWanPortsCountByModelJson, and its parse fallback. Each model maps to a
		/// WAN port count, for example MX85 to 4 and Z3 to 1.
		/// </summary>
		private const string DefaultDeviceWanPortsCountByModelJson = "{"
			+ "    \"MX64\":1,"
			+ "    \"MX64W\":1,"
			+ "    \"MX67\":1,"
			+ "    \"MX67W\":1,"
			+ "    \"MX67C\":1,"
			+ "    \"MX68\":2,"
			+ "    \"MX68W\":2,"
			+ "    \"MX68CW\":2,"
			+ "    \"MX75\":3,"
			+ "    \"MX84\":2,"
			+ "    \"MX85\":4,"
			+ "    \"MX95\":4,"
			+ "    \"MX105\":4,"
			+ "    \"MX250\":2,"
			+ "    \"MX450\":2,"
			+ "    \"Z3\":1,"
			+ "    \"Z3C\":1,"
			+ "    \"VMX-M\":2"
			+ "}";
		/// <summary>
		/// Default for UplinksInterfacesMappingJson, and its parse fallback. It maps uplink status
		/// interface names to SNMP names per model, for example on an MX84 "wan1" maps to "port1".
		/// </summary>
		private const string DefaultUplinksInterfacesMappingJson = "{"
			+ "    \"MX64\":{"
			+ "        \"wan2\":\"lan4\""
			+ "    },"
			+ "    \"MX84\":{"
			+ "        \"wan1\":\"port1\","
			+ "        \"wan2\":\"port2\""
			+ "    },"
			+ "    \"VMX-M\":{"
			+ "        \"wan1\":\"wan0\","
			+ "        \"wan2\":\"wan1\""
			+ "    }"
			+ "}";

		/// <summary>
		/// A singleton instance of the OrchestratorsMerakiSettings. The instance is created lazily
		/// on first access. Never <code>null</code>.
		/// </summary>
		private static readonly Lazy<OrchestratorsMerakiSettings> instance = new Lazy<OrchestratorsMerakiSettings>(() => new OrchestratorsMerakiSettings());

		/// <summary>
		/// Gets a singleton instance of the <see cref="OrchestratorsMerakiSettings"/>.
		/// </summary>
		public static OrchestratorsMerakiSettings Instance
		{
			// The default Lazy mode is thread-safe, so concurrent first reads still build only one
			// instance.
			get { return instance.Value; }
		}

		/// <summary>
		/// Gets the Meraki polling Hostname.
		/// </summary>
		[Setting(Default = "dashboard.meraki.com", AllowServerOverride = false,
			Name = "Meraki Cloud Hostname", Description = "Polling hostname for Meraki")]
		public string MerakiCloudHostname { get; internal set; }

		/// <summary>
		/// Gets the Meraki polling Http Port.
		/// </summary>
		[Setting(Default = 443, AllowServerOverride = false,
			Name = "Meraki Cloud HTTP Port", Description = "Polling API HTTP port for Meraki")]
		public int HttpPort { get; internal set; }

		/// <summary>
		/// Limitation period for <see cref="RequestsLimit"/>.
		/// Setting zero or negative value means limit is unlimited.
		/// Dependend services are not restarted automatically because of restarting <see cref="JobSchedulerService"/> will 
		/// result in missing pollingJobs in  the oc-admin-view.
		/// Exception: fb573926-a429-4122-b183-793598f89826 - 'This Inventory is currently locked by Job[...], please try again later.'
		/// </summary>
		[Setting(Default = "00:00:01", AllowServerOverride = true, ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
			Name = "Meraki Orchestrator Requests Limitation Period", Description = "The period for RequestsLimit. Value less or equal '00:00:00' means unlimited.")]
		public TimeSpan RequestsLimitationPeriod { get; internal set; }

		/// <summary>
		/// Number of requests to be perfomed in <see cref="RequestsLimitationPeriod"/>.
		/// Default is 5 because Meraki has 'rate limit per # seconds' equals to 10 for their API.
		/// Negative value or zero means unlimited.
		/// Dependend services are not restarted automatically because of restarting <see cref="JobSchedulerService"/> will 
		/// result in missing pollingJobs in  the oc-admin-view.
		/// Exception: fb573926-a429-4122-b183-793598f89826 - 'This Inventory is currently locked by Job[...], please try again later.'
		/// </summary>
		[Setting(Default = 5, AllowServerOverride = true, ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
			Name = "Meraki Orchestrator Requests Limit", Description = "Limits the number of requests to Meraki Orchestrator per RequestsLimitPeriod (for single organization). Value less or equal '0' means unlimited.")]
		public int RequestsLimit { get; internal set; }

		/// <summary>
		/// Uses to define retry count for rate limit delegate.
		/// </summary>
		[Setting(Default = 2, AllowServerOverride = true, Name = "Meraki Orchestrator Request Attempts Count",
			Description = "The number of Meraki Orchestrator request attempts. Negative value will be considered as '0'.")]
		public int RequestRetries { get; internal set; }

		/// <summary>
		/// The maximum wait time for performing Meraki Orchestrator request with rate limiting.
		/// </summary>
		[Setting(Default = "00:01:00", AllowServerOverride = true, Name = "Meraki Orchestrator Request Max Wait Time",
			Description = "The maximum wait time for performing Meraki Orchestrator request with rate limiting. Value less or equal '00:00:00' means 'no wait'.")]
		public TimeSpan RequestMaxWait { get; internal set; }

		/// <summary>
		/// Time to live for the polling requests cache item.
		/// Dependend services are not restarted automatically because of restarting <see cref="JobSchedulerService"/> will 
		/// result in missing pollingJobs in  the oc-admin-view.
		/// Exception: fb573926-a429-4122-b183-793598f89826 - 'This Inventory is currently locked by Job[...], please try again later.'
		/// </summary>
		[Setting(Default = "-00:01:00", AllowServerOverride = true, ServiceRestartDependencies = new[] { "SWJobEngineSvc2" },
			Name = "Meraki Orchestrator Polling Requests Cache Time to Live", Description =
			"Time to live for the polling requests cache item. Value equal to '00:00:00' means that cache is disabled. "
			+ "Value less than '00:00:00' means that TimeToLive is equal to the polling interval of a poller that makes the request. "
			+ "*If the polling request with longer TTL matches the already cached polling/inventory request, shorter TTL will be prioritized.")]
		public TimeSpan PollingRequestsCacheTimeToLive { get; internal set; }

		/// <summary>
		/// Time to live for the inventory requests cache item.
		/// Dependend services are not restarted automatically because of restarting <see cref="JobSchedulerService"/> will 
		/// result in missing pollingJobs in  the oc-admin-view.
		/// Exception: fb573926-a429-4122-b183-793598f89826 - 'This Inventory is currently locked by Job[...], please try again later.'
		/// </summary>
		[Setting(Default = "00:05:00", AllowServerOverride = true, ServiceRestartDependencies = new[] { "SWJobEngineSvc2" },
			Name = "Meraki Orchestrator Inventory Requests Cache Time to Live", Description = 
			"Time to live for the inventory requests cache item. Value less or equal '00:00:00' means that cache is disabled. "
			+ "*If the inventory request with longer TTL matches the already cached polling/inventory request, shorter TTL will be prioritized.")]
		public TimeSpan InventoryRequestsCacheTimeToLive { get; internal set; }

		/// <summary>
		/// Specifies properties by which Meraki Orchestrator <-> Node matching should be performed.
		/// </summary>
		[Setting(Default = OrchestratorNodeMatchCondition.Default, AllowServerOverride = true,
			Name = "Meraki Orchestrator <-> Node Match Condition", Description =
			"Specifies properties by which Meraki Orchestrator <-> Node matching should be performed. "
			+ "*Strict means by all (SysName, Ip, Mac). "
			+ "*Default means Strict, if no match - by ((SysName or Ip) and Mac), if no match - just by Mac.")]
		public OrchestratorNodeMatchCondition OrchestratorNodeMatchCondition { get; internal set; }

		/// <summary>
		/// <see cref="CdpLldpInterfacesMapping"/>
		/// </summary>
		[Setting(Default = DefaultCdpLldpInterfacesMappingJson, AllowServerOverride = false,
		         ServiceRestartDependencies = new string[] { },
		         Description = "This settings allows to specify mapping between interfaces names returned via Meraki API (/devices/{serial}/lldpCdp) and SNMP.")]
		public string CdpLldpInterfacesMappingJson { get; internal set; }

		/// <summary>
		/// <see cref="DeviceWanPortsCountByModel"/>
		/// </summary>
		[Setting(Default = DefaultDeviceWanPortsCountByModelJson, AllowServerOverride = false,
		         ServiceRestartDependencies = new string[] { },
		         Description = "This settings allows to specify mapping between Meraki Device model and balsic WAN ports count.")]
		public string DeviceWanPortsCountByModelJson { get; internal set; }

		/// <summary>
		/// <see cref="UplinksInterfacesMapping"/>
		/// </summary>
		[Setting(Default = DefaultUplinksInterfacesMappingJson, AllowServerOverride = false,
		         ServiceRestartDependencies = new string[] { },
		         Description = "This settings allows to specify mapping between interfaces names returned via Meraki API (/organizations/{organizationId}/uplinks/statuses) and SNMP.")]
		public string UplinksInterfacesMappingJson { get; internal set; }
		
		/// <summary>
		/// Also exposed through IOrchestratorsMerakiSettings.PollingJobTimeout.
		/// </summary>
		[Setting(Default = "00:30:00", AllowServerOverride = true, Description = "Polling job timeout.")]
		public TimeSpan PollingJobTimeout { get; internal set; }

		/// <summary>
		///Where 3 is min rate limit and 1000 is max rate limit available for Page Size.
		/// </summary>
		[Setting(Default = 1000, AllowServerOverride = true, ServiceRestartDependencies = new string[] { },
			Description = "Meraki Orchestrator API Default Page Size for getting all elements. Allowed values from 3 to 1000.")]
		public int DefaultPageSize { get; internal set; }

		/// <summary>
		/// Changing this value lists both services as restart dependencies.
		/// </summary>
		[Setting(Default = "00:02:00", AllowServerOverride = true, ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
			Name = "Meraki Orchestrator HTTP Timeout", Description = "Meraki Orchestrator HTTP Requests Timeout")]
		public TimeSpan HttpTimeout { get; internal set; }

		/// <summary>
		/// Read through IOrchestratorsMerakiSettings to decide whether a warm spare failover
		/// triggers remapping.
		/// </summary>
		[Setting(Default = true, AllowServerOverride = true, ServiceRestartDependencies = new string[] { },
			Name = "Meraki Device Remap When WarmSpare Failover", Description = "If true, triggers Meraki device remapping when failover is detected on WarmSpare device.")]
		public bool DeviceRemapWhenWarmSpareFailOver { get; internal set; }

		/// <summary>
		/// Caps the remapping attempts.
		/// </summary>
		[Setting(Default = 3, AllowServerOverride = true, ServiceRestartDependencies = new string[] { },
			Name = "Meraki Device Remap Maximal Retry", Description = "The maximal number of retries for Meraki device remapping.")]
		public int DeviceRemapMaxRetry { get; internal set; }

		/// <summary>
		/// The empty default yields an empty DefaultSupportedDeviceTypes array, which the
		/// description defines as all types.
		/// </summary>
		[Setting(Default="", AllowServerOverride = false, ServiceRestartDependencies = new string[] { },
			Description = "This settings allows to specify supported Meraki device types separated by ';'. Valid types are wireless, appliance, switch, systemsManager, camera, cellularGateway, and sensor. Empty means all of above.")]
		public string DefaultSupportedDeviceTypesString { get; internal set; }

		/// <summary>
		/// Defines the time period after which an active TCP connection to Meraki Orchestrator is closed.
		/// </summary>
		[Setting(Default = "00:10:00", AllowServerOverride = true, ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
			Name = "Meraki Connection Lease Timeout", Description = "The time period in after which an active TCP connection to Meraki Orchestrator is closed.")]
		public TimeSpan ConnectionLeaseTimeout { get; internal set; }

		/// <summary>
		/// Defines how long a TCP connection to Meraki Orchestrator can be idle to be still considered reusable.
		/// </summary>
		[Setting(Default = "00:03:00", AllowServerOverride = true, ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
			Name = "Meraki Maximum Connection Idle Time", Description = "Determines how long a TCP connection to Meraki Orchestrator can be idle to be still considered reusable.")]
		public TimeSpan ConnectionMaxIdleTime { get; internal set; }

		/// <summary>
		/// Defines the maximum number of concurrent TCP connections (per Meraki Orchestrator server endpoint).
		/// </summary>
		[Setting(Default = 50, AllowServerOverride = true, ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
			Name = "Maximum number of concurrent TCP connections to Meraki Orchestrator", Description = "Determines the maximum number of concurrent TCP connections (per Meraki Orchestrator server endpoint).")]
		public int MaxConnectionsPerServer { get; internal set; }


		/// <summary>
		/// Splits on ';', drops blank entries and trims the rest. For example, " wireless;;switch "
		/// gives ["wireless", "switch"].
		/// </summary>
		public string[] DefaultSupportedDeviceTypes
		{
			get { return DefaultSupportedDeviceTypesString.Split(';').Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => t.Trim()).ToArray(); }
		}

		/// <summary>
		/// Parsed again on every read, so each caller gets a fresh dictionary and later edits to
		/// the JSON setting take effect.
		/// </summary>
		public IDictionary<string, IDictionary<string, string>> CdpLldpInterfacesMapping
		{
			get
			{
				return GetJsonSetting<IDictionary<string, IDictionary<string, string>>>(CdpLldpInterfacesMappingJson, DefaultCdpLldpInterfacesMappingJson, nameof(CdpLldpInterfacesMappingJson));
			}
		}

		/// <summary>
		/// Parsed on every read. An invalid value falls back to the default JSON table.
		/// </summary>
		public IDictionary<string, int> DeviceWanPortsCountByModel
		{
			get
			{
				return GetJsonSetting<IDictionary<string, int>>(DeviceWanPortsCountByModelJson, DefaultDeviceWanPortsCountByModelJson, nameof(DeviceWanPortsCountByModelJson));
			}
		}

		/// <summary>
		/// Parsed on every read, with the same fallback to the default on a parse error.
		/// </summary>
		public IDictionary<string, IDictionary<string, string>> UplinksInterfacesMapping
		{
			get
			{
				return GetJsonSetting<IDictionary<string, IDictionary<string, string>>>(UplinksInterfacesMappingJson, DefaultUplinksInterfacesMappingJson, nameof(UplinksInterfacesMappingJson));
			}
		}

		/// <summary>
		/// Parses value as T. On any exception it logs the setting name and parses defaultValue
		/// instead. An exception from the default itself is not caught and propagates.
		/// </summary>
		private T GetJsonSetting<T>(string value, string defaultValue, string settingName)
		{
			// Builds a new settings object on each call so the changes below do not alter the
			// shared defaults.
			JsonSerializerSettings jsonSerializerSettings = SerializationHelper.GetDefaultSettings();
			jsonSerializerSettings.TypeNameHandling = TypeNameHandling.Auto;
			jsonSerializerSettings.Formatting = Formatting.None;
			// Invariant culture keeps the parsing of numbers in the JSON independent of the server
			// locale.
			jsonSerializerSettings.Culture = CultureInfo.InvariantCulture;

			try
			{
				return SerializationHelper.FromJson<T>(value, jsonSerializerSettings);
			}
			catch (Exception e)
			{
				Log.Error($"An error occurred during parsing {settingName} setting.",e);
				// The default is a compile-time constant, so a bad configured value degrades to
				// the built-in mapping.
				return SerializationHelper.FromJson<T>(defaultValue, jsonSerializerSettings);
			}
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="OrchestratorsMerakiSettings"/> class from being created.
		/// </summary>
		private OrchestratorsMerakiSettings()
		{
		}
	}
}
