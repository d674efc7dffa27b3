using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.NPM.Common.Models.Discovery;
using ValteMex.NPM.DiscoveryPlugin.Activities;
using ValteMex.NPM.DiscoveryPlugin.Features;
using ValteMex.Orion.Core.DiscoveryPlugin;
using ValteMex.Orion.Core.Models.Discovery;
using ValteMex.Orion.Core.Models.Interfaces;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Discovery.Contract;
using ValteMex.Orion.Discovery.Contract.DiscoveryPlugin;
using ValteMex.Orion.Discovery.Contract.Enums;
using ValteMex.Orion.Discovery.Contract.Features;
using ValteMex.Orion.Discovery.Contract.Inventory;
using ValteMex.Orion.Discovery.Contract.Protocols;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NPM.DiscoveryPlugin
{
    public class NPMDiscoveryPluginConfiguration : DiscoveryPluginConfigurationBase
    {
    }

    public class NPMDiscoveryPluginJobDescription : DiscoveryPluginJobDescriptionBase
    {
    }

    /// <summary>
    /// The interfaces found on the nodes of a scan.
    /// </summary>
    public class NPMDiscoveryPluginResult : DiscoveryPluginResultBase
    {
        public NPMDiscoveryPluginResult()
        {
            DiscoveredInterfaces = new List<DiscoveredInterface>();
        }

        public int? ProfileId { get; set; }

        public List<DiscoveredInterface> DiscoveredInterfaces { get; set; }

        public override string PluginShortName
        {
            get { return "NPM"; }
        }

        public override IEnumerable<IDiscoveredObject> GetDiscoveredObjects()
        {
            return Enumerable.Empty<IDiscoveredObject>();
        }
    }

    /// <summary>
    /// The interface plug-in: reads the interface table of each SNMP node and hands the interfaces,
    /// numbered over the whole scan, to its store.
    /// </summary>
    public class NPMDiscoveryPlugin : IDiscoveryPlugin
    {
        public interface IStoreNPMDiscoveryResult
        {
            void StoreNPMResult(NPMDiscoveryPluginResult result);
        }

        public IStoreNPMDiscoveryResult StorageManager { get; set; }

        public IList<Activity> GetDetectionDefinitions()
        {
            return new List<Activity>();
        }

        public IList<InventoryStep> GetInventoryDefinitions()
        {
            return new List<InventoryStep> { new InterfacesSnmpInventoryStep() };
        }

        /// <summary>
        /// Interfaces of the endpoints the core plug-in made nodes of; the core plug-in's result must
        /// be read first, since it numbers the nodes.
        /// </summary>
        public DiscoveryPluginResultBase GetProfileResultFromDiscoveryRun(DiscoveryRun discoveryRun, DiscoveryJobContext jobContext)
        {
            if (discoveryRun == null || jobContext == null)
                return null;

            var result = new NPMDiscoveryPluginResult { ProfileId = jobContext.ProfileId };
            int nextId = 1;
            foreach (var endpoint in discoveryRun.Endpoints)
            {
                var nodeId = endpoint.GetNodeID();
                var interfaces = endpoint.GetFirstFeatureOfType<DiscoveredInterfaces>();
                if (nodeId == null || interfaces == null)
                    continue;
                foreach (var discoveredInterface in interfaces.Interfaces)
                {
                    discoveredInterface.DiscoveredNodeID = nodeId.Value;
                    discoveredInterface.DiscoveredInterfaceID = nextId++;
                    result.DiscoveredInterfaces.Add(discoveredInterface);
                }
            }
            return result;
        }

        public void StoreDiscoveryResult(DiscoveryResultBase result)
        {
            var npmResult = result?.GetPluginResultOfType<NPMDiscoveryPluginResult>();
            if (npmResult == null || StorageManager == null)
                return;
            StorageManager.StoreNPMResult(npmResult);
        }
    }
}

namespace ValteMex.NPM.DiscoveryPlugin.Features
{
    public class DiscoveredInterfaces : DiscoveredFeatureBase
    {
        public override string ElementName => "NPM.Interfaces";

        public List<DiscoveredInterface> Interfaces { get; } = new List<DiscoveredInterface>();
    }
}

namespace ValteMex.NPM.DiscoveryPlugin.Activities
{
    /// <summary>
    /// Reads ifTable (and ifName / ifAlias from ifXTable where the agent has it) of an SNMP node.
    /// </summary>
    public class InterfacesSnmpInventoryStep : InventoryStep
    {
        private const string IfIndex = "1.3.6.1.2.1.2.2.1.1";
        private const string IfDescr = "1.3.6.1.2.1.2.2.1.2";
        private const string IfType = "1.3.6.1.2.1.2.2.1.3";
        private const string IfPhysAddress = "1.3.6.1.2.1.2.2.1.6";
        private const string IfAdminStatus = "1.3.6.1.2.1.2.2.1.7";
        private const string IfOperStatus = "1.3.6.1.2.1.2.2.1.8";
        private const string IfName = "1.3.6.1.2.1.31.1.1.1.1";
        private const string IfAlias = "1.3.6.1.2.1.31.1.1.1.18";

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
            var credentials = (SnmpCredentials)snmp.Credentials;
            var table = SnmpHelper.GetTable(new[] { IfIndex, IfDescr, IfType, IfPhysAddress, IfAdminStatus, IfOperStatus },
                snmp.GlobalSettings, snmp.Settings, credentials);
            var names = ReadColumn(IfName, snmp, credentials);
            var aliases = ReadColumn(IfAlias, snmp, credentials);

            var feature = endpoint.GetFirstFeatureOfTypeOrAddNew(() => new DiscoveredInterfaces());
            for (int row = 0; row < table[0].Length; row++)
            {
                var index = table[0][row].OID;
                int ifIndex;
                if (!int.TryParse(index, out ifIndex))
                    continue;
                string ifName, ifAlias;
                names.TryGetValue(index, out ifName);
                aliases.TryGetValue(index, out ifAlias);
                feature.Interfaces.Add(new DiscoveredInterface
                {
                    InterfaceIndex = ifIndex,
                    InterfaceName = table[2][row]?.Value ?? ifName ?? string.Empty,
                    InterfaceType = table[3][row] != null ? (int)table[3][row].NumberValue : 0,
                    PhysicalAddress = table[4][row]?.HexValue ?? string.Empty,
                    AdminStatus = table[5][row] != null ? (int)table[5][row].NumberValue : 0,
                    OperStatus = table[6][row] != null ? (int)table[6][row].NumberValue : 0,
                    IfName = ifName ?? string.Empty,
                    InterfaceAlias = ifAlias ?? string.Empty,
                    IsSelected = true,
                    Pollers = new List<string>()
                });
            }
            endpoint.AddActivityResult(GetBasicResult(feature.Interfaces.Count > 0 ? DiscoveryOutcome.Success : DiscoveryOutcome.NotDiscovered));
        }

        private static Dictionary<string, string> ReadColumn(string column, DiscoveredSnmpContext snmp, SnmpCredentials credentials)
        {
            var values = new Dictionary<string, string>();
            List<Net.SNMP.COID> column_;
            try
            {
                column_ = SnmpHelper.GetSubTree(column, snmp.GlobalSettings, snmp.Settings, credentials);
            }
            catch (SnmpSubTreeResponseException ex)
            {
                column_ = ex.PartialResult;
            }
            foreach (var coid in column_)
            {
                values[coid.OID.Substring(column.Length + 1)] = coid.Value;
            }
            return values;
        }
    }
}
