/*
 * Serializable snapshot of one agent: identity, host, polling engine, raw numeric agent and
 * connection status codes with their messages, OS details and its plugins. Plugins sit in a
 * private serialized list that callers read through a read-only view and extend one at a time.
 * GetMissingPlugins compares required plugin IDs with plugins whose status counts as deployment
 * finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using ValteMex.AgentManagement.Contract;
using ValteMex.AgentManagement.Contract.Models;

namespace ValteMex.Orion.Core.Common.Agent
{
    [DataContract(Name = "AgentInfo", Namespace = "http://schemas.valtemex.com/2008/Core"), System.Serializable]
    public class AgentInfo
    {
        [DataMember]
        public string Uri { get; set; }

        [DataMember]
        public int AgentId { get; set; }

        [DataMember]
        public bool AutoUpdateEnabled { get; set; }

        [DataMember]
        public AgentType Type { get; set; }

        [DataMember]
        public Guid AgentGuid { get; set; }

        [DataMember]
        public int? NodeID { get; set; }

        [DataMember]
        public string NodeSubType { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public string IPAddress { get; set; }

        [DataMember]
        public int PollingEngineId { get; set; }

        /// <summary>
        /// Holds a raw AgentStatus code as an int; the deployment classes cast it to the enum and
        /// treat values without a match as unknown.
        /// </summary>
        [DataMember]
        public int AgentStatus { get; set; }

        [DataMember]
        public string AgentStatusMessage { get; set; }

        [DataMember]
        public int ConnectionStatus { get; set; }

        [DataMember]
        public string ConnectionStatusMessage { get; set; }

        [DataMember]
        public OsType OsType { get; set; }

        [DataMember]
        public string OsDistro { get; set; }

        [DataMember]
        public Version OsVersion { get; set; }

        /// <summary>
        /// The field itself is the data member, so plugins travel with the serialized object even
        /// though no public setter exists.
        /// </summary>
        [DataMember]
        private readonly List<AgentPluginInfo> _plugins = new List<AgentPluginInfo>();

        /// <summary>
        /// Wraps the list without copying, so plugins added later through AddPlugin show up in
        /// views already handed out.
        /// </summary>
        public IEnumerable<AgentPluginInfo> Plugins => _plugins.AsReadOnly();

        public void AddPlugin(AgentPluginInfo plugin)
        {
            _plugins.Add(plugin);
        }

        /// <summary>
        /// Marked obsolete with error set to true, so any call to it fails to compile.
        /// </summary>
        [Obsolete("Core-Split cleanup. If you need this member please contact Core team", true)]
        public void AddPlugins(IEnumerable<AgentPluginInfo> plugins)
        {
            _plugins.AddRange(plugins);
        }

        /// <summary>
        /// This static list is shared by all instances. It includes ModuleError and Unknown, so
        /// such plugins count as present. Plugins still downloading, installing or pending
        /// installation are not in it, so they count as missing.
        /// </summary>
        public static readonly List<int> PluginDeploymentFinishedStatuses = new List<int>()
        {
            (int)AgentPluginModuleStatus.Uptodate,
            (int)AgentPluginModuleStatus.Outdated,
            (int)AgentPluginModuleStatus.Unsupported,
            (int)AgentPluginModuleStatus.MissingServicePack,
            (int)AgentPluginModuleStatus.Unknown,
            (int)AgentPluginModuleStatus.ModuleError,
        };

        /// <summary>
        /// Returns each required ID with no finished plugin of that ID, keeping order and
        /// duplicates. Example: required {A, B}, A Uptodate and B DownloadInProgress gives [B]. IDs
        /// are compared case-sensitively.
        /// </summary>
        public List<string> GetMissingPlugins(IEnumerable<string> requiredPlugins)
        {
            List<AgentPluginInfo> installedPlugins = Plugins
                .Where(p => PluginDeploymentFinishedStatuses.Contains(p.Status))
                .ToList();

            return requiredPlugins
                .Where(
                    req => installedPlugins
                        .All(p => p.PluginId != req))
                .ToList();
        }

        /// <summary>
        /// True only for MacOs and Linux agents; every other OS type gives false.
        /// </summary>
        public bool UseJsonFormat => OsType == OsType.MacOs || OsType == OsType.Linux;
    }
}
