/*
 * Builds a map of ports to interfaces and VLANs from a vendor-specific VLAN subtree, and checks
 * whether a device supports that subtree. DoPoll gets the standard PortID-to-IfIndex list from
 * PortsDot1dBaseNoVLANs. It then reads a per-VLAN port bitmap and a per-interface port type. When
 * any interface is hybrid, it also reads a four-column table of tagged and untagged ids per
 * interface. The ports of each VLAN are joined to the standard list by PortID, and standard
 * entries left unmatched are appended at the end.
 */
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using System;
using System.Collections.Generic;
using System.Linq;
using VlanPortType = ValteMex.Topology.Common.Models.Enums.VlanPortType;

namespace ValteMex.Topology.Pollers.SNMP
{
    public class Ports3Com : PortsPollerBase
    {
        public new const string PollerType = "N.Topology_PortsMap.SNMP.3Com";

        public Ports3Com() :
            base("N.Topology_PortsMap.SNMP.3Com")
        {
        }

        private enum VlanPortType3ComEnum
        {
            Trunk = 1,
            Access = 2,
            Hybrid = 3,
            Fabric = 4
        }

        protected override NodePortsMapResult DoPoll()
        {
            // Starts as Fail so the early return reports failure. It becomes Success at the end
            // even if the final map is empty.
            NodePortsMapResult _result = new NodePortsMapResult { Outcome = ResultState.Fail };

            var dot1dBaseNoVLANs = new PortsDot1dBaseNoVLANs();
            // The standard list comes from a separate poller that runs with this poller's globals,
            // settings and credentials. If that poll fails, its error is passed on and nothing
            // else is queried.
            var dot1dResult = (NodePortsMapResult)dot1dBaseNoVLANs.DoPoll(Globals, Settings, PollerSettings, Credentials);
            if (dot1dResult.Outcome != ResultState.Success)
            {
                _result.Error = dot1dResult.Error;
                return _result;
            }

            var standardMappings = dot1dResult.Map;
            var finalMappings = new List<PortInterfaceMapItem>();

            // Keyed by the last OID index, which the join below uses as the VLAN id. Each value is
            // the list of port IDs that GetPortIDsStandard decodes from the row's hex bitmap.
            // ToDictionary throws if two rows give the same index.
            var pbPortsMap = GetSubTree(SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.43.45.1.2.23.1.2.1.1.1.3"))
                .ToDictionary(p => SnmpHelper.GetIndexFromOid(p),
                    p => this.GetPortIDsStandard(p.HexValue));

            // Keyed by the index that the join compares with IfIndex, so this maps an interface to
            // its vendor port type. A number outside 1–4 still casts to the enum.
            var pbPortsType = GetSubTree(SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.43.45.1.2.23.1.1.1.1.5"))
                .ToDictionary(p => SnmpHelper.GetIndexFromOid(p),
                    p => (VlanPortType3ComEnum)p.NumberValue);

            // Maps an interface index to a dictionary of id to tagged flag. It stays empty unless
            // some interface is hybrid.
            var hybridTaggingVlanMaping = new Dictionary<int, Dictionary<int, bool>>();
            if (pbPortsType.ContainsValue(VlanPortType3ComEnum.Hybrid))
            {
                var oids = new[]
                {
                    "1.3.6.1.4.1.43.45.1.2.23.1.1.3.1.2",
                    "1.3.6.1.4.1.43.45.1.2.23.1.1.3.1.3",
                    "1.3.6.1.4.1.43.45.1.2.23.1.1.3.1.4",
                    "1.3.6.1.4.1.43.45.1.2.23.1.1.3.1.5"
                };
                var dot1qTable = GetTable(oids);

                // The table holds one more array than the OIDs requested. Array 0 supplies the row
                // index, and arrays 1–4 follow the order of the four OIDs.
                if (dot1qTable != null && dot1qTable.Length == 5)
                {
                    for (var i = 0; i < dot1qTable[0].Length; i++)
                    {
                        var ifIndex = SnmpHelper.GetIndexFromOid(dot1qTable[0][i]);
                        var vlanDictionary = new Dictionary<int, bool>();

                        // Ids from the first and third bitmaps are set true and those from the
                        // second and fourth false. The third and fourth bitmaps are offset by
                        // 2048. The false bitmaps are applied last, so an id in both ends up
                        // false: id 10 in bitmaps 1 and 2 makes that VLAN Untagged on this
                        // interface.
                        foreach (var portId in this.GetPortIDs(dot1qTable[1][i].HexValue))
                        {
                            vlanDictionary[portId] = true;
                        }

                        foreach (var portId in this.GetPortIDs(dot1qTable[2][i].HexValue))
                        {
                            vlanDictionary[portId + 2048] = true;
                        }

                        foreach (var portId in this.GetPortIDs(dot1qTable[3][i].HexValue))
                        {
                            vlanDictionary[portId] = false;
                        }

                        foreach (var portId in this.GetPortIDs(dot1qTable[4][i].HexValue))
                        {
                            vlanDictionary[portId + 2048] = false;
                        }

                        hybridTaggingVlanMaping.Add(ifIndex, vlanDictionary);
                    }
                }
            }

            foreach (var vlanAndPortList in pbPortsMap)
                foreach (var portId in vlanAndPortList.Value)
                {
                    // Ports that the standard poll did not return are dropped. If a PortID occurs
                    // twice in the standard list, its first entry is used.
                    var mapItem = standardMappings.FirstOrDefault(p => p.PortID == portId);
                    if (mapItem != null)
                    {
                        // Stays Unknown when the interface has no type row, or when a hybrid
                        // interface has no entry for this VLAN. Hybrid ports never go through
                        // ConvertPortType here.
                        VlanPortType portType = VlanPortType.Unknown;

                        if (pbPortsType.ContainsKey(mapItem.IfIndex))
                        {
                            var portType3Com = pbPortsType[mapItem.IfIndex];
                            if (portType3Com == VlanPortType3ComEnum.Hybrid)
                            {
                                if (hybridTaggingVlanMaping.ContainsKey(mapItem.IfIndex)
                                    && hybridTaggingVlanMaping[mapItem.IfIndex].ContainsKey(vlanAndPortList.Key))
                                {
                                    portType = hybridTaggingVlanMaping[mapItem.IfIndex][vlanAndPortList.Key]
                                        ? VlanPortType.Tagged
                                        : VlanPortType.Untagged;
                                }
                            }
                            else
                            {
                                portType = ConvertPortType(portType3Com);
                            }
                        }

                        finalMappings.Add(
                            new PortInterfaceMapItem { PortID = portId, VlanID = vlanAndPortList.Key, IfIndex = mapItem.IfIndex, PortType = portType });
                    }
                }

            // get ports without vlan id, which weren't parsed over port2hub table
            finalMappings.AddRange(standardMappings.Where(p =>
                !finalMappings.Exists(q => q.PortID == p.PortID || q.IfIndex == p.IfIndex)));

            // The fallback above adds each standard entry whose PortID and IfIndex are both
            // absent. The filter runs while items are being appended, so a later standard entry
            // that shares either value with one just added is skipped as well.
            _result.Map = finalMappings.ToArray();
            _result.Outcome = ResultState.Success;
            return _result;
        }

        /// <summary>
        /// Asks for the next OID after each of the three roots. The device counts as supported only
        /// when all three answers stay under their own root, meaning each subtree has a row. Error
        /// 31002 means not supported, and any other response error is rethrown.
        /// </summary>
        protected override InventoryPollerResult DoInventory()
        {
            try
            {
                var port2hub = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.2.1.17.1.4.1.2");
                var port2hub2 = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.43.45.1.2.23.1.1.1.1.5");
                var port2hub3 = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.43.45.1.2.23.1.2.1.1.1.3");
                var oids = new List<string> { port2hub, port2hub2, port2hub3 };

                var response = GetNextOids(oids);

                // if we get same index as we sent than device supports this OID
                if (response.Count == 3
                    && response[0].OID.StartsWith(port2hub, StringComparison.OrdinalIgnoreCase)
                    && response[1].OID.StartsWith(port2hub2, StringComparison.OrdinalIgnoreCase)
                    && response[2].OID.StartsWith(port2hub3, StringComparison.OrdinalIgnoreCase))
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
        /// Reads the bits of each nibble low to high: bit 1 gives portId and bit 8 gives portId+3,
        /// the reverse of GetPortIDsStandard. The base overload gets start 5 and a step of -4 for
        /// odd indices and 12 for even ones. The hybrid table uses the results as VLAN ids.
        /// </summary>
        private IEnumerable<int> GetPortIDs(string allPorts)
        {
            Action<List<int>, int, int> action = (list, portId, value) =>
            {
                if ((value & (0x08)) != 0)
                {
                    list.Add(portId + 3);
                }

                if ((value & (0x04)) != 0)
                {
                    list.Add(portId + 2);
                }

                if ((value & (0x02)) != 0)
                {
                    list.Add(portId + 1);
                }

                if ((value & (0x01)) != 0)
                {
                    list.Add(portId);
                }
            };

            return this.GetPortIDs(allPorts, 5, index => index % 2 == 1 ? -4 : 12, action);
        }

        /// <summary>
        /// Reads the bits of each nibble high to low with start 1 and a fixed step of 4. For
        /// example, hex digit A (1010) at portId p adds p and p+2.
        /// </summary>
        private List<int> GetPortIDsStandard(string allPorts)
        {
            Action<List<int>, int, int> action = (list, portId, value) =>
            {
                if ((value & (0x08)) != 0)
                {
                    list.Add(portId);
                }

                if ((value & (0x04)) != 0)
                {
                    list.Add(portId + 1);
                }

                if ((value & (0x02)) != 0)
                {
                    list.Add(portId + 2);
                }

                if ((value & (0x01)) != 0)
                {
                    list.Add(portId + 3);
                }
            };

            return this.GetPortIDs(allPorts, 1, index => 4, action);
        }

        /// <summary>
        /// Trunk and Hybrid become Tagged, Access becomes Untagged, and Fabric or any value not in
        /// the enum becomes Unknown.
        /// </summary>
        private VlanPortType ConvertPortType(VlanPortType3ComEnum portType3Com)
        {
            switch (portType3Com)
            {
                case VlanPortType3ComEnum.Trunk:
                case VlanPortType3ComEnum.Hybrid: return VlanPortType.Tagged;
                case VlanPortType3ComEnum.Access: return VlanPortType.Untagged;
                default: return VlanPortType.Unknown;
            }
        }
    }
}
