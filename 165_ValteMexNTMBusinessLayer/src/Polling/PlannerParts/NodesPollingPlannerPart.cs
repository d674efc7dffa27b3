/*
 * Turns each row of the DiscoveredNodes table into a RemoteTarget and chooses the poller pairs it
 * gets. Plan checks its arguments, reads the node rows, and maps each node ID to the poller types
 * stored for it plus role pollers added here. GetTargets then sets the SNMP version and credential
 * from the node subtype and appends each kept target to existingTargets. ConfigurePollerPairs maps
 * the raw poller names onto wrapper pollers and their settings, and ConfigureL2Settings picks the
 * Layer 2 pollers. SNMP rows whose version cannot be used, and subtypes other than VMWare, SNMP
 * and WMI, add no target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using ValteMex.NTM.Data;
using ValteMex.NTM.Data.Storages;
using ValteMex.NTM.Data.Models.Discovery;
using ValteMex.NTM.Common;
using ValteMex.NTM.Pollers;
using ValteMex.NTM.Pollers.Planning;
using ValteMex.NTM.Pollers.Roles.Router;
using ValteMex.Orion.Core.Models.Credentials;
using ValteMex.Orion.Core.Pollers.Node.IPAddresses.Settings;
using ValteMex.Orion.Core.Pollers.Topology.Settings;
using ValteMex.Topology.Pollers.Settings;
using ValteMex.Orion.Pollers.Framework;

namespace ValteMex.NTM.BusinessLayer.Polling.PlannerParts
{
    /// <summary>
    /// Plans which nodes will be polled and creates poller pairs if needed.
    /// </summary>
    sealed class NodesPollingPlannerPart : IPollingPlannerPart
    {
        /// <summary>
        /// DefaultStorage is required because both the SQL query and the data accessor factory use
        /// it; any other StoreBase raises ArgumentException.
        /// </summary>
        public void Plan(StoreBase store, List<RemoteTarget> existingTargets)
        {
            if (store == null)
            {
                throw new ArgumentNullException("store");
            }

            if (existingTargets == null)
            {
                throw new ArgumentNullException("existingTargets");
            }

            if (!(store is DefaultStorage))
            {
                throw new ArgumentException("store");
            }

            var defaultStorage = store as DefaultStorage;

            // The node rows are read once and shared by the map and by GetTargets, so every NodeID
            // that GetTargets looks up has an entry in the map.
            DataTable nodesTable = GetNodesTable(defaultStorage);
            Dictionary<int, List<string>> pollersMap = GetNodePollerMap(defaultStorage, nodesTable);

            GetTargets(existingTargets, nodesTable, pollersMap);
        }

        /// <summary>
        /// Takes the prepared table and map, so it can run without storage. pollersMap must hold
        /// every NodeID in the table, or the indexer below throws KeyNotFoundException. The casts
        /// expect non-null column values, and DBNull makes them throw InvalidCastException.
        /// </summary>
        internal void GetTargets(List<RemoteTarget> existingTargets, DataTable nodesTable, Dictionary<int, List<string>> pollersMap)
        {
            foreach (DataRow row in nodesTable.Rows)
            {
                var target = new RemoteTarget((string)row["IPAddress"])
                {
                    NodeId = (int)row["NodeID"]
                };

                NetObjectType targetType;
                // A Subtype that does not parse falls back to VMWare, so such a node is still
                // added, with no credential ID.
                if (!Enum.TryParse<NetObjectType>((string)row["Subtype"], out targetType))
                {
                    targetType = NetObjectType.VMWare;
                }
                target.Type = targetType;

                switch (targetType)
                {
                    case NetObjectType.VMWare:
                        // Discovery doesn't know about CredentialId and can't set it
                        target.CredentialId = null;
                        break;

                    case NetObjectType.SNMP:
                        SNMPVersion snmpVersion;
                        // Example: "SNMP2c" sets SnmpVersion to SNMP2c and CredentialId from
                        // CredentialsID. A value that does not parse reaches continue, which moves
                        // the enclosing foreach to the next row, so that node gets no target.
                        if (!Enum.TryParse<SNMPVersion>((string)row["SnmpVersion"], out snmpVersion))
                        {
                            continue; // no recognition no poller
                        }
                        
                        switch (snmpVersion)
                        {
                            case SNMPVersion.SNMP1:
                                target.SnmpVersion = SNMPVersion.SNMP1;
                                target.CredentialId = (int)row["CredentialsID"];
                                break;
                            case SNMPVersion.SNMP2c:
                                target.SnmpVersion = SNMPVersion.SNMP2c;
                                target.CredentialId = (int)row["CredentialsID"];
                                break;
                            case SNMPVersion.SNMP3:
                                target.SnmpVersion = SNMPVersion.SNMP3;
                                target.CredentialId = (int)row["CredentialsID"];
                                break;
                            // Version values other than the three handled above also skip the row
                            // through the foreach continue.
                            default:
                                continue;
                        }
                        break;

                    case NetObjectType.WMI:
                        target.CredentialId = (int)row["CredentialsID"];
                        break;

                    // Any other parsed subtype adds no target for the row.
                    default:
                        continue;
                }

                // Pairs are set up before the target is added, so every target in existingTargets
                // already carries its poller pairs.
                ConfigurePollerPairs(target, pollersMap[(int)row["NodeID"]]);

                existingTargets.Add(target);
            }
        }

        public string Description { get { return KnownPollingPlanners.NodePollingPlanner; } }

        #region Private Methods
        private DataTable GetNodesTable(DefaultStorage storage)
        {
            var sqlHelper = new SqlHelper(storage.Connection);

            // DISTINCT removes only whole-row duplicates. Making NodeID the primary key requires
            // NodeID to be unique across the returned rows, which also keeps the ToDictionary in
            // GetNodePollerMap free of duplicate keys.
            var result = sqlHelper.ExecuteDataTable(@"SELECT DISTINCT NodeID, IPAddress, Subtype, SnmpVersion, CredentialsID
                        FROM DiscoveredNodes");
            result.PrimaryKey = new DataColumn[] { result.Columns[0] };

            return result;
        }

        private Dictionary<int, List<string>> GetNodePollerMap(DefaultStorage storage, DataTable nodesTable)
        {
            var daFactory = new DirectDataAccessorsFactory();
            daFactory.Initialize(storage);
            var pollersDAL = daFactory.GetDataAccessor<Data.DAL.Discovery.Contracts.IDiscoveredPollersDataAccessor>();

            // Runs one accessor query per node row for pollers stored under the "N" net-object
            // kind. The list order follows the accessor result, then the roles appended here.
            return nodesTable.Rows
                .Cast<DataRow>()
                .ToDictionary<DataRow, int, List<string>>(
                    row => (int)row["NodeID"],
                    row => 
                    {
                        var pollers = pollersDAL
                            .GetStoredPollersAssociatedWithNetObject((int)row["NodeID"], "N")
                            .Select(poller => poller.PollerType)
                            .ToList();

                        NetObjectType nodeType;
                        // Uses the same VMWare fallback as GetTargets, so both methods treat an
                        // unparsable subtype the same way.
                        if (!Enum.TryParse((string)row["Subtype"], out nodeType))
                        {
                            nodeType = NetObjectType.VMWare;
                        }

                        // Example: an SNMP node with stored [ipNetToMedia] maps to [ipNetToMedia,
                        // Firewall, Printer, VoIP]. A node of another subtype gets only VoIP
                        // appended. Because of this, every target that is added receives a VoIP
                        // pair.
                        if (nodeType == NetObjectType.SNMP)
                        {
                            pollers.AddRange(new[]
                            {
                                "N.Roles.SNMP.Firewall",
                                "N.Roles.SNMP.Printer"
                            });
                        }

                        pollers.Add("N.Roles.SNMP.VoIP");

                        return pollers;
                    });
        }

        /// <summary>
        /// Each check uses Contains, so a poller name listed twice still gives one pair per check.
        /// The pairs are added in the order of the checks below, not in list order.
        /// </summary>
        private void ConfigurePollerPairs(RemoteTarget target, List<string> pollers)
        {
            // L2
            if (pollers.Contains("N.Topology_Layer2.SNMP.Dot1qTpFdb") ||
                pollers.Contains("N.Topology_Layer2.SNMP.Dot1dTpFdb") ||
                pollers.Contains("N.Topology_Layer2.SNMP.Dot1qTpFdbNoVLANs") ||
                pollers.Contains("N.Topology_Layer2.SNMP.Dot1dTpFdbNoVLANs") ||
                pollers.Contains("N.Topology_Vlans.SNMP.Dot1q") ||
                pollers.Contains("N.Topology_Vlans.SNMP.VtpVlan") ||
                pollers.Contains("N.Topology_CDP.SNMP.cdpCacheTable") ||
                pollers.Contains("N.Topology_LLDP.SNMP.lldpRemoteSystemsData") ||
                pollers.Contains("N.Topology_PortsMap.SNMP.Dot1dBase") ||
                pollers.Contains("N.Topology_PortsMap.SNMP.Dot1dBaseNoVLANs") ||
                pollers.Contains("N.Topology_Vlans.SNMP.HpVlan") ||
                pollers.Contains("N.Topology_PortsMap.SNMP.HP") ||
                pollers.Contains("N.Topology_Vlans.SNMP.AlliedTelesis") ||
                pollers.Contains("N.Topology_PortsMap.SNMP.AlliedTelesis") ||
                pollers.Contains("N.Topology_Vlans.SNMP.3Com") ||
                pollers.Contains("N.Topology_PortsMap.SNMP.3Com") ||
                pollers.Contains("N.Topology_Vlans.SNMP.JuniperExVlan") ||
                pollers.Contains("N.Topology_PortsMap.SNMP.JuniperExVlan") ||
                pollers.Contains("N.Topology_STP.SNMP.Dot1dStp")
                )
            {
                // Any single Layer 2, VLAN, CDP, LLDP, ports-map or STP poller from the list above
                // produces one Layer2Wrapper pair whose settings name the chosen pollers.
                target.PollerPairs.Add(
                    new Tuple<string, PollerSettingsBase>("N.Topology.SNMP.Layer2Wrapper", ConfigureL2Settings(pollers)));
            }

            // L3
            if (pollers.Contains("N.Topology_Layer3.SNMP.ipNetToMedia"))
            {
                // The Layer 3 wrapper always gets ipNetToMedia as its inner poller type, the only
                // Layer 3 poller checked.
                target.PollerPairs.Add(
                    new Tuple<string, PollerSettingsBase>("N.Topology.SNMP.Layer3Wrapper",
                        new Layer3TopologyPollerSettings { Layer3PollerType = "N.Topology_Layer3.SNMP.ipNetToMedia" }));
            }

            // IPAddress Table
            if (pollers.Contains("N.IPAddress.SNMP.Generic") || pollers.Contains("N.IPAddress.SNMP.NTMGeneric"))
            {
                // Either the generic or the NTM name yields one pair under the NTM name, even if
                // both names are present. The settings carry the target's own address.
                target.PollerPairs.Add(
                    new Tuple<string, PollerSettingsBase>("N.IPAddress.SNMP.NTMGeneric",
                        new IPAddressesPollerSettings { IpAddress = target.Address }));
            }

            if (pollers.Contains("N.IPAddress.ICMP.Generic") || pollers.Contains("N.IPAddress.ICMP.NtmGeneric"))
            {
                target.PollerPairs.Add(
                    new Tuple<string, PollerSettingsBase>("N.IPAddress.ICMP.NtmGeneric",
                        new IPAddressesPollerSettings { IpAddress = target.Address }));
            }

            if (pollers.Contains("N.IPAddress.WMI.Generic") || pollers.Contains("N.IPAddress.WMI.NtmGeneric"))
            {
                target.PollerPairs.Add(
                    new Tuple<string, PollerSettingsBase>("N.IPAddress.WMI.NtmGeneric",
                        new IPAddressesPollerSettings { IpAddress = target.Address }));
            }

            // Routes
            if (pollers.Contains(NtmIpCidrRoutePoller.PollerType))
            {
                // These pollers get null settings; only the type name is passed on.
                target.PollerPairs.Add(
                    new Tuple<string, PollerSettingsBase>(NtmIpCidrRoutePoller.PollerType, null));
            }

            // Etherchannels
            if (pollers.Contains("N.Etherchannel_LACP.SNMP"))
            {
                target.PollerPairs.Add(new Tuple<string, PollerSettingsBase>("N.Etherchannel_LACP.SNMP", null));
            }

            if (pollers.Contains("N.Etherchannel_PAgP.SNMP"))
            {
                target.PollerPairs.Add(new Tuple<string, PollerSettingsBase>("N.Etherchannel_PAgP.SNMP", null));
            }

            // Routes
            if (pollers.Contains(NtmIpForwardTablePoller.PollerType))
            {
                target.PollerPairs.Add(new Tuple<string, PollerSettingsBase>(NtmIpForwardTablePoller.PollerType, null));
            }

            if (pollers.Contains(NtmIpRouteTablePoller.PollerType))
            {
                target.PollerPairs.Add(new Tuple<string, PollerSettingsBase>(NtmIpRouteTablePoller.PollerType, null));
            }

            if (pollers.Contains("N.Roles.SNMP.Firewall"))
            {
                target.PollerPairs.Add(
                    new Tuple<string, PollerSettingsBase>("N.Roles.SNMP.Firewall", null));
            }

            if (pollers.Contains("N.Roles.SNMP.Printer"))
            {
                target.PollerPairs.Add(
                    new Tuple<string, PollerSettingsBase>("N.Roles.SNMP.Printer", null));
            }

            if (pollers.Contains("N.Roles.SNMP.VoIP"))
            {
                target.PollerPairs.Add(
                    new Tuple<string, PollerSettingsBase>("N.Roles.SNMP.VoIP", null));
            }
        }



        /// <summary>
        /// For VLAN, items and ports, the first poller in list order with the matching prefix wins,
        /// because later matches see a non-empty value. STP takes the last match. CDP and LLDP are
        /// set to fixed NtmTopology names instead of the stored name. Prefixes are compared
        /// ignoring case, while the Layer 2 trigger in ConfigurePollerPairs needs exact names, so
        /// any poller with a matching prefix counts here once that trigger has fired. Example:
        /// [Dot1qTpFdb, Dot1dTpFdb, Vlans.SNMP.Dot1q, cdpCacheTable] gives items Dot1qTpFdb, VLAN
        /// Dot1q and the fixed CDP name, and leaves ports unset.
        /// </summary>
        private PollerSettingsBase ConfigureL2Settings(List<string> pollers)
        {
            var l2Settings = new Layer2TopologyPollerSettings();

            foreach (var poller in pollers)
            {
                if (poller.StartsWith("N.Topology_Vlans.", StringComparison.OrdinalIgnoreCase) &&
                    String.IsNullOrEmpty(l2Settings.VlanPollerType))
                {
                    l2Settings.VlanPollerType = poller;
                }
                if (poller.StartsWith("N.Topology_Layer2.", StringComparison.OrdinalIgnoreCase) &&
                    String.IsNullOrEmpty(l2Settings.ItemsPollerType))
                {
                    l2Settings.ItemsPollerType = poller;
                }
                if (poller.StartsWith("N.Topology_PortsMap.", StringComparison.OrdinalIgnoreCase) &&
                    String.IsNullOrEmpty(l2Settings.PortsPollerType))
                {
                    l2Settings.PortsPollerType = poller;
                }
                if (poller.StartsWith("N.Topology_CDP.", StringComparison.OrdinalIgnoreCase))
                {
                    l2Settings.CdpPollerType = "N.NtmTopology_CDP.SNMP.cdpCacheTable";
                }
                if (poller.StartsWith("N.Topology_LLDP.", StringComparison.OrdinalIgnoreCase))
                {
                    l2Settings.LldpPollerType = "N.NtmTopology_LLDP.SNMP.lldpRemoteSystemsData";
                }
                if (poller.StartsWith("N.Topology_STP.", StringComparison.OrdinalIgnoreCase))
                {
                    l2Settings.StpPollerType = poller;
                }
            }

            return l2Settings;
        }
        #endregion
    }
}
