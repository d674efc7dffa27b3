using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Logging;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Core.DiscoveryPlugin.Activities;
using ValteMex.Orion.Core.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Models.DiscoveredObjects;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Discovery.Job;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.Orion.Core.DiscoveryPlugin
{
    /// <summary>
    /// The core discovery plug-in: finds which targets answer SNMP with one of the job's credentials,
    /// makes a node of each, and hands the nodes, their pollers and MAC addresses to its store.
    /// </summary>
    public class CoreDiscoveryPlugin : IDiscoveryPlugin, IBussinessLayerPostProcessing
    {
        public interface IStoreDiscoveryResult
        {
            void StoreCoreResult(StoredDiscoveryResult result);
        }

        public class StoredDiscoveryResult
        {
            public List<DiscoveredNode> DiscoveredNodes { get; set; }
            public List<DiscoveredVolume> DiscoveredVolumes { get; set; }
            public List<DiscoveredPoller> DiscoveredPollers { get; set; }
            public List<DiscoveredMACAddress> DiscoveredMACAddresses { get; set; }
        }

        public IStoreDiscoveryResult StorageManagerOutput { get; set; }

        public IList<Activity> GetDetectionDefinitions()
        {
            return new List<Activity> { new SnmpDetection() };
        }

        public IList<InventoryStep> GetInventoryDefinitions()
        {
            return new List<InventoryStep>
            {
                new VolumesSnmpInventoryStep(),
                new VolumesWmiInventoryStep(),
                new CpuMemorySnmpInventoryStep(),
                new CpuMemoryWmiInventoryStep()
            };
        }

        /// <summary>
        /// One node per endpoint the detection made a node of, numbered in scan order; the number is
        /// kept on the endpoint so that the other plug-ins' results name the same node.
        /// </summary>
        public DiscoveryPluginResultBase GetProfileResultFromDiscoveryRun(DiscoveryRun discoveryRun, DiscoveryJobContext jobContext)
        {
            if (discoveryRun == null || jobContext == null)
                return null;

            var result = new CoreDiscoveryPluginResult { ProfileId = jobContext.ProfileId };
            int nextId = 1;
            foreach (var endpoint in discoveryRun.Endpoints)
            {
                var feature = endpoint.GetFirstFeatureOfType<DiscoveredNodeFeature>();
                if (feature == null)
                    continue;
                if (!feature.NodeID.HasValue)
                    feature.NodeID = nextId;
                nextId = Math.Max(nextId, feature.NodeID.Value) + 1;

                var snmp = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
                var node = new DiscoveredNode
                {
                    NodeID = feature.NodeID.Value,
                    ProfileID = jobContext.ProfileId ?? 0,
                    IP = endpoint.IPAddress,
                    HostName = string.IsNullOrEmpty(feature.SysName) ? endpoint.IPAddress.ToString() : feature.SysName,
                    DNS = string.Empty,
                    SysName = feature.SysName,
                    SysObjectId = feature.SysObjectId,
                    SysDescription = feature.SysDescription,
                    SysServices = feature.SysServices,
                    Location = feature.Location,
                    Contact = feature.Contact,
                    CredentialId = feature.CredentialId,
                    SubType = feature.SubType,
                    MachineType = string.Empty
                };
                if (snmp != null)
                    node.SnmpVersion = snmp.Settings.ProtocolVersion;
                result.DiscoveredNodes.Add(node);

                var pollers = endpoint.GetFirstFeatureOfType<DiscoveredNodePollers>();
                if (pollers != null)
                {
                    result.DiscoveredPollers.AddRange(pollers.PollerTypes.Select(pollerType => new DiscoveredPoller
                    {
                        NetObjectID = node.NodeID,
                        NetObjectType = "N",
                        PollerType = pollerType,
                        ProfileID = jobContext.ProfileId
                    }));
                }
                result.DiscoveredMACAddresses.AddRange(feature.MACAddresses.Select(mac => new DiscoveredMACAddress
                {
                    DiscoveredNodeID = node.NodeID,
                    MACAddress = mac
                }));
            }
            return result;
        }

        public void ProcessDiscoveryResult(DiscoveryResultBase result)
        {
        }

        public void StoreDiscoveryResult(DiscoveryResultBase result)
        {
            var coreResult = result?.GetPluginResultOfType<CoreDiscoveryPluginResult>();
            if (coreResult == null || StorageManagerOutput == null)
                return;

            StorageManagerOutput.StoreCoreResult(new StoredDiscoveryResult
            {
                DiscoveredNodes = coreResult.DiscoveredNodes,
                DiscoveredVolumes = coreResult.DiscoveredVolumes,
                DiscoveredPollers = coreResult.DiscoveredPollers,
                DiscoveredMACAddresses = coreResult.DiscoveredMACAddresses
            });
        }
    }
}

namespace ValteMex.Orion.Core.DiscoveryPlugin.Activities
{
    /// <summary>
    /// Tries the job's SNMP credentials on the endpoint in order; the first that the agent answers
    /// makes the endpoint an SNMP node (system group read). When none answers, the last error (a
    /// timeout for a wrong community) is reported on the endpoint.
    /// </summary>
    public class SnmpDetection : Activity
    {
        private static readonly Log log = new Log();

        internal const string SysDescr = "1.3.6.1.2.1.1.1.0";
        internal const string SysObjectID = "1.3.6.1.2.1.1.2.0";
        internal const string SysContact = "1.3.6.1.2.1.1.4.0";
        internal const string SysName = "1.3.6.1.2.1.1.5.0";
        internal const string SysLocation = "1.3.6.1.2.1.1.6.0";
        internal const string SysServices = "1.3.6.1.2.1.1.7.0";

        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            var job = activityContext.ConfigurationManager.GetJobDescription<CoreDiscoveryPluginJobDescription>();
            var common = activityContext.ConfigurationManager.GetJobDescription<DiscoveryCommonSnmpConfiguration>();
            var credentials = job == null ? new List<SnmpCredentials>() : job.Credentials.OfType<SnmpCredentials>().ToList();
            if (credentials.Count == 0)
            {
                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.NotDiscovered, "No SNMP credentials to try."));
                return;
            }

            var globals = new SnmpGlobalSettings();
            if (common != null)
            {
                globals.MaxReplies = common.MaxSnmpReplies;
                globals.RequestRetries = common.SnmpRetries;
                globals.RequestTimeout = (int)common.SnmpTimeout.TotalMilliseconds;
            }

            string lastError = null;
            foreach (var credential in credentials)
            {
                var settings = new SnmpSettings
                {
                    TargetIP = endpoint.IPAddress,
                    AgentPort = common != null && common.SnmpPort != 0 ? (int)common.SnmpPort : 161,
                    ProtocolVersion = credential.Version
                };
                try
                {
                    var reply = SnmpHelper.Query(globals, settings, credential, SNMPQueryType.Get,
                        new[] { SysDescr, SysObjectID, SysName });
                    var node = endpoint.GetFirstFeatureOfTypeOrAddNew(() => new DiscoveredNodeFeature());
                    node.SubType = DiscoveredNodeSubType.SNMP;
                    node.CredentialId = credential.ID;
                    node.SysDescription = reply[0].Value;
                    node.SysObjectId = reply[1].Value;
                    node.SysName = reply[2].Value;
                    ReadOptional(globals, settings, credential, node);

                    endpoint.Protocols.Add(new DiscoveredSnmpContext { GlobalSettings = globals, Settings = settings, Credentials = credential });
                    endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Success));
                    return;
                }
                catch (Exception ex)
                {
                    lastError = ex.Message;
                    log.DebugFormat("SNMP credential {0} failed on {1}: {2}", credential.Name, endpoint.IPAddress, ex.Message);
                }
            }
            endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.NotDiscovered, lastError));
        }

        private static void ReadOptional(SnmpGlobalSettings globals, SnmpSettings settings, SnmpCredentials credential, DiscoveredNodeFeature node)
        {
            try
            {
                var reply = SnmpHelper.Query(globals, settings, credential, SNMPQueryType.Get, new[] { SysContact, SysLocation, SysServices });
                node.Contact = reply[0].Value;
                node.Location = reply[1].Value;
                node.SysServices = (int)reply[2].NumberValue;
            }
            catch (SnmpResponseException)
            {
                // An agent may leave the optional system values out.
            }
        }
    }

    /// <summary>
    /// Base of the core inventory steps that ask one MIB column of the node and record the poller
    /// type that reads it when the agent has it.
    /// </summary>
    public abstract class CoreSnmpColumnInventoryStep : InventoryStep
    {
        protected abstract string ColumnOid { get; }
        protected abstract string PollerType { get; }

        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
        }

        public override bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            return endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>() != null;
        }

        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            var snmp = endpoint.GetFirstProtocolOfType<DiscoveredSnmpContext>();
            var rows = SnmpHelper.GetSubTree(ColumnOid, snmp.GlobalSettings, snmp.Settings, (SnmpCredentials)snmp.Credentials,
                coid => true);
            if (rows.Count == 0)
            {
                endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.NotDiscovered));
                return;
            }
            endpoint.GetFirstFeatureOfTypeOrAddNew(() => new DiscoveredNodePollers()).AddPollerTypes(new[] { PollerType });
            endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.Success));
        }
    }

    /// <summary>
    /// Base of the core inventory steps over WMI, which need a WMI answer the SNMP detection never
    /// gives: they run only where a WMI context was found.
    /// </summary>
    public abstract class CoreWmiInventoryStep : InventoryStep
    {
        protected override DiscoveredElement GetTargetElement(DiscoveredEndpoint endpoint)
        {
            return endpoint;
        }

        public override bool ShouldExecute(DiscoveredEndpoint endpoint)
        {
            return endpoint.GetFirstProtocolOfType<DiscoveredWmiContext>() != null;
        }

        protected override void Execute(ActivityContext activityContext, DiscoveredEndpoint endpoint)
        {
            endpoint.AddActivityResult(GetBasicResult(DiscoveryOutcome.NotSucceeded, "WMI inventory is not supported."));
        }
    }

    public class VolumesSnmpInventoryStep : CoreSnmpColumnInventoryStep
    {
        protected override string ColumnOid => "1.3.6.1.2.1.25.2.3.1.3";
        protected override string PollerType => "V.Details.SNMP.Generic";
    }

    public class CpuMemorySnmpInventoryStep : CoreSnmpColumnInventoryStep
    {
        protected override string ColumnOid => "1.3.6.1.2.1.25.3.3.1.2";
        protected override string PollerType => "N.Cpu.SNMP.HrProcessorLoad";
    }

    public class VolumesWmiInventoryStep : CoreWmiInventoryStep
    {
    }

    public class CpuMemoryWmiInventoryStep : CoreWmiInventoryStep
    {
    }
}
