/*
 * Builds VLAN-aware port mappings from a pair of bitmaps per VLAN: egress ports and untagged
 * ports. DoPoll takes the standard PortID-to-IfIndex list from PortsDot1dBaseNoVLANs and reads
 * both bitmap columns. It groups the rows by VLAN, decodes each pair with GetPortIDs and joins the
 * ports to the standard list by PortID. Standard entries left unmatched are appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValteMex.Net.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using VlanPortType = ValteMex.Topology.Common.Models.Enums.VlanPortType;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class PortsDot1qVlanEgressPorts : PortsPollerBase
    {
        public new const string PollerType = "N.Topology_PortsMap.SNMP.Dot1qVlanEgressPorts";

        public PortsDot1qVlanEgressPorts() :
            base("N.Topology_PortsMap.SNMP.Dot1qVlanEgressPorts")
        {
        }

        protected override NodePortsMapResult DoPoll()
        {
            NodePortsMapResult _result = new NodePortsMapResult { Outcome = ResultState.Fail };

            var poller = new PortsDot1dBaseNoVLANs();
            // If the base poll fails, its error is returned at once and the egress table is never
            // read.
            var dot1dResult = (NodePortsMapResult)poller.DoPoll(base.Globals, base.Settings, PollerSettings, base.Credentials);
            if (dot1dResult.Outcome != ResultState.Success)
            {
                _result.Error = dot1dResult.Error;
                return _result;
            }

            var standardMappings = dot1dResult.Map;
            var finalMappings = new List<PortInterfaceMapItem>();

            #region Populate egress list
            // Keyed by the full row OID string. Each value holds the egress bitmap at [0] and the
            // untagged bitmap at [1].
            var egressList = new Dictionary<string, COID[]>();

            var oids = new[] { "1.3.6.1.2.1.17.7.1.4.2.1.4", "1.3.6.1.2.1.17.7.1.4.2.1.5" };
            var table = base.GetTable(oids);

            // The table has an extra leading array for the row index, so two requested columns
            // give three arrays. Any other shape leaves egressList empty, and only fallback
            // entries remain.
            if (table != null && table.Length == 3)
            {
                for (var i = 0; i < table[0].Length; i++)
                {
                    egressList.Add(table[0][i].OID, new[] { table[1][i], table[2][i] });
                }
            }
            #endregion

            /* May have multiple entries for the same VLAN
             * Eg VLAN1 - IfIndex 1, VLAN1 - IfIndex 2, VLAN1 - IfIndex 3.
             * Therefore we group the results under VLAN ID. To have them processed in bulk.
             * Use the last entry in the result set for processing.
             */
            var resultsByVlan = egressList.GroupBy(p => int.Parse(p.Key.Substring(p.Key.LastIndexOf('.') + 1)), p => p.Value);
            foreach (var item in resultsByVlan)
            {
                // Rows are grouped by the number after the last dot. For example, row OIDs ending
                // in ".100" all fall under VLAN 100, and only the last row of that group is
                // decoded.
                var value = item.Last();

                // A missing bitmap, or an egress bitmap made only of '0' characters, adds nothing
                // for this VLAN.
                if (value[0].HexValue == null || value[1].HexValue == null)
                {
                    continue;
                }

                if (!value[0].HexValue.Any(ch => ch != '0'))
                {
                    continue;
                }

                foreach (var portId in this.GetPortIDs(value[0].HexValue, value[1].HexValue))
                {
                    // Ports absent from the standard list are skipped. A set untagged bit gives
                    // Untagged, otherwise Tagged.
                    var mapitem = standardMappings.FirstOrDefault(p => p.PortID == portId.Key);

                    if (mapitem != null)
                    {
                        finalMappings.Add(new PortInterfaceMapItem()
                        {
                            IfIndex = mapitem.IfIndex,
                            PortID = mapitem.PortID,
                            VlanID = item.Key,
                            PortType = portId.Value ? VlanPortType.Untagged : VlanPortType.Tagged
                        });
                    }
                }
            }

            // get ports without vlan id, which weren't parsed over egress table
            finalMappings.AddRange(standardMappings.Where(p =>
                !finalMappings.Exists(q => q.PortID == p.PortID || q.IfIndex == p.IfIndex)));

            // The fallback above adds unchanged each standard entry whose PortID and IfIndex are
            // both unseen. It filters while appending, so a later entry that shares a value with
            // one just added is skipped. The poll succeeds only if the final map is non-empty.
            _result.Map = finalMappings.ToArray();

            if (_result.Map.Length != 0)
            {
                _result.Outcome = ResultState.Success;
            }
            else
            {
                _result.Error = new ResultError(4000u, "No PortID to IfIndex mappings were collected from device");
            }

            return _result;
        }

        /// <summary>
        /// Supported only when the next OID after each of the two columns lies inside that column.
        /// Error 31002 means not supported, and other response errors are rethrown.
        /// </summary>
        protected override InventoryPollerResult DoInventory()
        {
            try
            {
                var dot1dOid = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.2.1.17.1.4.1.2");
                var vlanOid = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.2.1.17.7.1.4.2.1.4");

                var oids = new List<string> { dot1dOid, vlanOid };

                var response = this.GetNextOids(oids);

                // if we get same index as we sent than device supports this OID
                if (response.Count == 2
                    && response[0].OID.StartsWith(dot1dOid, StringComparison.OrdinalIgnoreCase)
                    && response[1].OID.StartsWith(vlanOid, StringComparison.OrdinalIgnoreCase))
                {
                    return InventoryPollerResult.SupportedResult;
                }

                return InventoryPollerResult.NotSupportedResult;
            }
            catch (SnmpResponseException ex)
            {
                if (ex.ErrorNumber == 31002u)
                {
                    return InventoryPollerResult.NotSupportedResult;
                }

                throw;
            }
        }

        /// <summary>
        /// Each hex character covers four ports, most significant bit first, so character i covers
        /// ports 4i+1 to 4i+4. For example, with allPorts "A0" and untaggedPorts "80", 'A' (1010)
        /// adds ports 1 and 3, and '8' (1000) marks port 1 untagged and port 3 tagged; '0' is
        /// skipped. A null or empty allPorts returns an empty dictionary; otherwise untaggedPorts
        /// must be non-null. Failures are logged with allPorts and rethrown.
        /// </summary>
        internal virtual Dictionary<int, bool> GetPortIDs(string allPorts, string untaggedPorts)
        {
            var por2IsUntagged = new Dictionary<int, bool>();

            if (PollerBase.log.IsDebugEnabled)
            {
                PollerBase.log.DebugFormat("GetPortIDs({0},{1})", allPorts, untaggedPorts);
            }

            if (string.IsNullOrEmpty(allPorts))
            {
                return por2IsUntagged;
            }

            try
            {
                var index = 0;
                var portId = 1;
                while (index < allPorts.Length)
                {
                    if (allPorts[index] != '0')
                    {
                        var value = "0123456789ABCDEF".IndexOf(char.ToUpper(allPorts[index]));
                        // Positions beyond the end of the untagged string are treated as tagged.
                        var vindex = index < untaggedPorts.Length
                            ? "0123456789ABCDEF".IndexOf(char.ToUpper(untaggedPorts[index]))
                            : 0;

                        if ((value & (0x08)) != 0)
                        {
                            por2IsUntagged.Add(portId, (vindex & 0x08) != 0);
                        }

                        if ((value & (0x04)) != 0)
                        {
                            por2IsUntagged.Add(portId + 1, (vindex & 0x04) != 0);
                        }

                        if ((value & (0x02)) != 0)
                        {
                            por2IsUntagged.Add(portId + 2, (vindex & 0x02) != 0);
                        }

                        if ((value & (0x01)) != 0)
                        {
                            por2IsUntagged.Add(portId + 3, (vindex & 0x01) != 0);
                        }
                    }

                    index++;
                    portId += 4;
                }
            }
            catch (Exception ex)
            {
                PollerBase.log.ErrorFormat("GetPortIDs({0}) failed. Details: {1}", allPorts, ex.Message);
                throw;
            }

            return por2IsUntagged;
        }
    }
}
