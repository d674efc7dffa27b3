/*
 * Builds a bridge port to interface map for Juniper EX switches, tagged with each port's VLAN and
 * its access or trunk mode. DoPoll first runs the plain BRIDGE-MIB poller with this instance's
 * globals, settings, poller settings and credentials. It then reads a Juniper VLAN table into an
 * index-to-tag dictionary and walks the per-port access-mode subtree, joining each row to the
 * bridge map by PortID to fill in IfIndex. Bridge entries that no access-mode row covered are
 * appended unchanged. DoInventory checks that all three roots answer a GetNext.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Orion.Core.Common;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class PortsJuniperExVlan : PortsPollerBase
    {
        public const string PollerType = "N.Topology_PortsMap.SNMP.JuniperExVlan";
        public PortsJuniperExVlan() : base(PollerType)
        {
        }

        protected override NodePortsMapResult DoPoll()
        {
            // The result starts as Error so each early return reports failure; only a non-empty
            // map switches it to Success.
            var poll = new NodePortsMapResult
            {
                Outcome = ResultState.Error
            };

            // run standard BRIDGE-MIB polling
            var responsePoll = (NodePortsMapResult)new PortsDot1dBaseNoVLANs().DoPoll(Globals, Settings, PollerSettings, Credentials);
            // When the bridge poll fails, its error is passed through and no Juniper data is read.
            if (responsePoll.Outcome != ResultState.Success)
            {
                poll.Error = responsePoll.Error;
                return poll;
            }

            PortInterfaceMapItem[] baseMap = responsePoll.Map;

            // create PortID -> IfIndex map from BRIDGE-MIB poll
            var finalMappings = new List<PortInterfaceMapItem>();

            // run VLAN = jnxExVlans poll
            const string oidJuniperVlanName = "1.3.6.1.4.1.2636.3.40.1.5.1.5.1.5";
            const string oidJuniperVlanID   = "1.3.6.1.4.1.2636.3.40.1.5.1.5.1.4";

            var vlanToTag = new Dictionary<int, int>();

            string[] vlanOids = 
			{
                oidJuniperVlanName,
                oidJuniperVlanID
            };

            var tableData = GetTable(vlanOids);
            // GetTable returns the index column plus one column per requested OID, so three
            // columns means both were answered; anything else leaves the dictionary empty and
            // every VlanID null.
            if (tableData != null && tableData.Length == 3)
            {
                for (int idx = 0; idx < tableData[0].Length; idx++)
                {
                    // Rows missing either the name cell or the tag cell are skipped.
                    if (tableData[1][idx] != null && tableData[2][idx] != null)
                    {
                        // The key comes from the index column and the value from column two, the
                        // jnxExVlanTag OID; a repeated key keeps the last row.
                        vlanToTag[SnmpHelper.GetIndexFromOid(tableData[0][idx])] = (int) tableData[2][idx].NumberValue;
                    }
                }
            }

            // run jnxExVlanPortAccessMode = access / trunk poll
            string oidJunoperVlanPortAccessMode = "1.3.6.1.4.1.2636.3.40.1.5.1.7.1.5"; // jnxExVlanPortAccessMode
            List<COID> results = GetSubTree(SnmpHelper.CorrectMissingDotInOID(oidJunoperVlanPortAccessMode));

            foreach(var v in results)
            {
                var partsOfOid = v.OID.Split('.');

                // get Port ID
                int datasetPortID = int.Parse(partsOfOid[partsOfOid.Length - 1]);
                // The walked OID ends in the VLAN index and then the port ID; for a suffix
                // ...5.12.7 the VLAN index is 12 and the port is 7. A non-numeric component makes
                // int.Parse throw.
                int datasetVlanID = int.Parse(partsOfOid[partsOfOid.Length - 2]);

                // Rows for ports the bridge poll did not report are dropped, since their IfIndex
                // is unknown.
                var baseMapItem = baseMap.FirstOrDefault(p => p.PortID == datasetPortID);
                if (baseMapItem != null)
                {
                    // An access-mode value of 1 means Access and anything else Trunk; VlanID is
                    // the tag looked up by VLAN index, or null when that index was not in the VLAN
                    // table.
                    finalMappings.Add(new PortInterfaceMapItem
                    {
                        IfIndex = baseMapItem.IfIndex,
                        PortID = datasetPortID,
                        PortType = (v.NumberValue == 1 ? VlanPortType.Access : VlanPortType.Trunk),
                        VlanID = vlanToTag.ContainsKey(datasetVlanID) ? vlanToTag[datasetVlanID] : null
                    });
                }
            }

            // add ports not covered by VlanPorts module
            finalMappings.AddRange(baseMap.Where(p => !finalMappings.Exists(q => (q.PortID == p.PortID) || (q.IfIndex == p.IfIndex))));

            poll.Map = finalMappings.ToArray();
            // An empty map yields error 4000, with Outcome left at Error.
            if (poll.Map.Length > 0)
                poll.Outcome = ResultState.Success;
            else
                poll.Error = new ResultError(4000, "No PortID to IfIndex mappings were collected from device");

            return poll;
        }

        protected override InventoryPollerResult DoInventory()
        {
            try
            {
                const string oidBridge = "1.3.6.1.2.1.17.1.4.1.1"; // dot1dBasePortIfIndex
                const string oidJuniperVlanID = "1.3.6.1.4.1.2636.3.40.1.5.1.5.1.4"; // jnxExVlanTag
                const string oidJunoperVlanPortAccessMode = "1.3.6.1.4.1.2636.3.40.1.5.1.7.1.5"; // jnxExVlanPortAccessMode
                var response = GetNextOids(new List<string>{ SnmpHelper.CorrectMissingDotInOID(oidBridge), SnmpHelper.CorrectMissingDotInOID(oidJuniperVlanID), SnmpHelper.CorrectMissingDotInOID(oidJunoperVlanPortAccessMode) });
                // Supported only when exactly three responses come back and each lies under its
                // own requested root, in request order.
                if ((response.Count == 3) && response[0].OID.StartsWith(oidBridge, StringComparison.OrdinalIgnoreCase) 
                    && response[1].OID.StartsWith(oidJuniperVlanID, StringComparison.OrdinalIgnoreCase) 
                    && response[2].OID.StartsWith(oidJunoperVlanPortAccessMode, StringComparison.OrdinalIgnoreCase))
                    return InventoryPollerResult.SupportedResult;
                return InventoryPollerResult.NotSupportedResult;
            }
            catch (SnmpResponseException ex)
            {
                // Error 31002 is reported as not supported; every other SNMP error is rethrown.
                if (ex.ErrorNumber == 31002)
                {
                    // object string not available on device
                    return InventoryPollerResult.NotSupportedResult;
                }

                throw;
            }
        }
    }
}
