/*
 * Holds the orchestrator integration's settings as a lazily created singleton. Each property
 * carries a Setting attribute that declares its default, display name, whether a server may
 * override it and which services are tied to it. The two interface-mapping settings are stored as
 * JSON strings; their dictionary properties parse the string on every read through GetJsonSetting,
 * which falls back to the built-in sample text when the stored text cannot be parsed.
 */
using Newtonsoft.Json;
using ValteMex.Logging;
using ValteMex.Orion.Orchestrators.Common.Enums;
using ValteMex.Orion.Orchestrators.Common.API.Caching;
using ValteMex.Orion.Orchestrators.Common.API.RateLimiting;
using ValteMex.Orion.Core.Common.REST;
using ValteMex.Serialization.Json;
using ValteMex.Settings;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ValteMex.Orion.Orchestrators.VeloCloud.Common
{
    [SettingGroup("Orchestrators.VeloCloud")]
    public class OrchestratorsVeloCloudSettings
        : SettingsBase, IOrchestratorsVeloCloudSettings
    {
        #region Private consts

        /// <summary>
        /// Default for the per-model mapping: the whole sample sits inside a JSON block comment, so
        /// it holds no active entry until the comment markers are removed and the entries edited.
        /// Shape is model name to an object of API interface name to SNMP interface name.
        /// </summary>
        private const string DefaultApiToSnmpInterfacesMappingByModelJson = "/* This is sample mapping. Uncomment and edit appropriate to your specific case: {" +
                "    \"Model_1\":{" +
                "        \"API_Interface_1_1\":\"SNMP_Interface_1_1\"," +
                "        \"API_Interface_1_N\":\"SNMP_Interface_1_N\"" +
                "    }," +
                "    \"Model_N\":{" +
                "        \"API_Interface_N_1\":\"SNMP_Interface_N_1\"," +
                "        \"API_Interface_N_N\":\"SNMP_Interface_N_N\"" +
                "    }" +
                "} */";

        /// <summary>
        /// Same shape keyed by node id; once uncommented the placeholders must become integer node
        /// ids, e.g. {"12":{"GE1":"Gi0/1"}}, because the parsed dictionary is keyed by int.
        /// </summary>
        private const string DefaultApiToSnmpInterfacesMappingByNodeIdJson = "/* This is sample mapping. Uncomment and edit appropriate to your specific case: {" +
                "    <NodeID_1>:{" +
                "        \"API_Interface_1\":\"SNMP_Interface_1\"," +
                "        \"API_Interface_N\":\"SNMP_Interface_N\"" +
                "    }," +
                "    <NodeID_N>:{" +
                "        \"API_Interface_N_1\":\"SNMP_Interface_N_1\"," +
                "        \"API_Interface_N_N\":\"SNMP_Interface_N_N\"" +
                "    }" +
                "} */";
        #endregion

        #region Private properties

        /// <summary>
        /// Shared by every parse failure reported from GetJsonSetting.
        /// </summary>
        private static readonly Log Log = new Log();

        /// <summary>
        /// Lazy with default thread safety runs the private constructor once, on the first read of
        /// Instance.
        /// </summary>
        private static readonly Lazy<OrchestratorsVeloCloudSettings> instance = new Lazy<OrchestratorsVeloCloudSettings>(() => new OrchestratorsVeloCloudSettings());
        #endregion

        #region Constructor

        /// <summary>
        /// Private, so Instance is the only way to obtain the object.
        /// </summary>
        private OrchestratorsVeloCloudSettings() { }
        #endregion

        #region IOrchestratorsVeloCloudSettings implementation

        public static OrchestratorsVeloCloudSettings Instance { get => instance.Value; }

        /// <summary>
        /// Default 443, the standard HTTPS port.
        /// </summary>
        [Setting(
            @default: 443,
            AllowServerOverride = true,
            Name = "VeloCloud Orchestrator HTTP port",
            Description = "Configure HTTP port to be used for VeloCloud Orchestrator.")]
        public int HttpPort { get; internal set; }

        /// <summary>
        /// Default "12:00:00" parses as 12 hours, inside the 24-hour ceiling its description
        /// recommends; the listed services are declared as needing a restart when it changes.
        /// </summary>
        [Setting(
            @default: "12:00:00",
            AllowServerOverride = true,
            Name = "Auth Cookie Expiration",
            Description = "How often to login again to VeloCloud device (recommended 24h or less)",
            ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWCollectorService", "SWJobEngineSvc2" })]
        public TimeSpan AuthCookieExpiration { get; set; }

        [Setting(
            @default: OrchestratorNodeMatchCondition.Default,
            AllowServerOverride = true,
            Name = "VeloCloud Orchestrator <-> Node Match Condition",
            Description = "Specifies properties by which VeloCloud Orchestrator <-> Node matching should be performed. " +
                "*Strict means by all (SysName, Ip, Mac). " +
                "*Default means Strict, if no match - by ((SysName or Ip) and Mac), if no match - just by Mac.")]
        public OrchestratorNodeMatchCondition OrchestratorNodeMatchCondition { get; internal set; }

        #region RateLimtiterSettings

        /// <summary>
        /// With RequestsLimit the defaults allow 250 requests per 5 seconds, about 50 per second,
        /// per deployment.
        /// </summary>
        [Setting(
            @default: "00:00:05",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
            Name = "VeloCloud Orchestrator Requests Limitation Period",
            Description = "The period for RequestsLimit. Value less or equal '00:00:00' means unlimited.")]
        public TimeSpan RequestsLimitationPeriod { get; internal set; }

        [Setting(
            @default: 250,
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
            Name = "VeloCloud Orchestrator Requests Limit",
            Description = "Limits the number of requests to VeloCloud Orchestrator per RequestsLimitPeriod (for single deployment). Value less or equal '0' means unlimited.")]
        public int RequestsLimit { get; internal set; }

        [Setting(
            @default: 2,
            AllowServerOverride = true,
            Name = "VeloCloud Orchestrator Request Attempts Count",
            Description = "The number of VeloCloud Orchestrator request attempts. Negative value will be considered as '0'.")]
        public int RequestRetries { get; internal set; }

        /// <summary>
        /// Default one minute; it is a duration, independent of the retry count above.
        /// </summary>
        [Setting(
            @default: "00:01:00",
            AllowServerOverride = true,
            Name = "VeloCloud Orchestrator Request Max Wait Time",
            Description = "The maximum wait time for performing VeloCloud Orchestrator request with rate limiting. Value less or equal '00:00:00' means 'no wait'.")]
        public TimeSpan RequestMaxWait { get; internal set; }
        #endregion

        #region CacheTimeToLiveSettings

        /// <summary>
        /// Default "-00:01:00" is negative, so by its description the TTL follows the calling
        /// poller's interval rather than one minute; "00:00:00" would disable the cache instead.
        /// </summary>
        [Setting(
            @default: "-00:01:00",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "SWJobEngineSvc2" },
            Name = "VeloCloud Orchestrator Polling Requests Cache Time to Live",
            Description = "Time to live for the polling requests cache item. " +
            "Value equal to '00:00:00' means that cache is disabled. Value less than '00:00:00' means that TimeToLive is equal to the polling interval of a poller that makes the request. " +
            "*If the polling request with longer TTL matches the already cached polling/inventory request, shorter TTL will be prioritized.")]
        public TimeSpan PollingRequestsCacheTimeToLive { get; internal set; }

        /// <summary>
        /// Default five minutes is positive, so inventory caching is on by default.
        /// </summary>
        [Setting(
            @default: "00:05:00",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "SWJobEngineSvc2" },
            Name = "VeloCloud Orchestrator Inventory Requests Cache Time to Live",
            Description = "Time to live for the inventory requests cache item. Value less or equal '00:00:00' means that cache is disabled. *If the inventory request with longer TTL matches the already cached polling/inventory request, shorter TTL will be prioritized.")]
        public TimeSpan InventoryRequestsCacheTimeToLive { get; internal set; }
        #endregion

        [Setting(
            @default: "00:30:00",
            AllowServerOverride = true,
            Description = "Polling job timeout.")]
        public TimeSpan PollingJobTimeout { get; internal set; }

        /// <summary>
        /// Default two minutes per HTTP request, well under the 30-minute polling job timeout
        /// above.
        /// </summary>
        [Setting(
            @default: "00:02:00",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
            Name = "VeloCloud Orchestrator HTTP Timeout",
            Description = "VeloCloud Orchestrator HTTP Requests Timeout")]
        public TimeSpan HttpTimeout { get; internal set; }

        /// <summary>
        /// Default ten minutes, longer than the three-minute idle limit below, so by these
        /// descriptions a busy connection is closed after ten minutes while an idle one stops being
        /// reused after three.
        /// </summary>
        [Setting(
            @default: "00:10:00",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
            Name = "VeloCloud Connection Lease Timeout",
            Description = "The time period in after which an active TCP connection to VeloCloud Orchestrator is closed.")]
        public TimeSpan ConnectionLeaseTimeout { get; internal set; }

        [Setting(
            @default: "00:03:00",
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
            Name = "VeloCloud Maximum Connection Idle Time",
            Description = "Determines how long a TCP connection to VeloCloud Orchestrator can be idle to be still considered reusable.")]
        public TimeSpan ConnectionMaxIdleTime { get; internal set; }

        /// <summary>
        /// The limit applies per orchestrator endpoint, so two orchestrators may each use up to 50
        /// connections.
        /// </summary>
        [Setting(
            @default: 50,
            AllowServerOverride = true,
            ServiceRestartDependencies = new[] { "OrionModuleEngine", "SWJobEngineSvc2" },
            Name = "Maximum number of concurrent TCP connections to VeloCloud Orchestrator",
            Description = "Determines the maximum number of concurrent TCP connections (per VeloCloud Orchestrator server endpoint).")]
        public int MaxConnectionsPerServer { get; internal set; }

        /// <summary>
        /// Empty restart list; the parsed dictionary re-reads this string on every access.
        /// </summary>
        [Setting(
            @default: DefaultApiToSnmpInterfacesMappingByModelJson,
            AllowServerOverride = false,
            ServiceRestartDependencies = new string[] { },
            Description = "This settings allows to specify mapping between interfaces names returned via VeloCloud API and SNMP for specific Edge models.")]
        public string ApiToSnmpInterfacesMappingByModelJson { get; internal set; }

        [Setting(
            @default: DefaultApiToSnmpInterfacesMappingByNodeIdJson,
            AllowServerOverride = false,
            ServiceRestartDependencies = new string[] { },
            Description = "This settings allows to specify mapping between interfaces names returned via VeloCloud API and SNMP for specific nodes.")]
        public string ApiToSnmpInterfacesMappingByNodeIdJson { get; internal set; }

        /// <summary>
        /// Re-parsed on every read, so callers that use it repeatedly should keep the result; with
        /// an invalid stored string each read also logs an error and parses the default text
        /// instead.
        /// </summary>
        public IDictionary<string, IDictionary<string, string>> ApiToSnmpInterfacesMappingByModel =>
            GetJsonSetting<IDictionary<string, IDictionary<string, string>>>(
                value: ApiToSnmpInterfacesMappingByModelJson,
                defaultValue: DefaultApiToSnmpInterfacesMappingByModelJson,
                settingName: nameof(ApiToSnmpInterfacesMappingByModelJson));

        /// <summary>
        /// JSON object keys are strings, so each must convert to int, e.g. "12"; a non-numeric key
        /// makes parsing throw and sends the read to the default text.
        /// </summary>
        public IDictionary<int, IDictionary<string, string>> ApiToSnmpInterfacesMappingByNodeId =>
            GetJsonSetting<IDictionary<int, IDictionary<string, string>>>(
                value: ApiToSnmpInterfacesMappingByNodeIdJson,
                defaultValue: DefaultApiToSnmpInterfacesMappingByNodeIdJson,
                settingName: nameof(ApiToSnmpInterfacesMappingByNodeIdJson));

        #endregion

        #region Private methods

        /// <summary>
        /// Parses value as T; if that throws, logs the failure with settingName and parses
        /// defaultValue instead. An exception from parsing the default is not caught here, so it
        /// reaches the caller.
        /// </summary>
        private T GetJsonSetting<T>(string value, string defaultValue, string settingName)
        {
            var settings = SerializationHelper.GetDefaultSettings();
            // No type metadata in the JSON is honoured, so it cannot choose the concrete types
            // created; the invariant culture keeps number parsing independent of the machine
            // locale.
            settings.TypeNameHandling = TypeNameHandling.None;
            settings.Formatting = Formatting.None;
            settings.Culture = CultureInfo.InvariantCulture;

            try
            {
                return SerializationHelper.FromJson<T>(value, settings);
            }
            catch (Exception ex)
            {
                Log.Error($"An error occurred during parsing {settingName} setting.", ex);
                return SerializationHelper.FromJson<T>(defaultValue, settings);
            }
        }
        #endregion
    }
}
