/*
 * Builds a port-to-interface map for HP switches from the generic dot1dBase port map, a vendor
 * per-port VLAN column and a VLAN mapping table that yields a port type. Ports found in both the
 * walk and the dot1d map get a VLAN id, an ifIndex and a type looked up from that table. Dot1d
 * entries that are not yet mapped are then appended. DoInventory checks that the bridge port
 * column and the vendor VLAN column each return at least one entry.
 */
using System.Collections.Generic;
using System.Linq;
using ValteMex.Topology.Common.Models.Enums;
using ValteMex.Topology.Pollers.Results;
using ValteMex.Orion.Core.Pollers.Topology.SNMP;
using ValteMex.Orion.Pollers.Framework;
using ValteMex.Orion.Pollers.Framework.SNMP;

namespace ValteMex.NTM.Pollers.Topology.SNMP.Port
{
    public class HpPortsPoller : PortsPollerBase
    {
        public const string PollerType = "N.Topology_PortsMap.SNMP.HP";
        public HpPortsPoller()
            : base("N.Topology_PortsMap.SNMP.HP")
        {
        }

        protected override NodePortsMapResult DoPoll()
        {
            var result = new NodePortsMapResult { Outcome = ResultState.Fail };

            var portMapResult = (NodePortsMapResult)new PortsDot1dBaseNoVLANs().DoPoll(Globals, Settings, PollerSettings, Credentials);

            if (portMapResult.Outcome != ResultState.Success)
            {
                result.Error = portMapResult.Error;
                return result;
            }

            var dot1DMap = portMapResult.Map;
            var finalMappings = new List<PortInterfaceMapItem>();
            var vlanPortTypes = new Dictionary<int, VlanPortType>();

            string[] _oidNames =
				{
					"1.3.6.1.4.1.11.2.14.11.5.1.7.1.3.1.1.1", // hpSwitchVLanPortMapMappingVLanID
					"1.3.6.1.4.1.11.2.14.11.5.1.7.1.3.1.1.8", // hpSwitchVLanPortMapMappingProtocol
					"1.3.6.1.4.1.11.2.14.11.5.1.7.1.3.1.1.13" // hpSwitchVLanPortMapMappingEncapsulation // if 0 then it's Trunk
				};

			var _result = GetTable(_oidNames);

			// The expected length is one more than the column count: the loop length comes from
			// array 0 and the columns sit at 1 to 3. Any other shape leaves the type table empty.
			if (_result != null && _result.Length == _oidNames.Length + 1)
			{
				for (int _i = 0; _i < _result[0].Length; _i++)
				{
					// Rows are keyed by the parsed value of the first column, and Dictionary.Add
					// throws on a repeated key. The type is Trunk if either the second or the
					// third column reads 0, and Access otherwise. For example, 1 and 0 give Trunk.
					// If either cell is missing, the type is Unsupported. int.Parse throws on
					// non-numeric cells.
					if (_result[1][_i] != null)
						vlanPortTypes.Add(int.Parse(_result[1][_i].Value), _result[2][_i] != null && _result[3][_i] != null ? (int.Parse(_result[2][_i].Value) == 0 || int.Parse(_result[3][_i].Value) == 0 ? VlanPortType.Trunk : VlanPortType.Access) : VlanPortType.Unsupported);
				}
			}

            foreach (var vlanPort in GetSubTree(SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.5.1.2")).ToDictionary(p => p.GetIndexFromOid(), p => p.Value))
            {
                var mappedPort = dot1DMap.FirstOrDefault(p => p.PortID == vlanPort.Key);
                if (mappedPort != null)
                {
                    int vlanID;
                    finalMappings.Add(new PortInterfaceMapItem
                        {
                            PortID = vlanPort.Key,
                            VlanID = int.TryParse(vlanPort.Value, out vlanID) ? vlanID : null,
                            IfIndex = mappedPort.IfIndex,
                            PortType = vlanPortTypes.FirstOrDefault(p => p.Key == vlanPort.Key).Value
                        });
                }
            }

            // Skips dot1d entries whose port id or ifIndex is already in the list.
            finalMappings.AddRange(dot1DMap.Where(p => !finalMappings.Exists(q => q.PortID == p.PortID || q.IfIndex == p.IfIndex)));

            result.Map = finalMappings.ToArray();

            return result;
        }

        protected override InventoryPollerResult DoInventory()
        {
            try
            {
                var oid1 = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.2.1.17.1.4.1.2");
                var oid2 = SnmpHelper.CorrectMissingDotInOID("1.3.6.1.4.1.11.2.14.11.5.1.3.1.1.5.1.2");
                var oids = GetNextOids(new List<string> { oid1, oid2 });

                // Success requires each next OID to stay under its requested root, which proves
                // the column is non-empty.
                if (oids.Count == 2 && oids[0].OID.StartsWith(oid1, System.StringComparison.OrdinalIgnoreCase) && oids[1].OID.StartsWith(oid2, System.StringComparison.OrdinalIgnoreCase))
                    return InventoryPollerResult.SupportedResult;
                else
                    return InventoryPollerResult.NotSupportedResult;
            }
            catch (SnmpResponseException ex)
            {
                // Any other SNMP error number propagates.
                if (ex.ErrorNumber == 31002) // errorStatus = noSuchName
                    return InventoryPollerResult.NotSupportedResult;
                else
                    throw;
            }
        }
    }
}
